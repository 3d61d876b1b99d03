/*
 * Handler signature carrying the sender and the new active or inactive state, hidden from COM.
 */
using System.Runtime.InteropServices;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data
{
	[ComVisibleAttribute(false)]
	internal delegate void DelegateOnSaveRestoreActiveState( object source, enumSaveRestoreActiveState newstate );
}
