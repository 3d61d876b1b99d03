/*
 * Handler signature carrying the sender and the new load-file validation state, hidden from COM.
 */
using System.Runtime.InteropServices;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data
{
	[ComVisibleAttribute(false)]
	internal delegate void DelegateOnLoadFileValidationState( object source, enumLoadFileValidationState newstate );
}
