/*
 * Names five outcomes for a loaded file, with NoFile at 0 so it is the enum's default value.
 */
namespace ZenbeFen.SDKModule.CompareManager.Bo.Data
{
    [System.Runtime.InteropServices.ComVisible(false)]	
	public enum enumLoadFileValidationState
	{
		NoFile,
        ValidFile,
        InvalidFileHashcode,
        InvalidFileXml,
        InvalidFileIncompatible
	}
}
