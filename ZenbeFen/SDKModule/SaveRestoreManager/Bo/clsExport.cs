/*
 * Exports parameters into a data file, optionally after an upload on the device, as a state
 * machine that moves forward on both synchronous calls and asynchronous callbacks. ImportExport
 * enters StartExport, and StartNewState checks each transition against the current state and then
 * runs that state's entry method. The states run in this order: upload (if SaveUploadFlag), open
 * the writer, read the export menu through an observer, export its items one at a time, read the
 * offline menu, export its items, write the file, then clean up and return to Idle. The menu
 * readers, the item loop and the writer share the menu fields, the index, the current item and
 * m_Writer.
 */
using System;

using SDKTYPELIBLib;

using ZenbeFen.SDKModule.SaveRestoreManager.Bo.Xml;
using ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data;
using ZenbeFen.SDKModule.SaveRestoreManager.Bo.Sdk;
using ZenbeFen.SDKModule.SaveRestoreManager.Ui.Container;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo
{
    /// <summary>
    /// Implements IXPObserverCallback so it can be handed to CWSingleObserver as the target of menu
    /// updates, and it passes itself to each clsExportMenuItem.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class clsExport : clsImportExportBase, VelmeVel.IXPObserverCallback
    {
        /// <summary>
        /// Enumerts to keep track of the different state the export process can be in
        /// </summary>
        enum enumExportState : int
        {
            Idle = 0,
            /// <summary>
            /// Entered only from StartExport, and only when SaveUploadFlag is set.
            /// </summary>
            StartExport,
            StartUpload,
            StartExportToFile,
            /// <summary>
            /// Exports one item of the export menu; re-entered once per item.
            /// </summary>
            ExportNextParameter,
            /// <summary>
            /// Exports one item of the offline menu, after every export-menu item is done.
            /// </summary>
            ExportNextOfflineMenuParameter,
            /// <summary>
            /// Reached when the offline-menu items are exhausted; writes the file with status
            /// ExportFinshedSuccessful.
            /// </summary>
            FinishedSuccess,
            /// <summary>
            /// Reached when a menu is empty; writes the file but sets status ExportFinshed.
            /// </summary>
            Finished,
            FinishedFail,
            /// <summary>
            /// Resets variables, unlocks the GUI, releases the writer and returns to Idle.
            /// </summary>
            FinishedDone
        }

        /// <summary>
        /// StartNewState reads this to validate transitions; OnMenuItemFinished re-enters it to
        /// advance to the next item.
        /// </summary>
        private enumExportState m_ExportState = enumExportState.Idle;
        /// <summary>
        /// Created in StartStateStartExportToFile and released in FinishedDone or when StartXml
        /// fails; it stays null if the run fails during upload, so its users check for null.
        /// </summary>
        private clsDataWriter m_Writer = null;
        /// <summary>
        /// Taken from GetNextId; used as the component key (as a string) and to route OnUpdate
        /// calls.
        /// </summary>
        private int m_SDKVariableIdMainExportMenu = 0;
        /// <summary>
        /// Same role as the export-menu id, for the offline-menu observer registered after the
        /// export-menu pass.
        /// </summary>
        private int m_SDKVariableIdMainMenu = 0;
        /// <summary>
        /// Holds the export menu during the first pass and is replaced by the offline menu for the
        /// second.
        /// </summary>
        private clsMenuItemArray m_MainMenu = null;
        /// <summary>
        /// Assigned only in OnGotMainMenu, then handed to every item built afterwards.
        /// </summary>
        private clsXmlItemDataBlock m_MainMenuDataBlock = null;
        /// <summary>
        /// Index of the next item to start; incremented before the item starts, so it equals Count
        /// once the last item has been started.
        /// </summary>
        private int m_CurrentMainMenuIndex = 0;
        /// <summary>
        /// The single item currently being exported; items run one after another, never in
        /// parallel.
        /// </summary>
        private clsExportMenuItem m_ExportMenuItem = null;

        //Reading the menu items can be a sort of separate step, so it helps to keep track
        //no what we have already received to correctly move into the next phase
        private object m_MenuObject = null;
        /// <summary>
        /// Label delivered by the observer; paired with m_MenuObject to build the menu.
        /// </summary>
        private string m_MenuLabel = "";
        /// <summary>
        /// Bit flags: 1 means the label arrived, 2 means the menu object arrived. A value of 3
        /// means both are in, whichever came first. It is reset to 0 before each observer is
        /// registered.
        /// </summary>
        private byte m_MenuReadState = 0;

        /// <summary>
        /// Progress when an item loop began; the base of the per-item progress formulas.
        /// </summary>
        private int m_MenuExportProgressStart = 0;
        /// <summary>
        /// Progress when the upload began; the base used by OnUploadProgress.
        /// </summary>
        private int m_UploadProgressStart = 0;

        /// <summary>
        /// Only hands its arguments to the base class; nothing starts until ImportExport is called.
        /// </summary>
        public clsExport(clsDataset dataset, clsConfiguration configuration, ctrlSaveRestoreManagerWizard saverestorewizard)
            : base(dataset, configuration, saverestorewizard)
        {

        }

        /// <summary>
        /// Starts the export process
        /// </summary>
        /// <returns>true, process started successfully</returns>
        public override bool ImportExport()
        {
            bool retVal = false;
            // Returns false unless the state is Idle, so a second call during a run is refused.
            // Entry code runs synchronously, so by the time this returns the machine may already
            // be several states further on.
            retVal = this.StartNewState(enumExportState.StartExport);
            return retVal;
        }

        /// <summary>
        /// Gets the data writer object which is to write all the data that is read from the eao
        /// </summary>
        public clsDataWriter DataWriter
        {
            // Null outside the span from StartStateStartExportToFile to FinishedDone.
            get { return m_Writer; }
        }

        #region IXPObserverCallback Members

        /// <summary>
        /// Callback used when requesting a menu
        /// </summary>
        /// <param name="iVariable">SDKId of the variable changes</param>
        /// <param name="enObserver">the property that has changed</param>
        /// <param name="newValue">the new value</param>
        void VelmeVel.IXPObserverCallback.OnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
        {
            // Both observers call back through this one method, and the id tells them apart.
            if (iVariable == m_SDKVariableIdMainExportMenu)
            {
                OnGotMainExportMenu(enObserver, newValue);
            }
            else if (iVariable == m_SDKVariableIdMainMenu)
            {
                OnGotMainMenu(enObserver, newValue);
            }
        }

        /// <summary>
        /// Handle Main Export Menu
        /// The menu will contain :
        ///       - all parameters to export to the zip file
        /// </summary>
        /// <param name="enObserver">the changed property</param>
        /// <param name="value">the new value</param>
        private void OnGotMainExportMenu(enumSDKStdAttributeObserver enObserver, object value)
        {

            // Records which of the two attributes has arrived; other attributes only trigger the
            // check below.
            switch (enObserver)
            {
                default:
                    break;
                case enumSDKStdAttributeObserver.XPObvMenuObject:
                    m_MenuObject = value;
                    m_MenuReadState |= 2;
                    break;
                case enumSDKStdAttributeObserver.XPObvLabel:
                    m_MenuLabel = value.ToString();
                    m_MenuReadState |= 1;
                    break;
            }

            // The menu is built only once both the object and the label are in. The observer
            // component is then removed because the menu is needed only once.
            if (m_MenuReadState == 3)
            {
                //Remove component
                this.SaveRestoreWizard.ComponentManager.RemoveComponent(m_SDKVariableIdMainExportMenu.ToString());

                //Create the menu
                m_MainMenu = new clsMenuItemArray(m_MenuObject, m_MenuLabel);

                // An empty export menu skips the offline menu completely and goes to Finished,
                // which still writes the file.
                if (m_MainMenu.Count == 0)
                {
                    //Nothing to do...
                    this.StartNewState(enumExportState.Finished);
                }
                else
                {
                    //okay now start the export process ...
                    m_ExportMenuItem = null;
                    m_CurrentMainMenuIndex = 0;
                    m_MenuExportProgressStart = this.Dataset.Progress;
                    // Accepted because the current state is StartExportToFile; this starts the
                    // first item.
                    this.StartNewState(enumExportState.ExportNextParameter);
                }
            }

        }

        /// <summary>
        /// Handle main menu
        /// The menu will contain :
        ///   - all parameters to export
        ///   - all parameters as XML export
        /// </summary>
        /// <param name="enObserver">the property that has changed</param>
        /// <param name="value">the new value</param>
        private void OnGotMainMenu(enumSDKStdAttributeObserver enObserver, object value)
        {
            // Same flag handling as for the export menu, for the offline-menu observer.
            switch (enObserver)
            {
                default:
                    break;
                case enumSDKStdAttributeObserver.XPObvMenuObject:
                    m_MenuObject = value;
                    m_MenuReadState |= 2;
                    break;
                case enumSDKStdAttributeObserver.XPObvLabel:
                    m_MenuLabel = value.ToString();
                    m_MenuReadState |= 1;
                    break;
            }

            // Runs once both the offline menu object and its label have arrived.
            if (m_MenuReadState == 3)
            {
                //Remove component
                this.SaveRestoreWizard.ComponentManager.RemoveComponent(m_SDKVariableIdMainMenu.ToString());

                //Create the menu
                m_MainMenu = new clsMenuItemArray(m_MenuObject, m_MenuLabel);

                //Create the xml items
                m_MainMenuDataBlock = new clsXmlItemDataBlock(this.Configuration.ParameterOfflineMenuVariable, m_MenuLabel);
                // The block is added to the writer before any offline item runs, and each item of
                // this pass receives it.
                this.m_Writer.AddXmlMenu(m_MainMenuDataBlock);

                // An empty offline menu goes to Finished instead of FinishedSuccess, so the status
                // is ExportFinshed.
                if (m_MainMenu.Count == 0)
                {
                    //Nothing to do...
                    this.StartNewState(enumExportState.Finished);
                }
                else
                {
                    //okay now start the export process ...
                    m_ExportMenuItem = null;
                    m_CurrentMainMenuIndex = 0;
                    m_MenuExportProgressStart = this.Dataset.Progress;
                    // Accepted because the export-menu pass left the state at ExportNextParameter.
                    this.StartNewState(enumExportState.ExportNextOfflineMenuParameter);
                }
            }
        }

        #endregion

        /// <summary>
        /// finished the export process of the DEH file
        /// This method write the DEH zip file
        /// </summary>
        private void WriteDEHFile()
        {
            // Stays true if there is no writer, so a missing writer counts as success.
            bool stateOkay = true;
            // Null when the SDK manager lacks this interface; messages are then skipped, but the
            // state still advances.
            ISDKUserInteraction user = this.SaveRestoreWizard.SDKManager as ISDKUserInteraction;

            if (m_Writer != null)
            {
                //stop xml
                m_Writer.StopXml();

                //write to file
                if (!m_Writer.WriteToFile())
                {
                    //could not write to file
                    if (user != null)
                    {
                        // The "%s" placeholder in the configured message is replaced with the
                        // writer's last error.
                        user.ErrorMessage(this.SaveRestoreWizard.MsgTitle, this.SaveRestoreWizard.MsgSaveFailed.Replace("%s", m_Writer.LastError));
                    }
                    stateOkay = false;
                }
            }

            if (stateOkay)
            {
                // Cleanup runs before the message box, so the GUI is unlocked and the writer
                // released when the user sees it.
                this.StartNewState(enumExportState.FinishedDone);

                // The completion message is shown only for runs that included an upload.
                if (this.Dataset.SaveUploadFlag && user != null)
                {
                    user.MessageBox(this.SaveRestoreWizard.MsgTitle, this.SaveRestoreWizard.MsgUploadFinished, enumSDKMessageBoxTypes.enumSDKMessageBoxTypeInformation, enumSDKMessageBoxButtonGroup.enumSDKMessageBoxButtonGroupOk, enumSDKMessageBoxButton.enumSDKMessageBoxButton1);
                }
            }
            else
            {
                //fail!!
                this.StartNewState(enumExportState.FinishedFail);
            }
        }

        /// <summary>
        /// Ensures that the process is carried out in a consistent manner
        /// </summary>
        /// <param name="state">the new state to enter</param>
        /// <returns>true, new state set successfully</returns>
        private bool StartNewState(enumExportState state)
        {
            // Works in two phases: first it validates the transition against the current state,
            // then it stores the new state and runs its entry method. Entry methods call back into
            // this method, so one call can pass through several states, and its return value
            // reflects only the first transition.
            bool retVal = false;

            switch (state)
            {
                default:
                    break;
                // Idle is always accepted; it is the end of FinishedDone.
                case enumExportState.Idle:
                    retVal = true;
                    break;
                case enumExportState.StartExport:
                    // Only from Idle, which blocks overlapping runs.
                    if (m_ExportState == enumExportState.Idle)
                    {
                        retVal = true;
                    }
                    break;
                case enumExportState.StartUpload:
                    if (m_ExportState == enumExportState.StartExport)
                    {
                        retVal = true;
                    }
                    break;
                case enumExportState.StartExportToFile:
                    // Reached directly when there is no upload, or from StartUpload once
                    // OnUploadFinished reports success.
                    if (m_ExportState == enumExportState.StartExport ||
                        m_ExportState == enumExportState.StartUpload)
                    {
                        retVal = true;
                    }
                    break;
                case enumExportState.ExportNextParameter:
                    // From StartExportToFile for the first item, or from itself for each following
                    // item.
                    if (m_ExportState == enumExportState.ExportNextParameter ||
                        m_ExportState == enumExportState.StartExportToFile)
                    {
                        retVal = true;
                    }
                    break;
                case enumExportState.ExportNextOfflineMenuParameter:
                    // From ExportNextParameter once the export menu is exhausted, or from itself
                    // for each following item.
                    if (m_ExportState == enumExportState.ExportNextOfflineMenuParameter ||
                        m_ExportState == enumExportState.ExportNextParameter)
                    {
                        retVal = true;
                    }
                    break;

                // Finishing states are accepted from any state, so a failure at any step can end
                // the run.
                case enumExportState.FinishedSuccess:
                case enumExportState.Finished:
                case enumExportState.FinishedFail:
                case enumExportState.FinishedDone:
                    retVal = true;
                    break;
            }

            if (retVal)
            {
                // The state is stored before the entry method runs, so nested calls validate
                // against the new state.
                m_ExportState = state;

                switch (m_ExportState)
                {
                    default:
                        break;
                    case enumExportState.StartExport:
                        this.StartStateStartExport();
                        break;
                    case enumExportState.StartUpload:
                        this.StartStateStartStartUpload();
                        break;
                    case enumExportState.StartExportToFile:
                        this.StartStateStartExportToFile();
                        break;
                    case enumExportState.ExportNextParameter:
                        this.StartStateExportNextParameter();
                        break;
                    case enumExportState.ExportNextOfflineMenuParameter:
                        this.StartStateExportNextOfflineMenuParameter();
                        break;
                    case enumExportState.FinishedSuccess:
                        //finshed successfully
                        this.Dataset.SaveRestoreStatus = enumSaveRestoreStatus.ExportFinshedSuccessful;
                        // WriteDEHFile then moves on to FinishedDone or FinishedFail.
                        this.WriteDEHFile();
                        break;
                    case enumExportState.Finished:
                        //finshed successfully
                        this.Dataset.SaveRestoreStatus = enumSaveRestoreStatus.ExportFinshed;
                        this.WriteDEHFile();
                        break;
                    case enumExportState.FinishedFail:
                        //finshede with fail
                        this.Dataset.SaveRestoreStatus = enumSaveRestoreStatus.ExportFailed;
                        // Skips writing the file; FinishedDone keeps the ExportFailed status
                        // because it does not touch SaveRestoreStatus.
                        this.StartNewState(enumExportState.FinishedDone);
                        break;
                    case enumExportState.FinishedDone:
                        // Resets to 0 the activation variables set to 1 in StartStateStartExport;
                        // an empty name means the variable is not configured.
                        if (this.Configuration.UpDownloadActivateVariable != "")
                        {
                            this.SaveRestoreWizard.WriteVariable(enumSDKAccessType.enumSDKAccessRuntime, "", this.Configuration.UpDownloadActivateVariable, 0);
                        }
                        if (this.Configuration.DownloadActivateVariable != "")
                        {
                            this.SaveRestoreWizard.WriteVariable(enumSDKAccessType.enumSDKAccessRuntime, "", this.Configuration.DownloadActivateVariable, 0);
                        }
                        this.SaveRestoreWizard.SDKManager.UnlockGUI();

                        // The writer is released here on every path that reaches FinishedDone.
                        if (this.m_Writer != null)
                        {
                            this.m_Writer.Dispose();
                            this.m_Writer = null;
                        }

                        this.Dataset.SaveRestoreActiveState = enumSaveRestoreActiveState.Inactive;
                        // Progress is forced to 100 whether the run succeeded or failed.
                        this.Dataset.Progress = 100;
                        this.StartNewState(enumExportState.Idle);
                        break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Starts the export process
        /// </summary>
        private void StartStateStartExport()
        {
            Dataset.SaveRestoreActiveState = enumSaveRestoreActiveState.Active;
            // The first 5 points mark the start; the upload and file stages add to this.
            Dataset.Progress = 5;

            // The activation variables stay at 1 for the whole run and are reset in FinishedDone.
            if (Configuration.UpDownloadActivateVariable != "")
            {
                SaveRestoreWizard.WriteVariable(enumSDKAccessType.enumSDKAccessRuntime, "", Configuration.UpDownloadActivateVariable, 1);
            }
            if (Configuration.DownloadActivateVariable != "")
            {
                SaveRestoreWizard.WriteVariable(enumSDKAccessType.enumSDKAccessRuntime, "", Configuration.DownloadActivateVariable, 1);
            }

            //determine if we need to upload or just save to file
            if (this.Dataset.SaveUploadFlag)
            {
                //upload
                this.StartNewState(enumExportState.StartUpload);
            }
            else
            {
                //save to file
                this.StartNewState(enumExportState.StartExportToFile);
            }
        }

        /// <summary>
        /// Start Upload
        /// </summary>
        private void StartStateStartStartUpload()
        {
            // Stays false unless the asynchronous call was issued. A missing object id and an
            // exception both lead to FinishedDone through FinishedFail.
            bool retVal = false;
            this.Dataset.SaveRestoreStatus = enumSaveRestoreStatus.UploadStarted;
            // Writes the configured upload-active enum id to the status variable.
            SaveRestoreWizard.WriteVariable(enumSDKAccessType.enumSDKAccessRuntime, "",
                Configuration.LastUdlStatusVariable,
                 Configuration.LastUdlStatusEnumIdUploadActive);

            m_UploadProgressStart = Dataset.Progress;
            // The GUI stays locked until FinishedDone unlocks it.
            this.SaveRestoreWizard.SDKManager.LockGUI();
            try
            {
                //Get the export function, also used for upload
                ISDKDDObjectID pId = this.SaveRestoreWizard.SDKManager.GetObjectID(enumSDKAccessType.enumSDKAccessRuntime, Configuration.InvokeFunctionVariable);
                if (pId != null)
                {
                    //Create async status object
                    clsAsyncStatus asyncStatus = new clsAsyncStatus(this.Configuration.InvokeFunctionVariable, new DelegateOnAsyncFinished(OnUploadFinished));
                    Dataset.UpdownloadActive = true;

                    //Hook onto it, so we know the progress
                    asyncStatus.OnAsyncWorkerData += new DelegateOnAsyncWorkerData(OnUploadProgress);

                    //start it ...
                    this.SaveRestoreWizard.SDKManager.DDProcessing.ExecuteMenuObject(null, pId, Configuration.InvokeFunctionUploadId, asyncStatus);
                    retVal = true;
                }
            }
            catch (System.Exception e_)
            {
                // The exception is only logged; the failure is handled below through retVal.
                VelmeVel.CWLog.Log(string.Format("exception: {0}", e_.ToString()));
            }
            if (!retVal)
            {
                this.StartNewState(enumExportState.FinishedFail);
            }
        }

        /// <summary>
        /// Start xml writer
        /// </summary>
        private void StartStateStartExportToFile()
        {

            this.Dataset.SaveRestoreStatus = enumSaveRestoreStatus.ExportStarted;
            // Writes to the dataset's save file name; the configuration decides whether an extra
            // uncompressed XML file is produced.
            m_Writer = new clsDataWriter(this.Dataset.SaveFileName, this.Configuration.GenerateAdditionalUncompressedXml);
            // If the XML cannot be started, the writer is released and the run fails at once.
            if (m_Writer.StartXml())
            {
                // The header and the main data block come before any menu data.
                m_Writer.AddXmlMain(new clsXmlItemHeader(Dataset));
                m_Writer.AddXmlMain(new clsXmlItemMainDataBlock(Configuration.ParameterOfflineMenuVariable));
                Dataset.Progress = Dataset.Progress + 5;

                // The flags are cleared so that only updates from the new observer can complete
                // the menu.
                m_MenuReadState = 0;
                m_SDKVariableIdMainExportMenu = CWGuiControls.GenericControl.SDKComponentObserverDesc.GetNextId();
                // Watches the export-menu variable for its menu object and label; both arrive
                // later through OnUpdate. A registration failure ends the run.
                if (!this.SaveRestoreWizard.ComponentManager.AddComponent(m_SDKVariableIdMainExportMenu.ToString(), new VelmeVel.CWSingleObserver(enumSDKAccessType.enumSDKAccessRuntime, this.Configuration.ParameterExportMenuVariable, this, m_SDKVariableIdMainExportMenu, enumSDKStdAttributeObserver.XPObvMenuObject, enumSDKStdAttributeObserver.XPObvLabel)))
                {
                    this.StartNewState(enumExportState.FinishedFail);
                }
            }
            else
            {
                m_Writer.Dispose();
                m_Writer = null;
                this.StartNewState(enumExportState.FinishedFail);
            }
        }

        /// <summary>
        /// Start next parameter
        /// </summary>
        private void StartStateExportNextParameter()
        {
            // Releases the previous item, which has finished by the time this state is re-entered,
            // after detaching the handler.
            if (m_ExportMenuItem != null)
            {
                m_ExportMenuItem.OnMenuItemFinished -= new DelegateOnMenuItemFinished(OnMenuItemFinished);
                m_ExportMenuItem.Dispose();
            }

            // True once every item has been started and finished; the loop then moves on to
            // reading the offline menu.
            if (m_CurrentMainMenuIndex == m_MainMenu.Count)
            {
                //Nothing more to do, finished
                //start reading the main menu
                m_MenuReadState = 0;
                m_SDKVariableIdMainMenu = CWGuiControls.GenericControl.SDKComponentObserverDesc.GetNextId();
                if (!this.SaveRestoreWizard.ComponentManager.AddComponent(m_SDKVariableIdMainMenu.ToString(), new VelmeVel.CWSingleObserver(enumSDKAccessType.enumSDKAccessRuntime, this.Configuration.ParameterOfflineMenuVariable, this, m_SDKVariableIdMainMenu, enumSDKStdAttributeObserver.XPObvMenuObject, enumSDKStdAttributeObserver.XPObvLabel)))
                {
                    this.StartNewState(enumExportState.FinishedFail);
                }
            }
            else
            {
                // This pass spans 30 points. Example: base 10, 3 items, index 1 gives 10 +
                // (int)(1/3*30) = 20.
                Dataset.Progress = m_MenuExportProgressStart + (int)((float)m_CurrentMainMenuIndex / (float)m_MainMenu.Count * 30.0f);
                clsMenuItem item = m_MainMenu[m_CurrentMainMenuIndex];
                m_ExportMenuItem = new clsExportMenuItem(item, this, this.m_MainMenuDataBlock, true);
                m_ExportMenuItem.OnMenuItemFinished += new DelegateOnMenuItemFinished(OnMenuItemFinished);
                m_CurrentMainMenuIndex ++;

                // An item that cannot start is skipped by re-entering this state at once;
                // consecutive skips nest these calls.
                if (!m_ExportMenuItem.StartExport())
                {
                    //skip...
                    this.StartNewState(enumExportState.ExportNextParameter);
                }
            }
        }

        /// <summary>
        /// Start Next Offline Menu Parameter
        /// </summary>
        private void StartStateExportNextOfflineMenuParameter()
        {
            if (m_ExportMenuItem != null)
            {
                m_ExportMenuItem.OnMenuItemFinished -= new DelegateOnMenuItemFinished(OnMenuItemFinished);
                m_ExportMenuItem.Dispose();
            }

            // All offline items are done, so the file is written as a success.
            if (m_CurrentMainMenuIndex == m_MainMenu.Count)
            {
                //Nothing more to do, finished
                this.StartNewState(enumExportState.FinishedSuccess);
            }
            else
            {
                // This pass spans up to 95 points. Example: base 45, 4 items, index 2 gives a span
                // of 100-45-5 = 50, so 45 + (int)(0.5*50) = 70.
                Dataset.Progress = m_MenuExportProgressStart + (int)((float)m_CurrentMainMenuIndex / (float)m_MainMenu.Count * (100 - m_MenuExportProgressStart - 5));
                clsMenuItem item = m_MainMenu[m_CurrentMainMenuIndex];
                // Passes false as the last argument, where the export-menu pass passes true.
                m_ExportMenuItem = new clsExportMenuItem(item, this, this.m_MainMenuDataBlock, false);
                m_ExportMenuItem.OnMenuItemFinished += new DelegateOnMenuItemFinished(OnMenuItemFinished);
                m_CurrentMainMenuIndex++;

                // Skips an item that cannot start by moving to the next one, as in the export-menu
                // pass.
                if (!m_ExportMenuItem.StartExport())
                {
                    //skip...
                    this.StartNewState(enumExportState.ExportNextOfflineMenuParameter);
                }
            }
        }

        /// <summary>
        /// callback when a menu item is finished
        /// </summary>
        /// <param name="source">source of the callback</param>
        /// <param name="successflag">true, finished successfully</param>
        void OnMenuItemFinished(object source, bool successflag)
        {
            // Re-entering the current state releases the finished item and starts the next one.
            // The current state is one of the two item states, and each accepts itself.
            if (successflag)
            {
                this.StartNewState(m_ExportState);
            }
            else
            {
                // The failure of any single item ends the whole export with FinishedFail. The
                // failed item is released here, as the next state releases a finished one.
                m_ExportMenuItem.OnMenuItemFinished -= new DelegateOnMenuItemFinished(OnMenuItemFinished);
                m_ExportMenuItem.Dispose();
                // Cleared so that no later state releases the item a second time.
                m_ExportMenuItem = null;
                this.StartNewState(enumExportState.FinishedFail);
            }
        }

        /// <summary>
        /// Called when the upload is finished
        /// </summary>
        /// <param name="source">the status object</param>
        /// <param name="success">success flag</param>
        void OnUploadFinished(clsAsyncStatus source, bool success)
        {
            // The flag is cleared before the state changes, on both success and failure.
            this.Dataset.UpdownloadActive = false;
            if (success)
            {
                //set variable ...
                SaveRestoreWizard.WriteVariable(enumSDKAccessType.enumSDKAccessRuntime, "", Configuration.UploadHappenedVariable, 1);

                //to next step ...
                this.StartNewState(enumExportState.StartExportToFile);
            }
            else
            {
                //fail
                this.StartNewState(enumExportState.FinishedFail);
            }
            // The status object is detached and released only after the next state has been
            // entered.
            if (source != null)
            {
                source.OnAsyncWorkerData -= new DelegateOnAsyncWorkerData(OnUploadProgress);
                source.Dispose();
                source = null;
            }
        }

        /// <summary>
        /// Called when the progress from the upload call is received
        /// </summary>
        /// <param name="source">the status object</param>
        /// <param name="workerdata">the worker data</param>
        void OnUploadProgress(clsAsyncStatus source, object workerdata)
        {
            // Stays 0 if the worker data cannot be converted.
            int progress = 0;

            try
            {
                progress = System.Convert.ToInt32(workerdata);
            }
            catch { }

            //Set progress
            Dataset.Progress = m_UploadProgressStart + (int)((30.0f * progress) / 100.0f);
        }
    }
}
