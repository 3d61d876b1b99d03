/*
 * Describes one row of the menu array returned by the SDK: column 0 holds the item id and column 2
 * holds its variety code.
 */
using System;
using SDKTYPELIBLib;

namespace ZenbeFen.SDKModule.CompareManager.Bo.Sdk
{
	/// <summary>
	/// Summary description for clsMenuItem.
	/// </summary>
  [System.Runtime.InteropServices.ComVisible(false)] 
  public class clsMenuItem
	{
    private string m_Id="";
    private enumMenuItemType m_MenuItemType=enumMenuItemType.Unknown;

    public enumMenuItemType MenuItemType
    {
      get
      {
        return m_MenuItemType;
      }
    }

    public string Id
    {
      get
      {
        return m_Id;
      }
    }

		/// <summary>
		/// index selects the row, and column 1 is not read here. Varieties other than variable,
		/// function and menu map to Unknown, and a non-numeric code makes Convert.ToInt32 throw.
		/// </summary>
		public clsMenuItem(Array menu, int index)
		{
      m_Id=Convert.ToString(menu.GetValue(index,0));
      switch((enumPanelVariableVarieties)Convert.ToInt32(menu.GetValue(index,2)))
      {
        case enumPanelVariableVarieties.VARIABLE:
          m_MenuItemType=enumMenuItemType.Variable;
          break;
        case enumPanelVariableVarieties.APP_FUNCTION:
          m_MenuItemType=enumMenuItemType.Method;
          break;
        case enumPanelVariableVarieties.APP_MENU:
          m_MenuItemType=enumMenuItemType.Menu;
          break;
        default:
          m_MenuItemType=enumMenuItemType.Unknown;
          break;
      }
		}
	}
}
