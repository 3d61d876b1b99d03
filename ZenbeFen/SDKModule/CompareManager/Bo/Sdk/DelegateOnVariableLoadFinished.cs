/*
 * Declares an internal callback carrying a sender and a boolean success flag.
 */
namespace ZenbeFen.SDKModule.CompareManager.Bo.Sdk
{
    [System.Runtime.InteropServices.ComVisible(false)]	
	delegate void DelegateOnVariableLoadFinished(object source, bool successflag);
}
