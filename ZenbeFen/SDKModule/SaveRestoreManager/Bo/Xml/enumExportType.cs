/*
 * Value types for export, numbered on from val_Unknown = 0, so val_U32Value is 15 and inserting a
 * member renumbers every later one.
 */
using System.Runtime.InteropServices;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Xml
{
	[ComVisibleAttribute(false)]
	public enum enumExportType
	{
		val_Unknown = 0,
		val_EDDDate,
		val_EDDTime,
		val_EDDDateAndTime,
    	val_EDDDuration,
		val_EDDTimeValue,
		val_ByteArrayValue,
		val_DoubleValue,
		val_FloatValue,
		val_I8Value,
		val_I16Value,
		val_I32Value,
		val_StringValue,
		val_U8Value,
		val_U16Value,
		val_U32Value,
	}
}
