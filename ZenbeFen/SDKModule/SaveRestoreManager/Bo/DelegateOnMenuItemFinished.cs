/*
 * Handler signature reporting that a menu item finished, together with a success flag.
 */
using System.Runtime.InteropServices;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo
{
	[ComVisibleAttribute(false)]
	internal delegate void DelegateOnMenuItemFinished( object source, bool successflag );
}
