/*
 * Restores device parameters from a loaded file and can start a download afterwards, driven by the
 * state machine in StartNewState. A write of the restore-active variable is awaited first; its
 * completion registers an observer on the configured import menu. Once label and submenu arrive,
 * each direct child is visited in one ImportNextParameter step. A variable with a value in the
 * reader goes to a clsImportMenuItem whose finish event triggers the next step. After the last
 * child either the download function is invoked or the import finishes; every finished state
 * passes through FinishedDone, which resets the control variables, unlocks the GUI and returns to
 * Idle.
 */
using System;
using System.IO;


using ZenbeFen.SDKModule.SaveRestoreManager.Bo.Sdk;
using ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data;
using ZenbeFen.SDKModule.SaveRestoreManager.Bo.Xml;
using ZenbeFen.SDKModule.SaveRestoreManager.Ui.Container;
using SDKTYPELIBLib;
using VelmeVel;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo
{
	/// <summary>
	/// m_ImportState changes only inside StartNewState; SDK callbacks and child items move the
	/// import on by calling StartNewState.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class clsImport : clsImportExportBase, IXPObserverCallback
	{
		//Import Interna 
		enum enumImportState		
		{Idle,StartImport,ImportNextParameter,DownloadData,FinishedSuccess,Finished,FinishedFail,FinishedDone}

		/// <summary>
		/// The state stays StartImport while the restore-active write and the main menu are
		/// awaited, which is why ImportNextParameter also accepts StartImport as its previous
		/// state.
		/// </summary>
		enumImportState m_ImportState = enumImportState.Idle;
		clsDataReader m_Reader = null;
		/// <summary>
		/// Component key of the main-menu observer; also used to filter
		/// IXPObserverCallback.OnUpdate.
		/// </summary>
		int m_SDKVariableIdMainMenu = 0;
		clsMenuItemArray m_MainMenu = null;
		/// <summary>
		/// Index of the next child to import; advanced before that child starts.
		/// </summary>
		int m_CurrentMainMenuIndex = 0;				
		clsImportMenuItem m_ImportMenuItem = null;

		object m_MenuObject=null;
		string m_MenuLabel = "";		
		/// <summary>
		/// Main-menu attribute bits: label 0x01, submenu 0x02; complete at 0x03.
		/// </summary>
		byte m_MenuReadState= 0;
        /// <summary>
        /// Progress value when the parameter loop began; the loop's share is scaled from here.
        /// </summary>
        int m_MenuImportProgressStart = 0;
        /// <summary>
        /// Progress value when the download began; download progress adds up to 30 points to it.
        /// </summary>
        int m_DownloadProgressStart = 0;

		public clsImport(clsDataset dataset, clsConfiguration configuration, ctrlSaveRestoreManagerWizard saverestorewizard,clsDataReader reader):base(dataset, configuration, saverestorewizard)
		{
			m_Reader = reader;
		}		

		protected override bool Dispose(bool disposing)
		{
			return base.Dispose(disposing);
		}

		/// <summary>
		/// Returns false without changing state when the load file is missing or the import is not
		/// Idle. True means the import started; a later failure shows only in
		/// Dataset.SaveRestoreStatus.
		/// </summary>
		public override bool ImportExport()
		{			
			bool success = false;
			if (File.Exists(Dataset.LoadFileName) == true)
			{
				success=StartNewState(enumImportState.StartImport);
			}
			return success;		
		}

		/// <summary>
		/// Checks the requested transition, stores the state and runs its entry action. StartImport
		/// is accepted only from Idle, ImportNextParameter from StartImport or itself, DownloadData
		/// only from ImportNextParameter; Idle and the finished states are accepted from any state.
		/// Entry actions call StartNewState again, so one call can pass through several states,
		/// e.g. FinishedFail to FinishedDone to Idle. A refused transition returns false and
		/// changes nothing.
		/// </summary>
		bool StartNewState(enumImportState state)
		{
			bool success=false;							

			switch(state)
			{				
				case enumImportState.Idle:				
                case enumImportState.FinishedSuccess:					
                case enumImportState.Finished:					
                case enumImportState.FinishedFail:					
                case enumImportState.FinishedDone:					
					success=true;					
					break;
				case enumImportState.StartImport:
					if (m_ImportState == enumImportState.Idle)
					{
						success = true;
					}
					break;				
				case enumImportState.ImportNextParameter:
					if (m_ImportState == enumImportState.ImportNextParameter ||
						m_ImportState == enumImportState.StartImport)
					{
						success = true;
					}
					break;				
				case enumImportState.DownloadData:
					if (m_ImportState == enumImportState.ImportNextParameter)
					{
						success = true;
					}
					break;				
			}
			
			if (success==true)
			{
				// Stored before the entry action runs, so nested calls from that action are
				// checked against the new state.
				m_ImportState = state;
				switch(state)
				{
					case enumImportState.DownloadData:
						StartStateDownloadData();
						break;										
					case enumImportState.StartImport:
						StartStateStartImport();
						break;					
					case enumImportState.ImportNextParameter:
						StartStateImportNextParameter();
						break;
					// Each result state only sets its status, then continues into the shared
					// clean-up of FinishedDone.
					case enumImportState.FinishedSuccess:
						Dataset.SaveRestoreStatus = enumSaveRestoreStatus.ImportFinshedSuccessful;
						StartNewState(enumImportState.FinishedDone);						
						break;					
					case enumImportState.Finished:
						Dataset.SaveRestoreStatus = enumSaveRestoreStatus.ImportFinshed;						
						StartNewState(enumImportState.FinishedDone);						
						break;
					case enumImportState.FinishedFail:
						Dataset.SaveRestoreStatus = enumSaveRestoreStatus.ImportFailed;						
						StartNewState(enumImportState.FinishedDone);						
						break;
					case enumImportState.FinishedDone:						
						// Undoes StartStateStartImport: the variables written 1 there are written
						// 0 here, without waiting for completion.
						SaveRestoreWizard.WriteVariable(enumSDKAccessType.SDK_CONSTRUCTOR_ACCESS, "SWDL", Configuration.RestoreActiveVariable, 0);

                        if (Configuration.UpDownloadActivateVariable != "")
                        {
                            SaveRestoreWizard.WriteVariable(enumSDKAccessType.SDK_CONSTRUCTOR_ACCESS, "SWDL", Configuration.UpDownloadActivateVariable, 0);
                        }
                        if (Configuration.DownloadActivateVariable != "")
                        {
                            SaveRestoreWizard.WriteVariable(enumSDKAccessType.SDK_CONSTRUCTOR_ACCESS, "SWDL", Configuration.DownloadActivateVariable, 0);
                        }

						Dataset.SaveRestoreActiveState = enumSaveRestoreActiveState.Inactive;
						// Runs on every finish path; LockGUI is only called once the download step
						// starts.
						SaveRestoreWizard.SDKManager.UnlockGUI();
						Dataset.Progress = 100;
						StartNewState(enumImportState.Idle);						
						break;
				}
			}

			return success;
		}

		/// <summary>
		/// The optional activation variables are written without a completion callback; only the
		/// restore-active write is awaited, and OnRestoreActiveFinished continues the import. If
		/// that write cannot be issued the import fails at once.
		/// </summary>
		void StartStateStartImport()
		{
			Dataset.Progress = 0;
			Dataset.SaveRestoreActiveState = enumSaveRestoreActiveState.Active;						
			Dataset.SaveRestoreStatus = enumSaveRestoreStatus.ImportStarted;

            if (Configuration.UpDownloadActivateVariable != "")
            {
                SaveRestoreWizard.WriteVariable(enumSDKAccessType.SDK_CONSTRUCTOR_ACCESS, "SWDL", Configuration.UpDownloadActivateVariable, 1);
            }
            if (Configuration.DownloadActivateVariable != "")
            {
                SaveRestoreWizard.WriteVariable(enumSDKAccessType.SDK_CONSTRUCTOR_ACCESS, "SWDL", Configuration.DownloadActivateVariable, 1);
            }

            if (SaveRestoreWizard.WriteVariable(enumSDKAccessType.SDK_CONSTRUCTOR_ACCESS, "SWDL", Configuration.RestoreActiveVariable, 1, new clsAsyncStatus(Configuration.RestoreActiveVariable, OnRestoreActiveFinished)) == false)
			{
				StartNewState(enumImportState.FinishedFail);
			}				
		}

		/// <summary>
		/// The previous item is released first. Menu, Method and Unknown children and variables
		/// absent from the file are skipped by calling StartNewState again, so consecutive skips
		/// recurse in one call chain until an item starts asynchronously or the list ends. Submenus
		/// are not descended into here.
		/// </summary>
		void StartStateImportNextParameter()
		{
			if (m_ImportMenuItem != null)
			{
                m_ImportMenuItem.OnMenuItemFinished -= new DelegateOnMenuItemFinished(OnMenuItemFinished);
				m_ImportMenuItem.Dispose();
				m_ImportMenuItem = null;
			}

			// Reached after the last child, because the index is advanced before each child
			// starts.
			if (m_CurrentMainMenuIndex == m_MainMenu.Count)
			{                

                //check for download
                if (Dataset.RestoreDownloadFlag)
                {
                    m_DownloadProgressStart = Dataset.Progress;
                    StartNewState(enumImportState.DownloadData);
                }
                else
                {
                    StartNewState(enumImportState.FinishedSuccess);
                }
                return;
			}
            // Parameters fill the range from the start value towards 95, or 65 with a download,
            // leaving 30 for OnDownloadProgress and 5 for the end. Example: start 10, download on,
            // 4 children, index 2 gives 10 + (int)(0.5 * 55) = 10 + 27 = 37.
            Dataset.Progress = m_MenuImportProgressStart + (int)(((float)m_CurrentMainMenuIndex / (float)m_MainMenu.Count) * (100 - m_MenuImportProgressStart - (Dataset.RestoreDownloadFlag?30:0) - 5));
            clsMenuItem mi = m_MainMenu[m_CurrentMainMenuIndex];
			m_CurrentMainMenuIndex++;

			switch(mi.MenuItemType)
			{				
				case enumMenuItemType.Variable:
                    // Looked up by menu item id; null means the file holds no value for this item.
                    clsXmlParameterValue paravalue = m_Reader.GetParameter(mi.Id);
					if (paravalue != null)
					{
						m_ImportMenuItem = new clsImportMenuItem(paravalue, this);
						m_ImportMenuItem.OnMenuItemFinished +=new DelegateOnMenuItemFinished(OnMenuItemFinished);
						// False means nothing is pending, so the loop advances here; otherwise
						// OnMenuItemFinished advances it.
						if (m_ImportMenuItem.StartImport() == false)
						{
							StartNewState(enumImportState.ImportNextParameter);
						}
					}
					else
					{
						StartNewState(enumImportState.ImportNextParameter);
					}
					break;				
				case enumMenuItemType.Method:
				case enumMenuItemType.Menu:
				case enumMenuItemType.Unknown:					
					StartNewState(enumImportState.ImportNextParameter);
					break;
			}

		}

		/// <summary>
		/// Marks the last up/download status as download active, locks the GUI and invokes the
		/// configured function object with the download id, passing an async status that reports
		/// progress and completion. A missing object id, or an exception (which is logged), leads
		/// to FinishedFail, whose clean-up unlocks the GUI.
		/// </summary>
		void StartStateDownloadData()
		{			
			//check if object exist			
			bool success = true;
			if (success==true)
			{
				bool downloadstarted = false;

				Dataset.SaveRestoreStatus = enumSaveRestoreStatus.DownloadStarted;

				SaveRestoreWizard.WriteVariable(enumSDKAccessType.SDK_CONSTRUCTOR_ACCESS, "SWDL", Configuration.LastUdlStatusVariable, Configuration.LastUdlStatusEnumIdDownloadActive);
				SaveRestoreWizard.SDKManager.LockGUI();
				try
				{
					ISDKDDObjectID IDObjectID = SaveRestoreWizard.SDKManager.GetObjectID(enumSDKAccessType.SDK_CONSTRUCTOR_ACCESS, Configuration.InvokeFunctionVariable);
					if (IDObjectID != null)
					{																						
						
						clsAsyncStatus status = new clsAsyncStatus(Configuration.InvokeFunctionVariable, new DelegateOnAsyncFinished(OnDownloadFinished));
						// Set before the download starts; OnDownloadFinished clears it.
						Dataset.UpdownloadActive = true;
                        status.OnAsyncWorkerData += new DelegateOnAsyncWorkerData(OnDownloadProgress);
						SaveRestoreWizard.SDKManager.DDProcessing.ExecuteMenuObject(null, IDObjectID, Configuration.InvokeFunctionDownloadId, status);
						downloadstarted = true;
					}
				}
				catch(Exception exp)
				{
					CWLog.Log(string.Format("exception: {0}", exp.ToString()));
				}
				if (downloadstarted == false)
				{
					StartNewState(enumImportState.FinishedFail);
				}
			}
			else
			{
                StartNewState(enumImportState.FinishedDone);
			}

		}
        /// <summary>
        /// Collects label and submenu object of the import menu and continues once both bits are
        /// set (0x03). An empty menu ends as Finished, not FinishedSuccess, and no download is
        /// started.
        /// </summary>
        void OnGotMainMenu(enumSDKStdAttributeObserver enObserver, object value)
        {
            switch (enObserver)
            {
                case enumSDKStdAttributeObserver.ATTR_OBSERVER_SUBMENU_SDKVAR:
                    m_MenuObject = value;                   
                    m_MenuReadState |= 0x02; 
                    break;
                case enumSDKStdAttributeObserver.OF_LABEL_STRING:
                    m_MenuLabel = value.ToString();
                    m_MenuReadState |= 0x01; 
                    break;
            }

            if (m_MenuReadState == 0x03)
            {
                
                //first enum the submenu
                SaveRestoreWizard.ComponentManager.RemoveComponent(m_SDKVariableIdMainMenu.ToString());
                m_MainMenu = new clsMenuItemArray(m_MenuObject, m_MenuLabel);
                if (m_MainMenu.Count == 0)
                {
                    //no menu check next menu or end
                   
                    StartNewState(enumImportState.Finished);
                    
                }
                else
                {
                    m_ImportMenuItem = null;
                    m_CurrentMainMenuIndex = 0;
                    // Progress at this point becomes the base of the parameter loop's range.
                    m_MenuImportProgressStart = Dataset.Progress;
                    StartNewState(enumImportState.ImportNextParameter);  // read a specific variable                  
                    
                }
            }
        }

		#region IXPObserverCallback Members
		
		// Read the needed variable/menu from SDK


		void IXPObserverCallback.OnUpdate(int iVariable,enumSDKStdAttributeObserver enObserver, Object newValue)
		{						
			// Callbacks for any other observer id are ignored.
			if (iVariable == m_SDKVariableIdMainMenu)
			{
			    OnGotMainMenu(enObserver, newValue); 
			}			
		}

				
		// Result of writing a Parameter
		private void OnMenuItemFinished(object source, bool successflag)
		{
			// Success advances to the next child, and that step releases this item; a failure
			// stops the whole import.
			if (successflag == true)
			{
				StartNewState(enumImportState.ImportNextParameter);				
			}
			else
			{				
				// The failed item is released here, as the next state releases a finished one.
				m_ImportMenuItem.OnMenuItemFinished -= new DelegateOnMenuItemFinished(OnMenuItemFinished);
				m_ImportMenuItem.Dispose();
				m_ImportMenuItem = null;
				StartNewState(enumImportState.FinishedFail);
			}
		}
		
		#endregion
		
		#region AsyncFinished

		/// <summary>
		/// m_MenuReadState is cleared before the observer is registered, so bits from an earlier
		/// run cannot complete the check early. The async status is disposed after the state change
		/// in both cases.
		/// </summary>
		private void OnRestoreActiveFinished(clsAsyncStatus source, bool success)
		{
			if (success== true)
			{
				m_MenuReadState = 0;
                Dataset.SaveRestoreStatus = enumSaveRestoreStatus.RestoreParameterStarted;
				
				//start reading the main menu
				m_SDKVariableIdMainMenu = CWGuiControls.GenericControl.SDKComponentObserverDesc.GetNextId();
				if (SaveRestoreWizard.ComponentManager.AddComponent(m_SDKVariableIdMainMenu.ToString(),new CWSingleObserver(enumSDKAccessType.SDK_CONSTRUCTOR_ACCESS, Configuration.ParameterImportMenuVariable, this, m_SDKVariableIdMainMenu, new enumSDKStdAttributeObserver[] { enumSDKStdAttributeObserver.ATTR_OBSERVER_SUBMENU_SDKVAR, enumSDKStdAttributeObserver.OF_LABEL_STRING})) == false)					
				{
					
					StartNewState(enumImportState.FinishedFail);
				}				
			}
			else
			{
				StartNewState(enumImportState.FinishedFail);
			}

			if (source != null)
			{
				source.Dispose();
				source = null;
			}
		}

		/// <summary>
		/// The information box appears only when the SDK manager also implements
		/// ISDKUserInteraction. The state is advanced before the progress handler is detached and
		/// the status disposed.
		/// </summary>
		private void OnDownloadFinished(clsAsyncStatus source, bool success)
		{						
			Dataset.UpdownloadActive = false;
			if (success == true)
			{
				//popup Download finished
				ISDKUserInteraction user = SaveRestoreWizard.SDKManager as ISDKUserInteraction;
				if (user != null)
				{
                    user.MessageBox(SaveRestoreWizard.MsgTitle, SaveRestoreWizard.MsgDownloadFinished, enumSDKMessageBoxTypes.SDK_MSGBOX_INFORMATION, enumSDKMessageBoxButtonGroup.SDK_MSGBOX_BUTTON_OK, enumSDKMessageBoxButton.SDK_MSGBOX_BUTTON_NONE);
				}				
				StartNewState(enumImportState.FinishedSuccess);
			}
			else
			{
				StartNewState(enumImportState.FinishedFail);
			}

			if (source != null)
			{
                source.OnAsyncWorkerData -= new DelegateOnAsyncWorkerData(OnDownloadProgress);
				source.Dispose();
				source=null;
			}
		}
        #endregion
        #region Progress

        /// <summary>
        /// Worker data that cannot be converted counts as 0, and only positive values move the bar.
        /// The download covers 30 points from its start: start 51 and a reported 50 give 51 + 30 *
        /// 50 / 100 = 66.
        /// </summary>
        private void OnDownloadProgress(clsAsyncStatus source, object workerdata)
        {
            int nDownloadProgress = 0;
            try
            {
                nDownloadProgress = Convert.ToInt32(workerdata);
            }
            catch
            {
            }
            if (nDownloadProgress > 0)
            {
                Dataset.Progress = m_DownloadProgressStart + (int)((30) * (float)nDownloadProgress / (float)100);
            }
        }
        #endregion
    }    
}
