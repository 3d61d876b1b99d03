/*
 * Turns the menu object delivered by the SDK into a list of clsMenuItem rows that carries the
 * menu's label.
 */
using System;
using System.Collections;

namespace ZenbeFen.SDKModule.CompareManager.Bo.Sdk
{
	/// <summary>
	/// Summary description for clsMenuItemArray.
	/// </summary>
  [System.Runtime.InteropServices.ComVisible(false)] 
	public class clsMenuItemArray: ArrayList
	{
    private string m_Label="";

    public clsMenuItem this[int index]
    {
      get
      {
        clsMenuItem ret=null;
        // An index outside the list returns null instead of throwing; the setter does no such
        // check and throws.
        if((index>=0)&&(index<Count))
        {
          ret=base[index] as clsMenuItem;
        }
        return ret;
      }
      set
      {
        base[index]=value;
      }
    }

    public string Label
    {
      get
      {
        return m_Label;
      }
    }

		public clsMenuItemArray(object menulist, string label)
		{
      Array array=menulist as Array;
      m_Label=label;
      if(array!=null)
      {
        // Only a two-dimensional array whose columns run from 0 to 2 is read; null, a non-array or
        // any other shape leaves the list empty.
        if((array.Rank==2)&&(array.GetLowerBound(1)==0)&&(array.GetUpperBound(1)==2))
        { 
          for(int i=array.GetLowerBound(0);i<=array.GetUpperBound(0);i++)
          {
            this.Add(new clsMenuItem(array, i));
          }
        }
      }
    }
	}
}
