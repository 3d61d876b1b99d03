/*
 * Converts the second value of each variable item into the unit of its first value by letting the
 * device do the arithmetic. StartConversion reads the enumeration list of the unit-selector
 * variable, and the label-module OnUpdate parses it into a table from unit name to index.
 * ConvertNextVar then takes each item in turn and starts a chain of asynchronous writes, which
 * OnValueUpdateFinished drives step by step. The chain ends with an observer whose value callback
 * stores the result and moves on. OnConversionDone(true) is raised once all items are processed or
 * when no units could be read.
 */
using System;
using System.Collections;
using VelmeVel;
using SDKTYPELIBLib;
using ZenbeFen.SDKModule.CompareManager.Ui.Container;
using ZenbeFen.SDKModule.CompareManager.Bo.General;
using System.Runtime.InteropServices;


namespace ZenbeFen.SDKModule.CompareManager.Bo.Sdk
{
	/// <summary>
	/// Summary description for clsUnitConverter.
	/// </summary>
  [System.Runtime.InteropServices.ComVisible(false)] 
  public class clsUnitConverter : clsBaseClass, IXPObserverCallback, IXPLabelModuleObserverCallback
  {
    internal event DelegateOnConversionDone OnConversionDone;

    private string m_UnitEnumVariable = "";
    private string m_UnitVariable = "";
    private clsVariableItemArray m_ItemArray = null;
    /// <summary>
    /// Starts at -1 because ConvertNextVar increments before reading. While a chain runs, it points
    /// at the item being converted.
    /// </summary>
    private int m_CurrentIndex = -1;
    private Hashtable m_UnitHash = null;
    private IXPComponentManager m_ComponentManager = null;
    private ctrlCompareManager m_CompareManager = null;
    private int m_SDKVariableId = 0;
    /// <summary>
    /// Counts the completed writes for the current item; it is 0 while the first write is pending.
    /// </summary>
    private int m_ConvertStep=0;
    private object m_ConvertValue=null;
    private int m_ConvertUnit=0;
    private DelegateOnAsyncFinished m_OnValueFinishedDelegate=null;

    public clsUnitConverter(ctrlCompareManager comparemanager, string unitenumvariable, string unitvariable, clsVariableItemArray itemarray)
    {
      m_UnitEnumVariable = unitenumvariable;
      m_UnitVariable = unitvariable;
      m_ComponentManager = comparemanager.ComponentManager;
      m_ItemArray = itemarray;
      m_CompareManager = comparemanager;
      // One delegate is shared by every status object, so each write completion returns to
      // OnValueUpdateFinished.
      m_OnValueFinishedDelegate=new DelegateOnAsyncFinished(OnValueUpdateFinished);
    }
    
    protected override bool Dispose(bool disposing)
    {
      m_ItemArray = null;
      m_ComponentManager = null;
      m_UnitHash = null;
      m_CompareManager = null;
      m_OnValueFinishedDelegate=null;
      return base.Dispose(disposing);
    }
    
    public bool StartConversion()
    {
      bool returnvalue = false;
      CWLabelModuleObserver observer=null;
      m_SDKVariableId=CWGuiControls.GenericControl.SDKComponentObserverDesc.GetNextId();
      observer = new CWLabelModuleObserver(enumSDKAccessType.enumSdkAccess_DTM, "GLOBAL", m_UnitEnumVariable , this, m_SDKVariableId, enumLabelModuleObserverType.EnumItemList);
      returnvalue=m_ComponentManager.AddComponent(m_SDKVariableId.ToString(), observer);
      return returnvalue;
    }

    private void ConvertNextVar()
    {

      clsVariableItem item=null;
      m_CurrentIndex++;
      while(m_CurrentIndex<m_ItemArray.Count)
      {
        item=m_ItemArray[m_CurrentIndex];
        if(item.MenuItemType==enumMenuItemType.Variable)
        {
          string fromunit=item.Unit(0);
          string tounit=item.Unit(1);
          // Items with equal units, an unknown unit name or a failed first write are skipped.
          // toindex is looked up only once fromunit is known.
          if(fromunit!=tounit)
          {
            int fromindex=-1;
            int toindex=-1;
            if(m_UnitHash.ContainsKey(fromunit))
            {
              fromindex=(int)m_UnitHash[fromunit];
              if(m_UnitHash.ContainsKey(tounit))
              {
                toindex=(int)m_UnitHash[tounit];
              }
            }
            // Example: with "m" at index 1 and "ft" at index 2, the selector is set to 2 and
            // Value(1) is written. The selector is then set back to 1, and the value read back is
            // the same quantity in m.
            if((fromindex>=0)&&(toindex>=0))
            {
              m_ConvertStep=0;
              m_ConvertValue=item.Value(1);
              m_ConvertUnit=fromindex;
              if(m_CompareManager.WriteVariable(enumSDKAccessType.enumSdkAccess_DTM,"", m_UnitEnumVariable, toindex, new clsAsyncStatus(m_UnitEnumVariable, m_OnValueFinishedDelegate)))
              {
                // The break keeps m_CurrentIndex on this item so that the callbacks can find it,
                // which also makes the done check below false.
                break;
              }
            }
          }
        }
        m_CurrentIndex++;
      }
      if(m_CurrentIndex>=m_ItemArray.Count)
      {
        if(OnConversionDone != null)
        {
          OnConversionDone(this, true);
        }
      }

    }


    #region IXPObserverCallback Members

    public void OnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
    {
      clsVariableItem item=null;
      // Called only for the read-back in step 3. The value replaces slot 1 and is tagged with the
      // slot 0 unit.
      m_ComponentManager.RemoveComponent(m_SDKVariableId.ToString());
      item=m_ItemArray[m_CurrentIndex];
      item.SetValue(1, newValue, item.Unit(0));
      ConvertNextVar();
    }
    #endregion

    #region IXPLabelModuleObserverCallback Members

    public void OnUpdate(int iVariable, enumLabelModuleObserverType enObserver, object newValue)
    {
      string scurrent="";
      string sindex="";
      string value=newValue.ToString();
      // The observer is used once, and the unit table is rebuilt from scratch on each callback.
      m_ComponentManager.RemoveComponent(m_SDKVariableId.ToString());
      m_UnitHash = new Hashtable();
      // The text is parsed as "index=name" pairs separated by "|". Example: "1=m|2=ft" maps m to 1
      // and ft to 2. Duplicate names or non-numeric indices are dropped.
      while ( value!="")
      {
        scurrent=clsToolFunctions.NextString(ref value,"|");
        if(scurrent!="")
        {
          sindex=clsToolFunctions.NextString(ref scurrent,"=");
          try
          {
            this.m_UnitHash.Add(scurrent, Convert.ToInt32(sindex));
          }
          catch(Exception)
          {
          }
        }
      }
      if(this.m_UnitHash.Count==0)
      { // no hash -> finish
        if(OnConversionDone != null)
        {
          OnConversionDone(this, true);
        }
      }
      else
      {
        ConvertNextVar();
      }
    }
    #endregion

    private void OnValueUpdateFinished(clsAsyncStatus source, bool success)
    {
      if(source!=null)
      {
        // Each status object is disposed as soon as its write completes.
        source.Dispose();
        source=null;
      }
      if(success)
      {
        m_ConvertStep++;
        // Step 1 writes the value while the device uses the target unit, step 2 switches back to
        // the source unit, and step 3 observes the value the device now reports.
        switch(m_ConvertStep)
        {
          case 1:
            success=m_CompareManager.WriteVariable(enumSDKAccessType.enumSdkAccess_DTM,"", m_UnitVariable, m_ConvertValue, new clsAsyncStatus(m_UnitEnumVariable, m_OnValueFinishedDelegate));
            break;
          case 2:
            success=m_CompareManager.WriteVariable(enumSDKAccessType.enumSdkAccess_DTM,"", m_UnitEnumVariable, m_ConvertUnit, new clsAsyncStatus(m_UnitEnumVariable, m_OnValueFinishedDelegate));
            break;
          case 3:
            CWSingleObserver observer=null;
            m_SDKVariableId=CWGuiControls.GenericControl.SDKComponentObserverDesc.GetNextId();
            observer = new CWSingleObserver( enumSDKAccessType.enumSdkAccess_DTM,  m_UnitVariable,  this, m_SDKVariableId, enumSDKStdAttributeObserver.enumSdkAttribute_Value);
            success=m_ComponentManager.AddComponent(m_SDKVariableId.ToString(), observer);
            break;
          default:
            success=false;
            break;
        }
      }
      // A failed or rejected step abandons this item and continues with the next one; the item
      // keeps its unconverted value.
      if(!success)
      { // no success, try next variable
        ConvertNextVar();
      }
    }



    
  }
}
