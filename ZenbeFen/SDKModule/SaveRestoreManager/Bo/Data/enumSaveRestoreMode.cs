/*
 * Selects the operation: Nothing (0), Save (1) or Restore (2).
 */
using System.Runtime.InteropServices;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data
{
	[ComVisibleAttribute(false)]
	public enum enumSaveRestoreMode
	{
		Nothing,
		Save,
		Restore,
	}
}
