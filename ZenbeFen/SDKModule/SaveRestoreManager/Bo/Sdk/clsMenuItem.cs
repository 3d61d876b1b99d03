/*
 * Reads one row of a two-dimensional SDK menu array: column 0 gives the id as a string, and column
 * 2 gives the variety, which is mapped to a menu item type; column 1 is not read.
 */
using System;
using System.Runtime.InteropServices;
using SDKTYPELIBLib;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Sdk
{
	[ComVisible(false)]
	public class clsMenuItem
	{  
    public clsMenuItem(Array menu, int index)
    {
      m_Id = Convert.ToString(menu.GetValue(index, 0));

      // Any variety other than VARIABLE, APP_FUNCTION or APP_MENU becomes Unknown.
      switch ((enumPanelVariableVarieties)Convert.ToInt32(menu.GetValue(index, 2)))
      {
        case enumPanelVariableVarieties.VARIABLE:          
          m_MenuItemType = enumMenuItemType.Variable; 
          break;
        case enumPanelVariableVarieties.APP_FUNCTION:      
          m_MenuItemType = enumMenuItemType.Method; 
          break;
        case enumPanelVariableVarieties.APP_MENU:   
          m_MenuItemType = enumMenuItemType.Menu; 
          break;
        default:
          m_MenuItemType = enumMenuItemType.Unknown;
          break;
      }
    }



    public enumMenuItemType MenuItemType
    { get { return m_MenuItemType; } }

    public string Id
    { get { return m_Id; } }


    string              m_Id                      = "";
    enumMenuItemType    m_MenuItemType            = enumMenuItemType.Unknown;
	}
}
