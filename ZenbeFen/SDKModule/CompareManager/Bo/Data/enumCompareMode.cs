/*
 * Names four pairings of offline, online and file sources, numbered 0 to 3 in declaration order.
 */
namespace ZenbeFen.SDKModule.CompareManager.Bo.Data
{
    [System.Runtime.InteropServices.ComVisible(false)]	
	public enum enumCompareMode
    {
        OfflineOnline,
        OfflineFile,
        FileFile,
        OnlineFile
    }
}
