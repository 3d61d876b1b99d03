/*
 * Gives each value kind an explicit number from 0 to 15, with val_Unknown at 0 as the default, so
 * reordering members leaves their numbers unchanged.
 */
namespace ZenbeFen.SDKModule.CompareManager.Bo.Xml
{
    [System.Runtime.InteropServices.ComVisible(false)]	
	public enum enumExportType
	{
		val_Unknown = 0,
		val_EDDDate = 1,
		val_EDDTime = 2,
		val_EDDDateAndTime = 3,
		val_EDDDuration = 4,
		val_EDDTimeValue = 5,
		val_ByteArrayValue = 6,
		val_DoubleValue = 7, 
		val_FloatValue = 8,
		val_I8Value = 9,
		val_I16Value = 10,
		val_I32Value = 11, 
		val_StringValue = 12,
		val_U8Value = 13,
		val_U16Value = 14,
		val_U32Value = 15
	}
}
