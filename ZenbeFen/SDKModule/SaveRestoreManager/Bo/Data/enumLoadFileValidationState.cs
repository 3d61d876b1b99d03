/*
 * Outcome of checking a load file: no file (0), a valid file, or one of four invalid kinds.
 */
using System.Runtime.InteropServices;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data
{
	[ComVisibleAttribute(false)]
	public enum enumLoadFileValidationState
	{
		NoFile,
		ValidFile,
		InvalidFileHashcode,
		InvalidFileXml,
		InvalidFileIncompatible,
		InvalidFileZip,
	}
}
