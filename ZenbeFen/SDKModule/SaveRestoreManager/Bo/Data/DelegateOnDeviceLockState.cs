/*
 * Handler signature that passes the sender and an integer lock state, hidden from COM.
 */
using System.Runtime.InteropServices;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data
{
	[ComVisibleAttribute(false)]
	internal delegate void DelegateOnDeviceLockState( object source, int lockstate );
}
