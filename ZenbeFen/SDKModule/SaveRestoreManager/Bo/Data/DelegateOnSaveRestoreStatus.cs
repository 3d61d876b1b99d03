/*
 * Handler signature carrying the sender and the new save/restore status value, hidden from COM.
 */
using System.Runtime.InteropServices;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data
{
	[ComVisibleAttribute(false)]
	internal delegate void DelegateOnSaveRestoreStatus( object source, enumSaveRestoreStatus newstate );
}
