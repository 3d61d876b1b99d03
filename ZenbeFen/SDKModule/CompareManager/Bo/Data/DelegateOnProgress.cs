/*
 * Declares an internal callback passing a sender and an integer progress value.
 */
namespace ZenbeFen.SDKModule.CompareManager.Bo.Data
{
    [System.Runtime.InteropServices.ComVisible(false)]	
	delegate void DelegateOnProgress(object source, int progress);
}
