/*
 * Two-state flag for save/restore activity, with Inactive as 0 and Active as 1.
 */
using System.Runtime.InteropServices;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data
{
	[ComVisibleAttribute(false)]
	public enum enumSaveRestoreActiveState
	{
		Inactive,
		Active,
	}
}
