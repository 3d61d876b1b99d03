/*
 * Handler signature carrying the sender and a flag saying whether a wizard page is ready.
 */
using System.Runtime.InteropServices;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Ui.Display
{
	[ComVisibleAttribute(false)]
	internal delegate void DelegateOnWizardPageReady( object source, bool readyflag );
}
