/*
 * Declares an internal callback passing a sender and a new enumLoadFileValidationState.
 */
namespace ZenbeFen.SDKModule.CompareManager.Bo.Data
{
    [System.Runtime.InteropServices.ComVisible(false)]	
	delegate void DelegateOnLoadFileValidationState(object source, enumLoadFileValidationState newstate);
}
