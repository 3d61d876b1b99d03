/*
 * Turns an SDK menu list into a list of clsMenuItem, one per row, and keeps the label as given.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using SDKTYPELIBLib;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Sdk
{
	[ComVisible(false)]
	public class clsMenuItemArray
    : ArrayList
  {            
    string m_Label = "";

    public clsMenuItemArray(object menulist, string label)
    {
      Array menu = menulist as Array;

      m_Label = label;

      if (menu != null)
      {
        // Only a two-dimensional array whose second dimension runs 0..2 is converted; null, a
        // non-array or any other shape leaves the list empty.
        if ((menu.Rank == 2) && (menu.GetLowerBound(1) == 0) && (menu.GetUpperBound(1) == 2))
        {                                                          
          for (int idx=menu.GetLowerBound(0); idx<=menu.GetUpperBound(0); idx++)
            this.Add(new clsMenuItem(menu, idx));                                
        }                                 
      }                                                                    
    }

    public string Label
    { get { return m_Label; } }

    /// <summary>
    /// Used only by callers typed as clsMenuItemArray: an out-of-range read returns null instead of
    /// throwing, while the setter passes straight to ArrayList.
    /// </summary>
    new public clsMenuItem this[int index]
    {
      get
      {
        clsMenuItem menuitem = null;

        if ((index>=0) && (index<Count))                    
          menuitem = base[index] as clsMenuItem;                    

        return menuitem;
      }

      set
      {
        base[index] = value;
      }        
    }
  }
}
