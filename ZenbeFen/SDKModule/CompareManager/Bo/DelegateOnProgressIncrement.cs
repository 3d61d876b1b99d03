/*
 * Declares an internal callback passing a sender and a float progress value.
 */
namespace ZenbeFen.SDKModule.CompareManager.Bo
{
    [System.Runtime.InteropServices.ComVisible(false)]	
	delegate void DelegateOnProgressIncrement(object source, float progress);
}
