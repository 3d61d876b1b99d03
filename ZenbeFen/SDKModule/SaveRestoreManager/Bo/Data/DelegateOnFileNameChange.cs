/*
 * Handler signature carrying the sender and a new file name string, hidden from COM.
 */
using System.Runtime.InteropServices;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data
{
	[ComVisibleAttribute(false)]
	internal delegate void DelegateOnFileNameChange( object source, string filename );
}
