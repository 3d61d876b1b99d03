/*
 * Handler signature giving the finished async status object and whether it succeeded.
 */
using System.Runtime.InteropServices;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Sdk
{
	[ComVisibleAttribute(false)]
	public delegate void DelegateOnAsyncFinished( clsAsyncStatus source, bool successflag );
}
