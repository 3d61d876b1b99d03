/*
 * Declares an internal callback carrying a sender and a boolean success flag.
 */
namespace ZenbeFen.SDKModule.CompareManager.Bo
{
    [System.Runtime.InteropServices.ComVisible(false)]	
	delegate void DelegateOnDataReaderFinished(object source, bool successflag);
}
