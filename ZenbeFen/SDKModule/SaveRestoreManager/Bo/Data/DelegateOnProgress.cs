/*
 * Handler signature carrying the sender and an integer progress value, hidden from COM.
 */
using System.Runtime.InteropServices;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data
{
	[ComVisibleAttribute(false)]
	internal delegate void DelegateOnProgress( object source, int progress );
}
