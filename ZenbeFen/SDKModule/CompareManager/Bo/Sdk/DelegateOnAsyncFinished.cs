/*
 * Declares a public callback receiving the clsAsyncStatus sender and a success flag.
 */
namespace ZenbeFen.SDKModule.CompareManager.Bo.Sdk
{
    [System.Runtime.InteropServices.ComVisible(false)]	
	public delegate void DelegateOnAsyncFinished(clsAsyncStatus source, bool successflag);    
}
