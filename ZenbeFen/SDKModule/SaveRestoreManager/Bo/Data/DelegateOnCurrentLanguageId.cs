/*
 * Handler signature that passes the sender and a language identifier string, hidden from COM.
 */
using System.Runtime.InteropServices;
using SDKTYPELIBLib;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data
{
	[ComVisibleAttribute(false)]
	internal delegate void DelegateOnCurrentLanguageId( object source, string langid );
}
