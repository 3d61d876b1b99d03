/*
 * Classifies a menu item as Unknown (0), Variable, Method or Menu.
 */
using System.Runtime.InteropServices;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Sdk
{
	[ComVisibleAttribute(false)]
	public enum enumMenuItemType
	{
		Unknown,
		Variable,
		Method,
		Menu,
	}
}
