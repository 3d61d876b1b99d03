/*
 * Handler signature passing the async status object and untyped worker data to a listener.
 */
using System.Runtime.InteropServices;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Sdk
{
	[ComVisibleAttribute(false)]
	public delegate void DelegateOnAsyncWorkerData( clsAsyncStatus source, object workerdata );
}
