/*
 * Declares a public callback receiving the clsAsyncStatus sender and an untyped worker data
 * object.
 */
namespace ZenbeFen.SDKModule.CompareManager.Bo.Sdk
{
    [System.Runtime.InteropServices.ComVisible(false)]	
	public delegate void DelegateOnAsyncWorkerData(clsAsyncStatus source, object workerdata);
}
