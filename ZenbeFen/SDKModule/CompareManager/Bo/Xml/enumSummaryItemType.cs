/*
 * Names summary entry kinds; only Nothing is set explicitly to 0, and the rest follow as 1 to 4.
 */
namespace ZenbeFen.SDKModule.CompareManager.Bo.Xml
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum enumSummaryItemType
    {
        Nothing = 0,
        File,
        DatasetDtm,
        DatasetFile,
        UpDownload
    }
}
