/*
 * Names menu item kinds with explicit values, Unknown being 0 and the default.
 */
namespace ZenbeFen.SDKModule.CompareManager.Bo.Sdk
{
    [System.Runtime.InteropServices.ComVisible(false)]	
	public enum enumMenuItemType
	{
        Unknown = 0,
        Variable = 1,
        Method = 2,
        Menu = 3
	}
}
