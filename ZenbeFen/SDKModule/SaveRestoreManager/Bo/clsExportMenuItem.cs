/*
 * Exports one item of the device menu tree by observing its SDK attributes and writing the result
 * to the export's XML data writer. StartExport registers an observer whose attribute set depends
 * on the item type and on whether data is exported. Most attribute updates set one bit in
 * m_ParameterSet, and work starts once the expected bit pattern is complete. A variable becomes a
 * parameter entry, or a reference in the parent block when data is not exported. Enum variables
 * first fetch their item list through the label-module callback. A menu writes its own data block
 * and exports its children one at a time, each finish event starting the next.
 */
using System;

using ZenbeFen.SDKModule.SaveRestoreManager.Bo.General;
using ZenbeFen.SDKModule.SaveRestoreManager.Bo.Sdk;
using SDKTYPELIBLib;
using VelmeVel;
using ZenbeFen.SDKModule.SaveRestoreManager.Bo.Xml;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo
{
	/// <summary>
	/// Each instance handles one item and reports completion only through OnMenuItemFinished, with
	/// false when registering an observer failed or a child failed; OnSubMenuItemFinished shows the
	/// expected handling, disposing the child once it has reported.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class clsExportMenuItem: clsBaseClass, IXPObserverCallback, IXPLabelModuleObserverCallback 
	{
						
		/// <summary>
		/// True writes values as parameters; false only adds id references to the enclosing data
		/// block. The flag is passed unchanged to every child.
		/// </summary>
		bool m_ExportData = false;		
		clsMenuItem m_MenuItem = null;		
		clsExport m_Export = null;
		/// <summary>
		/// Data block of the enclosing menu; receives reference elements in reference mode.
		/// </summary>
		clsXmlItemDataBlock m_MenuDataBlock = null;

		/// <summary>
		/// Component key of the observer currently registered; reassigned when the enum list
		/// observer replaces the attribute observer.
		/// </summary>
		int m_SDKVariableId = 0;
		/// <summary>
		/// Attribute bits received so far: accessible 0x01, data type 0x02, value 0x04, unit 0x08,
		/// format 0x10, label 0x20, submenu 0x40. StartExport clears it.
		/// </summary>
		byte m_ParameterSet = 0;
		object m_ParameterValue = null;
		string m_ParameterUnit = "";
		bool m_ParameterValid = false;
		enumSDKVariableType m_ParameterVariableType;
		string m_ParameterFormatString = "";
		string m_ParameterLabel = "";


        internal event DelegateOnMenuItemFinished    OnMenuItemFinished;
		//Submenu tracking
		object m_MenuObject=null;
		clsMenuItemArray m_MainMenu = null;
		/// <summary>
		/// Index of the next child to start, not the running one; it is advanced before StartExport
		/// so that a child finishing synchronously already sees the following index.
		/// </summary>
		int m_CurrentMainMenuIndex = 0;				
		clsExportMenuItem m_ExportMenuItem = null;

		/// <summary>
		/// Block written for this menu; children of this menu add their references to it.
		/// </summary>
		clsXmlItemDataBlock m_SubMenuDataBlock = null;
		
		public clsExportMenuItem(clsMenuItem menuitem, clsExport export, clsXmlItemDataBlock menudatablock, bool exportdata):base()
		{					
			m_MenuDataBlock = menudatablock;
			m_MenuItem = menuitem;
			m_Export = export;
			m_ExportData = exportdata;
		}				

		protected override bool Dispose(bool disposing)
		{
			// release 
			m_MenuDataBlock = null;
			m_MenuItem = null;		
			m_Export = null;
			return base.Dispose(disposing);
		}		

		/// <summary>
		/// Returns whether an observer was started. For a variable it returns true even when
		/// registration fails and reports that failure through OnMenuItemFinished(false). For a
		/// menu a failed registration only returns false and raises no event. Methods and unknown
		/// items return false so the caller can skip them.
		/// </summary>
		public bool StartExport()
		{
			bool success = false;
			m_ParameterSet = 0;            
			switch (m_MenuItem.MenuItemType)
			{				
				case enumMenuItemType.Variable:					
					success = true;
					// Fresh id per registration; its string form is the key later passed to
					// RemoveComponent.
					m_SDKVariableId = CWGuiControls.GenericControl.SDKComponentObserverDesc.GetNextId();
					if (m_ExportData == true)
					{
						// Six attributes requested, bits 0x01 through 0x20, so OnUpdate waits for
						// the pattern 0x3F.
						if (m_Export.SaveRestoreWizard.ComponentManager.AddComponent(m_SDKVariableId.ToString(),new CWSingleObserver(enumSDKAccessType.SDK_CONSTRUCTOR_ACCESS, m_MenuItem.Id, this, m_SDKVariableId, new enumSDKStdAttributeObserver[] { enumSDKStdAttributeObserver.ATTR_OBSERVER_ACCESSIBLE,
                            enumSDKStdAttributeObserver.ATTR_OBSERVER_DATA_TYPE, enumSDKStdAttributeObserver.OF_LABEL_STRING, enumSDKStdAttributeObserver.ATTR_OBSERVER_WRITE_READ_VALUE, enumSDKStdAttributeObserver.ATTR_OBSERVER_DATA_UNIT, enumSDKStdAttributeObserver.ATTR_OBSERVER_DATA_FORMAT_STRING})) == false)
						{
							if (OnMenuItemFinished != null)
								OnMenuItemFinished(this, false);
						}
					}
					else
					{
						// A reference needs only accessibility and label, so completion is 0x01 |
						// 0x20 = 0x21.
						if (m_Export.SaveRestoreWizard.ComponentManager.AddComponent(m_SDKVariableId.ToString(),new CWSingleObserver(enumSDKAccessType.SDK_CONSTRUCTOR_ACCESS, m_MenuItem.Id, this, m_SDKVariableId, new enumSDKStdAttributeObserver[] { 
                            enumSDKStdAttributeObserver.ATTR_OBSERVER_ACCESSIBLE,enumSDKStdAttributeObserver.OF_LABEL_STRING})) == false)
						{
							if (OnMenuItemFinished != null)
								OnMenuItemFinished(this, false);
						}
					}

					break;
				case enumMenuItemType.Menu:					
					success = true;					
					m_SDKVariableId = CWGuiControls.GenericControl.SDKComponentObserverDesc.GetNextId();
					// Submenu and label give 0x40 | 0x20, the pattern 0x60 tested in OnUpdate.
					if (m_Export.SaveRestoreWizard.ComponentManager.AddComponent(m_SDKVariableId.ToString(),new CWSingleObserver(enumSDKAccessType.SDK_CONSTRUCTOR_ACCESS, m_MenuItem.Id, this, m_SDKVariableId, new enumSDKStdAttributeObserver[] { enumSDKStdAttributeObserver.ATTR_OBSERVER_SUBMENU_SDKVAR, enumSDKStdAttributeObserver.OF_LABEL_STRING})) == false)
					{					
						success = false;					
					}
					break;				
				case enumMenuItemType.Method:					
                case enumMenuItemType.Unknown:					
					success = false;
					break;
			}

			return success;
		}

		#region IXPObserverCallback Members
		
		/// <summary>
		/// Records one attribute and then re-checks the whole bit set. The tests use equality, so a
		/// branch runs only when exactly the attributes expected for this item type and mode have
		/// arrived.
		/// </summary>
		void IXPObserverCallback.OnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, Object newValue)
		{					
			
			switch(enObserver)
			{
				case enumSDKStdAttributeObserver.ATTR_OBSERVER_ACCESSIBLE:					
					m_ParameterSet |= 0x01;
					m_ParameterValid = Convert.ToBoolean(newValue);
					break;
				case enumSDKStdAttributeObserver.ATTR_OBSERVER_DATA_TYPE:
					m_ParameterSet |= 0x02;
					m_ParameterVariableType =(enumSDKVariableType) Convert.ToInt32(newValue);
					break;
				case enumSDKStdAttributeObserver.ATTR_OBSERVER_WRITE_READ_VALUE:
					m_ParameterSet |= 0x04;
					m_ParameterValue = newValue;
					break;
				case enumSDKStdAttributeObserver.ATTR_OBSERVER_DATA_UNIT:
					m_ParameterSet |= 0x08;
					m_ParameterUnit = newValue.ToString();
					break;
				case enumSDKStdAttributeObserver.ATTR_OBSERVER_DATA_FORMAT_STRING:
					m_ParameterSet |= 0x10;
					m_ParameterFormatString = newValue.ToString();
					break;
				case enumSDKStdAttributeObserver.OF_LABEL_STRING:
					m_ParameterSet |= 0x20; 
					m_ParameterLabel = newValue.ToString();
					break;
				case enumSDKStdAttributeObserver.ATTR_OBSERVER_SUBMENU_SDKVAR:
					m_MenuObject = newValue;
					m_ParameterSet |= 0x40; 
					break;
				// These attributes are accepted but set no bit, so they never complete a pattern.
				case enumSDKStdAttributeObserver.ATTR_OBSERVER_RANGE_SOURCE_SDKVAR:
					break;
				case enumSDKStdAttributeObserver.ATTR_OBSERVER_CALLBACK_SOURCE_SDKVAR:
					break;
				case enumSDKStdAttributeObserver.ATTR_OBSERVER_DATA_CONST_TYPE:
					break;
			}

			if (m_MenuItem.MenuItemType == enumMenuItemType.Menu)
			{
				// Menu is complete once both the submenu object and the label are present.
				if (m_ParameterSet == 0x60)
				{					   			
					// In reference mode the parent block gets a reference to this menu before the
					// menu's own block is written.
					if (m_ExportData == false)
					{
						//ref block
						m_MenuDataBlock.AddXmlItem(new clsXmlItemElementRef(m_MenuItem.Id));
					}
					// The observer is released before the children start; the collected values are
					// already in the fields.
					m_Export.SaveRestoreWizard.ComponentManager.RemoveComponent(m_SDKVariableId.ToString());
					
					//first enum the submenu					
					m_MainMenu = new clsMenuItemArray(m_MenuObject, m_ParameterLabel);
					//then write new submenu block in xml
					m_SubMenuDataBlock = new clsXmlItemDataBlock(m_MenuItem.Id, m_ParameterLabel);
					m_Export.DataWriter.AddXmlMenu(m_SubMenuDataBlock);
					//read all submenu items
					if (m_MainMenu.Count == 0)
					{						
						if (OnMenuItemFinished != null)
							OnMenuItemFinished(this, true);
					}
					else
					{
						
						// Only the first child starts here; each later one is started from
						// OnSubMenuItemFinished of the previous child.
						m_CurrentMainMenuIndex = 0;
                        clsMenuItem mi = m_MainMenu[m_CurrentMainMenuIndex];
						m_ExportMenuItem = new clsExportMenuItem(mi, m_Export, m_SubMenuDataBlock, m_ExportData);
						m_ExportMenuItem.OnMenuItemFinished += new DelegateOnMenuItemFinished(this.OnSubMenuItemFinished);
						m_CurrentMainMenuIndex++;
						
						if (m_ExportMenuItem.StartExport()==false)
						{
							// A child that does not start (a method or unknown item) is skipped,
							// as clsExport skips one at the top level.
							OnSubMenuItemFinished(m_ExportMenuItem, true);
						}	
					}
				}
			}
			else
			{
				// 0x3F means all six requested bits: 0x01|0x02|0x04|0x08|0x10|0x20.
				if (m_ParameterSet == 0x3F && m_ExportData == true)
				{					   			
					//parameter
					m_Export.SaveRestoreWizard.ComponentManager.RemoveComponent(m_SDKVariableId.ToString());
					//check if its a enum=> get enum
					switch(m_ParameterVariableType)
					{
						// Enum types hold a numeric value, so a second observer on the GLOBAL
						// label module supplies the item list; the parameter is written later,
						// with the value's text, in the label-module callback.
						case enumSDKVariableType.SDK_CONSTENUM:
						case enumSDKVariableType.SDK_CONSTENUM_RWCAST:
						case enumSDKVariableType.SDK_ENUM:
						case enumSDKVariableType.SDK_ENUM_RWCAST:
                        {
                            // A new id is needed because the previous key was just removed; the
                            // label-module callback removes this one.
                            m_SDKVariableId = CWGuiControls.GenericControl.SDKComponentObserverDesc.GetNextId();
                            if (m_Export.SaveRestoreWizard.ComponentManager.AddComponent(m_SDKVariableId.ToString(), new CWLabelModuleObserver(enumSDKAccessType.SDK_CONSTRUCTOR_ACCESS, "GLOBAL", m_MenuItem.Id, this, m_SDKVariableId, new enumLabelModuleObserverType[] { enumLabelModuleObserverType.EnumItemList })) == false)
                            {
                                if (OnMenuItemFinished != null)
                                    OnMenuItemFinished(this, false);
                            }
                            break;
                        }							
						default:																
							// Non-enum values are written at once with no enum text (last argument
							// null).
							m_Export.DataWriter.AddXmlParameter(new clsXmlItemParameter(m_MenuItem.Id, m_ParameterLabel, m_ParameterFormatString, m_ParameterValue, m_ParameterValid, m_ParameterUnit, m_ParameterVariableType, m_Export.Dataset.CurrentLanguageId, null));
							if (OnMenuItemFinished != null)
								OnMenuItemFinished(this, true);
							break;
					}
				}
				else if (m_ParameterSet == 0x21 && m_ExportData == false)
				{
					//ref block
					m_MenuDataBlock.AddXmlItem(new clsXmlItemElementRef(m_MenuItem.Id));
					// Completes the reference-mode case (0x21): the reference goes into the parent
					// block, then the observer is released and success reported.
					m_Export.SaveRestoreWizard.ComponentManager.RemoveComponent(m_SDKVariableId.ToString());
					if (OnMenuItemFinished != null)
						OnMenuItemFinished(this, true);
				}
			}
		}

		#endregion

		#region IXPLabelModuleObserverCallback Members

		/// <summary>
		/// Resolves the numeric enum value to its text. As used here the list is read as
		/// '|'-separated entries, each split at '='; the part before '=' is compared with the
		/// value's string form and the rest becomes enumValue. Example: "0=Off|1=On" with value 1
		/// gives "On". With no match enumValue stays null and the parameter is still written.
		/// </summary>
		void IXPLabelModuleObserverCallback.OnUpdate(int iVariable, enumLabelModuleObserverType enObserver, object newValue)
		{
			//parameter enum convert
			string label = newValue.ToString();
			string enumValue = null;
			string enumEntry = ""; 
			// The enum list observer is released first; everything needed is already in newValue.
			m_Export.SaveRestoreWizard.ComponentManager.RemoveComponent(m_SDKVariableId.ToString());
			// Convert the enum
			while (label != "")
			{
				enumEntry = clsToolFunctions.NextString(ref label, "|");
				if (m_ParameterValue.ToString() == clsToolFunctions.NextString(ref enumEntry, "="))
				{
					enumValue = enumEntry;
					break;
				}
			}
			
			m_Export.DataWriter.AddXmlParameter(new clsXmlItemParameter(m_MenuItem.Id, m_ParameterLabel, m_ParameterFormatString, m_ParameterValue, m_ParameterValid, m_ParameterUnit, m_ParameterVariableType, m_Export.Dataset.CurrentLanguageId, enumValue));
			if (OnMenuItemFinished != null)
				OnMenuItemFinished(this, true);			
		}

		#endregion

		/// <summary>
		/// Disposes the finished child, then starts the next one or reports this menu's result. A
		/// failed child ends the menu with false and leaves later children unstarted; true is
		/// reported only after the last child. A child that cannot start is fed back here as a
		/// success, so runs of such children are handled by recursive calls.
		/// </summary>
		private void OnSubMenuItemFinished(object source, bool successflag)
		{				
			m_ExportMenuItem.OnMenuItemFinished -= new DelegateOnMenuItemFinished(OnMenuItemFinished);
			m_ExportMenuItem.Dispose();
			m_ExportMenuItem = null;                

			if (successflag == true)
			{					
				if (m_CurrentMainMenuIndex < m_MainMenu.Count)
				{	
                    clsMenuItem mi = m_MainMenu[m_CurrentMainMenuIndex];
					m_ExportMenuItem = new clsExportMenuItem(mi, m_Export, m_SubMenuDataBlock, m_ExportData);
                    m_ExportMenuItem.OnMenuItemFinished += new DelegateOnMenuItemFinished(this.OnSubMenuItemFinished);
					m_CurrentMainMenuIndex++;
						
					if (m_ExportMenuItem.StartExport()==false)
					{
						OnSubMenuItemFinished(m_ExportMenuItem, true);
					}
				}
				else
				{
					if (OnMenuItemFinished != null)
						OnMenuItemFinished(this, true);
				}
			}
			else
			{
				if (OnMenuItemFinished != null)
					OnMenuItemFinished(this, false);
			}
		}
	}
}
