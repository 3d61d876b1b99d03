/*
 * Hosts a COM-visible Windows Forms control that compares two parameter datasets and shows their
 * values side by side in a tree grid, marking each row as equal or unequal. The compare mode
 * decides where each side comes from: a validated .deh file read by clsDataReader, or a device
 * reader started with SA_READ or SA_WRITE access. SetCompareMode and UpdateCompareButton set which
 * labels, file buttons, hints and compare button are active. The menu loader builds the grid rows
 * and the item array that m_Dataset shares with the readers. FillVariableList and the asynchronous
 * reader callbacks write values into that array and call FillTable, which records each filled side
 * in m_TableFillState and marks differences once both sides, and any unit conversion, are done.
 * Observers registered in OnInitialized feed device tag and revision values into m_Dataset, and
 * file selection checks those values before accepting a file.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SDKTYPELIBLib;
using VelmeVel;
using CWGuiControls;
using CWGuiControls.GenericControl;
using CWGuiControls.Classes;
using Microsoft.Win32;
using C1.Win.C1FlexGrid;

using ZenbeFen.SDKModule.CompareManager.Bo;
using ZenbeFen.SDKModule.CompareManager.Bo.Sdk;
using ZenbeFen.SDKModule.CompareManager.Bo.Data;
using ZenbeFen.SDKModule.CompareManager.Bo.Xml;

namespace ZenbeFen.SDKModule.CompareManager.Ui.Container
{
    /// <summary>
    /// The fixed Guid is also the type's GUID, so it names the CLSID key that ComRegister extends
    /// and ComUnregister deletes. Changing it leaves the old registry key behind.
    /// </summary>
    [ProgId("CWCompareManager.CompareControl")]
    [Guid("599B2A5E-C43C-4652-AC8E-F36F1677202C")]
    [ComVisible(true)]
    public class ctrlCompareManager : BaseContainerControl
    {
        #region Member

        /// <summary>
        /// Grid columns are addressed by these names, which must match the Name entries in the
        /// designer's ColumnInfo string. CCOL_MENU is also the tree column, because Tree.Column is
        /// 0.
        /// </summary>
        private const string CCOL_MENU = "MENU";
        private const string CCOL_DATASET1 = "DATASET1";
        private const string CCOL_DATASET2 = "DATASET2";

        /// <summary>
        /// These values also index imageListState, so the image order must match.
        /// </summary>
        private const int CSTATE_EQUAL = 1;
        /// <summary>
        /// FillTable relies on 0 meaning unequal. Once a group's state drops from 1 to 0, later
        /// equal items cannot raise it again.
        /// </summary>
        private const int CSTATE_UNEQUAL = 0;

        /// <summary>
        /// OnObserverUpdate uses this delegate to pass an observer callback to the UI thread
        /// through BeginInvoke. Its parameters match DoOnUpdate.
        /// </summary>
        private delegate void DoOnUpdateDelegate(int iVariable,
                                         enumSDKStdAttributeObserver enObserver,
                                         object newValue);

        private delegate void DoOnLabelUpdateDelegate(int iVariable,
                                         enumLabelModuleObserverType enObserver,
                                         object newValue);


        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox frameButtons;
        private System.Windows.Forms.GroupBox frameSelection;
        private System.Windows.Forms.GroupBox frameData;
        private C1.Win.C1FlexGrid.C1FlexGrid gridData;
        private BaseLabel lblDataset1;
        private BaseLabel lblDataset2;
        private BaseLabel lblDataset2Online;
        private BaseLabel lblDataset1Online;
        private BaseLabel lblDataset1Offline;
        private BaseLabel lblDataset2Offline;
        private Label lblDataset1File;
        private Label lblDataset2File;
        private BaseLabel lblCompareMode;
        private BaseComboBox cmbCompareMode;
        private System.Windows.Forms.ImageList imageListButton;
        private BaseLabel lblDataset1NoFile;
        private BaseLabel lblDataset2NoFile;
        private System.Windows.Forms.Button btDataset1SelectFile;
        private BaseLabel lblFileFilter;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Button btDataset2SelectFile;
        private BaseButton btCompare;
        private BaseLabel lblFile;
        private System.Windows.Forms.ImageList imageListState;
        private BaseLabel lblCompareActive;
        private System.Windows.Forms.PictureBox picWarning;
        private BaseLabel lblOnlineWarning;
        private System.Windows.Forms.Panel panelOnlineWarning;
        private BaseLabel lblFileState;
        private System.Windows.Forms.Panel panelDataset2;
        private System.Windows.Forms.Panel panelDataset1;
        private System.Windows.Forms.Panel panelCompare;
        private Label lblProgress;

        /// <summary>
        /// Holds the state shared across this control: the compare mode, both file names and
        /// validation states, device identity, user level and language, and the item array that the
        /// grid rows mirror one to one.
        /// </summary>
        private clsDataset m_Dataset;
        /// <summary>
        /// Null until OnInitialized creates it from the data path. It supplies the menu, unit and
        /// observer variable names that FillParameterList, FillTable and the readers use.
        /// </summary>
        private clsConfiguration m_Configuration;
        /// <summary>
        /// These three ids come from SDKComponentObserverDesc.GetNextId. DoOnUpdate compares each
        /// incoming id with them to decide which dataset setter gets the value.
        /// </summary>
        private int m_SDKVariableIdTag;
        private int m_SDKVariableIdDeviceRevision;
        private int m_SDKVariableIdDeviceRevisionCompatible;
        /// <summary>
        /// File readers for the two sides. Each is created when its file is selected and is kept
        /// only if every check passes. FillVariableList later reads parameters from it, and Dispose
        /// releases it.
        /// </summary>
        private clsDataReader m_ReaderDataset1;
        private clsDataReader m_ReaderDataset2;
        /// <summary>
        /// Device readers that OnConnectionStateChange can abort. OnDataReaderFinished clears the
        /// matching field when a reader reports completion, and btCompare_Click clears both fields
        /// when a new run starts.
        /// </summary>
        private clsReaderBase m_Reader1;
        private clsReaderBase m_Reader2;
        /// <summary>
        /// Builds the item array and raises OnMenuLoaded. FillParameterList replaces it on each
        /// call and disposes the previous one.
        /// </summary>
        private clsMenuLoader m_MenuLoader;
        /// <summary>
        /// Set in OnMenuLoaded and never cleared in this class. Until it is set,
        /// UpdateCompareButton keeps the compare button disabled and shows no hint at all.
        /// </summary>
        private bool m_MenuLoaded;
        private bool m_Initialized;
        /// <summary>
        /// Bit mask of completed fills: 1 for dataset 0, 2 for dataset 1, and 4 once FillTable(2)
        /// runs after unit conversion. ResetTable sets it back to 0.
        /// </summary>
        private int m_TableFillState;
        private bool m_Connected;
        /// <summary>
        /// True from the compare click until FillTable finishes marking. UpdateCompareButton keeps
        /// the button disabled while it is set.
        /// </summary>
        private bool m_CompareActive;
        /// <summary>
        /// Running percentage shown in lblProgress. btCompare_Click sets it to 0, and
        /// OnProgressIncrement adds each increment.
        /// </summary>
        private float m_Progress;
        /// <summary>
        /// Keeps the string key of each registered observer, so Dispose can remove every one from
        /// the ComponentManager.
        /// </summary>
        private ArrayList m_SdkIdList;
        /// <summary>
        /// Wraps OnObserverUpdate and is passed to every CWSingleObserver created in OnInitialized.
        /// Dispose releases it before the field is cleared.
        /// </summary>
        private ObserverCallbackHelper m_ObserverCallbackHelper;
        #endregion

        #region COM registration

        [ComRegisterFunction]
        private static void ComRegister(Type t)
        {
            // The control's CLSID key is opened for writing and extended with the entries an
            // ActiveX container reads.
            string keyName = "CLSID\\" + t.GUID.ToString("B");
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(keyName, true))
            {
                // An empty Control subkey is the standard COM marker that lists the class as an
                // ActiveX control for containers.
                key.CreateSubKey("Control").Close();

                using (RegistryKey subkey = key.CreateSubKey("MiscStatus"))
                {
                    subkey.SetValue("", "131457");
                }

                using (RegistryKey subkey = key.CreateSubKey("TypeLib"))
                {
                    // Points the CLSID at the type library that the runtime associates with this
                    // assembly, so containers can find the control's interfaces.
                    Guid libid = Marshal.GetTypeLibGuidForAssembly(t.Assembly);
                    subkey.SetValue("", libid.ToString("B"));
                }

                using (RegistryKey subkey = key.CreateSubKey("Version"))
                {
                    Version ver = t.Assembly.GetName().Version;
                    string version = string.Format("{0}.{1}", ver.Major, ver.Minor);
                    // An assembly without a version would register as 0.0, so 1.0 is written
                    // instead.
                    if (version == "0.0")
                    {
                        version = "1.0";
                    }
                    subkey.SetValue("", version);
                }
            }
        }

        [ComUnregisterFunction]
        private static void ComUnregister(Type t)
        {
            string keyName = "CLSID\\" + t.GUID.ToString("B");
            // Unregistering removes the whole CLSID key, including the subkeys added at
            // registration.
            Registry.ClassesRoot.DeleteSubKeyTree(keyName);
        }
        #endregion

        #region constructor

        public ctrlCompareManager()
            : base(false)
        {
            // InitializeComponent must run first, because every statement below uses controls that
            // it creates.
            InitializeComponent();
            m_Dataset = new clsDataset();
            // The current language is given to the dataset here. OnLangIDChange passes later
            // changes.
            m_Dataset.SetCurrentLanguageId(base.CurrentLanguageID);

            // Each localized control below is bound to a VAR entry in the CWCOMPAREMANAGER scope.
            // For the combo box this replaces the designer scope GLOBAL.
            lblCompareMode.VariableName = VAR.VarCompareMode.ToString();
            lblCompareMode.Scope = "CWCOMPAREMANAGER";
            cmbCompareMode.VariableName = VAR.VarCompareMode.ToString();
            cmbCompareMode.Scope = "CWCOMPAREMANAGER";

            lblDataset1.VariableName = VAR.LabelDataset1.ToString();
            lblDataset1.Scope = "CWCOMPAREMANAGER";
            lblDataset2.VariableName = VAR.LabelDataset2.ToString();
            lblDataset2.Scope = "CWCOMPAREMANAGER";

            // Both dataset panels use the same three VAR names, so their no-file, offline and
            // online labels show the same texts.
            lblDataset1NoFile.VariableName = VAR.LabelNoFileSelected.ToString();
            lblDataset1NoFile.Scope = "CWCOMPAREMANAGER";
            lblDataset1Offline.VariableName = VAR.LabelOfflineData.ToString();
            lblDataset1Offline.Scope = "CWCOMPAREMANAGER";
            lblDataset1Online.VariableName = VAR.LabelOnlineData.ToString();
            lblDataset1Online.Scope = "CWCOMPAREMANAGER";

            lblDataset2NoFile.VariableName = VAR.LabelNoFileSelected.ToString();
            lblDataset2NoFile.Scope = "CWCOMPAREMANAGER";
            lblDataset2Offline.VariableName = VAR.LabelOfflineData.ToString();
            lblDataset2Offline.Scope = "CWCOMPAREMANAGER";
            lblDataset2Online.VariableName = VAR.LabelOnlineData.ToString();
            lblDataset2Online.Scope = "CWCOMPAREMANAGER";

            lblFileFilter.VariableName = VAR.LabelFileFilter.ToString();
            lblFileFilter.Scope = "CWCOMPAREMANAGER";
            lblFile.VariableName = VAR.LabelFile.ToString();
            lblFile.Scope = "CWCOMPAREMANAGER";

            lblCompareActive.VariableName = VAR.LabelCompareActive.ToString();
            lblCompareActive.Scope = "CWCOMPAREMANAGER";
            btCompare.VariableName = VAR.ButtonCompare.ToString();
            btCompare.Scope = "CWCOMPAREMANAGER";

			lblOnlineWarning.VariableName = VAR.LabelGoOnline.ToString();
			lblOnlineWarning.Scope = "CWCOMPAREMANAGER";

			lblFileState.VariableName = VAR.LabelFileHint.ToString();
			lblFileState.Scope = "CWCOMPAREMANAGER";

            // Grid rows take the combo box height, so the grid lines match the other controls.
            gridData.Rows.DefaultSize = cmbCompareMode.Height;
            // Must exist before OnInitialized calls AddObserver, which appends to it.
            m_SdkIdList = new ArrayList();

            // Created here so it already exists when OnInitialized passes it to the observers.
            m_ObserverCallbackHelper = new ObserverCallbackHelper(new OnObserverUpdateDelegate(OnObserverUpdate));
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed objects are released only when disposing is true. A call with false skips
            // straight to clearing the fields.
            if (disposing)
            {
                // Observers registered in AddObserver are removed before the readers and the
                // loader are disposed.
                if (ComponentManager != null && m_SdkIdList != null)
                {
                    // Each key is the decimal id string that AddObserver passed to AddComponent,
                    // so the same key removes the same component.
                    for (int i = 0; i < m_SdkIdList.Count; i++)
                    {
                        ComponentManager.RemoveComponent((string)m_SdkIdList[i]);
                    }
                }

                if (m_ReaderDataset1 != null)
                {
                    m_ReaderDataset1.Dispose();
                }
                if (m_ReaderDataset2 != null)
                {
                    m_ReaderDataset2.Dispose();
                }
                if (m_MenuLoader != null)
                {
                    m_MenuLoader.Dispose();
                }
                if (m_ObserverCallbackHelper != null)
                {
                    m_ObserverCallbackHelper.Dispose();
                }


                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The fields are cleared even when disposing is false, so later calls find nothing to
            // dispose twice.
            m_ObserverCallbackHelper = null;
            m_SdkIdList = null;
            m_ReaderDataset1 = null;
            m_ReaderDataset2 = null;
            m_MenuLoader = null;
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ctrlCompareManager));
            this.btCompare = new CWGuiControls.GenericControl.BaseButton();
            this.frameButtons = new System.Windows.Forms.GroupBox();
            this.panelCompare = new System.Windows.Forms.Panel();
            this.lblCompareActive = new CWGuiControls.GenericControl.BaseLabel();
            this.lblProgress = new System.Windows.Forms.Label();
            this.panelOnlineWarning = new System.Windows.Forms.Panel();
            this.picWarning = new System.Windows.Forms.PictureBox();
            this.lblOnlineWarning = new CWGuiControls.GenericControl.BaseLabel();
            this.lblFileState = new CWGuiControls.GenericControl.BaseLabel();
            this.lblDataset1Offline = new CWGuiControls.GenericControl.BaseLabel();
            this.frameSelection = new System.Windows.Forms.GroupBox();
            this.lblFile = new CWGuiControls.GenericControl.BaseLabel();
            this.lblFileFilter = new CWGuiControls.GenericControl.BaseLabel();
            this.lblDataset2 = new CWGuiControls.GenericControl.BaseLabel();
            this.lblDataset1 = new CWGuiControls.GenericControl.BaseLabel();
            this.cmbCompareMode = new CWGuiControls.GenericControl.BaseComboBox();
            this.lblCompareMode = new CWGuiControls.GenericControl.BaseLabel();
            this.panelDataset1 = new System.Windows.Forms.Panel();
            this.lblDataset1File = new System.Windows.Forms.Label();
            this.lblDataset1NoFile = new CWGuiControls.GenericControl.BaseLabel();
            this.lblDataset1Online = new CWGuiControls.GenericControl.BaseLabel();
            this.panelDataset2 = new System.Windows.Forms.Panel();
            this.lblDataset2NoFile = new CWGuiControls.GenericControl.BaseLabel();
            this.lblDataset2Offline = new CWGuiControls.GenericControl.BaseLabel();
            this.lblDataset2Online = new CWGuiControls.GenericControl.BaseLabel();
            this.lblDataset2File = new System.Windows.Forms.Label();
            this.btDataset2SelectFile = new System.Windows.Forms.Button();
            this.imageListButton = new System.Windows.Forms.ImageList(this.components);
            this.btDataset1SelectFile = new System.Windows.Forms.Button();
            this.frameData = new System.Windows.Forms.GroupBox();
            this.gridData = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.imageListState = new System.Windows.Forms.ImageList(this.components);
            this.frameButtons.SuspendLayout();
            this.panelCompare.SuspendLayout();
            this.panelOnlineWarning.SuspendLayout();
            this.frameSelection.SuspendLayout();
            this.panelDataset1.SuspendLayout();
            this.panelDataset2.SuspendLayout();
            this.frameData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridData)).BeginInit();
            this.SuspendLayout();
            // 
            // btCompare
            // 
            this.btCompare.AccessType = SDKTYPELIBLib.enumSDKAccessType.SA_WRITE;
            this.btCompare.Handling = CWGuiControls.enumHandling.Disabled;
            this.btCompare.LabelUsage = CWGuiControls.enumSDKLabelUsage.unknown;
            this.btCompare.Location = new System.Drawing.Point(4, 16);
            this.btCompare.Name = "btCompare";
            this.btCompare.Size = new System.Drawing.Size(144, 20);
            this.btCompare.TabIndex = 2;
            this.btCompare.Text = "#ShowCompare#";
            this.btCompare.UseHandling = false;
            this.btCompare.UseValidity = false;
            this.btCompare.UseValueColor = false;
            this.btCompare.ValueColor = System.Drawing.Color.Empty;
            this.btCompare.VariableName = "";
            this.btCompare.Click += new System.EventHandler(this.btCompare_Click);
            // 
            // frameButtons
            // 
            this.frameButtons.Controls.Add(this.panelCompare);
            this.frameButtons.Controls.Add(this.btCompare);
            this.frameButtons.Controls.Add(this.panelOnlineWarning);
            this.frameButtons.Controls.Add(this.lblFileState);
            this.frameButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.frameButtons.Location = new System.Drawing.Point(0, 336);
            this.frameButtons.Name = "frameButtons";
            this.frameButtons.Size = new System.Drawing.Size(516, 44);
            this.frameButtons.TabIndex = 7;
            this.frameButtons.TabStop = false;
            // 
            // panelCompare
            // 
            this.panelCompare.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panelCompare.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelCompare.Controls.Add(this.lblCompareActive);
            this.panelCompare.Controls.Add(this.lblProgress);
            this.panelCompare.Location = new System.Drawing.Point(152, 16);
            this.panelCompare.Name = "panelCompare";
            this.panelCompare.Size = new System.Drawing.Size(360, 20);
            this.panelCompare.TabIndex = 18;
            this.panelCompare.Visible = false;
            // 
            // lblCompareActive
            // 
            this.lblCompareActive.AccessType = SDKTYPELIBLib.enumSDKAccessType.SA_WRITE;
            this.lblCompareActive.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCompareActive.ForeColor = System.Drawing.Color.Red;
            this.lblCompareActive.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.ltLabel;
            this.lblCompareActive.LabelUsage = CWGuiControls.enumSDKLabelUsage.unknown;
            this.lblCompareActive.Location = new System.Drawing.Point(0, 0);
            this.lblCompareActive.Name = "lblCompareActive";
            this.lblCompareActive.Size = new System.Drawing.Size(312, 20);
            this.lblCompareActive.Supplement = "";
            this.lblCompareActive.TabIndex = 12;
            this.lblCompareActive.Text = "#COMPARE ACTIVE#";
            this.lblCompareActive.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblCompareActive.UseValidity = true;
            this.lblCompareActive.VariableName = "";
            this.lblCompareActive.WriteValueMode = CWGuiControls.enumWriteValueMode.WaitForStatus;
            // 
            // lblProgress
            // 
            this.lblProgress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblProgress.Location = new System.Drawing.Point(320, 0);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(40, 20);
            this.lblProgress.TabIndex = 13;
            this.lblProgress.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // panelOnlineWarning
            // 
            this.panelOnlineWarning.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panelOnlineWarning.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelOnlineWarning.Controls.Add(this.picWarning);
            this.panelOnlineWarning.Controls.Add(this.lblOnlineWarning);
            this.panelOnlineWarning.Location = new System.Drawing.Point(152, 16);
            this.panelOnlineWarning.Name = "panelOnlineWarning";
            this.panelOnlineWarning.Size = new System.Drawing.Size(360, 20);
            this.panelOnlineWarning.TabIndex = 16;
            this.panelOnlineWarning.Visible = false;
            // 
            // picWarning
            // 
            this.picWarning.Image = ((System.Drawing.Image)(resources.GetObject("picWarning.Image")));
            this.picWarning.Location = new System.Drawing.Point(2, 2);
            this.picWarning.Name = "picWarning";
            this.picWarning.Size = new System.Drawing.Size(16, 16);
            this.picWarning.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picWarning.TabIndex = 15;
            this.picWarning.TabStop = false;
            // 
            // lblOnlineWarning
            // 
            this.lblOnlineWarning.AccessType = SDKTYPELIBLib.enumSDKAccessType.SA_WRITE;
            this.lblOnlineWarning.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblOnlineWarning.BackColor = System.Drawing.SystemColors.Control;
            this.lblOnlineWarning.ForeColor = System.Drawing.Color.Red;
            this.lblOnlineWarning.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.ltLabel;
            this.lblOnlineWarning.LabelUsage = CWGuiControls.enumSDKLabelUsage.unknown;
            this.lblOnlineWarning.Location = new System.Drawing.Point(24, 2);
            this.lblOnlineWarning.Name = "lblOnlineWarning";
            this.lblOnlineWarning.Size = new System.Drawing.Size(340, 16);
            this.lblOnlineWarning.Supplement = "";
            this.lblOnlineWarning.TabIndex = 14;
            this.lblOnlineWarning.Text = "#PLEASE GO ONLINE#";
            this.lblOnlineWarning.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblOnlineWarning.UseValidity = false;
            this.lblOnlineWarning.VariableName = "";
            this.lblOnlineWarning.WriteValueMode = CWGuiControls.enumWriteValueMode.WaitForStatus;
            // 
            // lblFileState
            // 
            this.lblFileState.AccessType = SDKTYPELIBLib.enumSDKAccessType.SA_WRITE;
            this.lblFileState.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFileState.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFileState.ForeColor = System.Drawing.Color.Red;
            this.lblFileState.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.ltCaption;
            this.lblFileState.LabelUsage = CWGuiControls.enumSDKLabelUsage.unknown;
            this.lblFileState.Location = new System.Drawing.Point(156, 16);
            this.lblFileState.Name = "lblFileState";
            this.lblFileState.Size = new System.Drawing.Size(352, 20);
            this.lblFileState.Supplement = "";
            this.lblFileState.TabIndex = 17;
            this.lblFileState.Text = "#FILE 1 STATE#";
            this.lblFileState.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblFileState.UseValidity = true;
            this.lblFileState.VariableName = "";
            this.lblFileState.Visible = false;
            this.lblFileState.WriteValueMode = CWGuiControls.enumWriteValueMode.WaitForStatus;
            // 
            // lblDataset1Offline
            // 
            this.lblDataset1Offline.AccessType = SDKTYPELIBLib.enumSDKAccessType.SA_WRITE;
            this.lblDataset1Offline.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.ltLabel;
            this.lblDataset1Offline.LabelUsage = CWGuiControls.enumSDKLabelUsage.unknown;
            this.lblDataset1Offline.Location = new System.Drawing.Point(0, 0);
            this.lblDataset1Offline.Name = "lblDataset1Offline";
            this.lblDataset1Offline.Size = new System.Drawing.Size(336, 20);
            this.lblDataset1Offline.Supplement = "";
            this.lblDataset1Offline.TabIndex = 6;
            this.lblDataset1Offline.Text = "#DATASET OFFLINE#";
            this.lblDataset1Offline.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblDataset1Offline.UseValidity = true;
            this.lblDataset1Offline.VariableName = "";
            this.lblDataset1Offline.WriteValueMode = CWGuiControls.enumWriteValueMode.WaitForStatus;
            // 
            // frameSelection
            // 
            this.frameSelection.Controls.Add(this.lblFile);
            this.frameSelection.Controls.Add(this.lblFileFilter);
            this.frameSelection.Controls.Add(this.lblDataset2);
            this.frameSelection.Controls.Add(this.lblDataset1);
            this.frameSelection.Controls.Add(this.cmbCompareMode);
            this.frameSelection.Controls.Add(this.lblCompareMode);
            this.frameSelection.Controls.Add(this.panelDataset1);
            this.frameSelection.Controls.Add(this.panelDataset2);
            this.frameSelection.Controls.Add(this.btDataset2SelectFile);
            this.frameSelection.Controls.Add(this.btDataset1SelectFile);
            this.frameSelection.Dock = System.Windows.Forms.DockStyle.Top;
            this.frameSelection.Location = new System.Drawing.Point(0, 0);
            this.frameSelection.Name = "frameSelection";
            this.frameSelection.Size = new System.Drawing.Size(516, 88);
            this.frameSelection.TabIndex = 8;
            this.frameSelection.TabStop = false;
            // 
            // lblFile
            // 
            this.lblFile.AccessType = SDKTYPELIBLib.enumSDKAccessType.SA_WRITE;
            this.lblFile.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.ltLabel;
            this.lblFile.LabelUsage = CWGuiControls.enumSDKLabelUsage.unknown;
            this.lblFile.Location = new System.Drawing.Point(500, 44);
            this.lblFile.Name = "lblFile";
            this.lblFile.Size = new System.Drawing.Size(392, 16);
            this.lblFile.Supplement = "";
            this.lblFile.TabIndex = 10;
            this.lblFile.Text = "#File#";
            this.lblFile.UseMnemonic = false;
            this.lblFile.UseValidity = false;
            this.lblFile.VariableName = "";
            this.lblFile.Visible = false;
            this.lblFile.WriteValueMode = CWGuiControls.enumWriteValueMode.WaitForStatus;
            // 
            // lblFileFilter
            // 
            this.lblFileFilter.AccessType = SDKTYPELIBLib.enumSDKAccessType.SA_WRITE;
            this.lblFileFilter.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.ltLabel;
            this.lblFileFilter.LabelUsage = CWGuiControls.enumSDKLabelUsage.unknown;
            this.lblFileFilter.Location = new System.Drawing.Point(484, 16);
            this.lblFileFilter.Name = "lblFileFilter";
            this.lblFileFilter.Size = new System.Drawing.Size(392, 16);
            this.lblFileFilter.Supplement = "";
            this.lblFileFilter.TabIndex = 9;
            this.lblFileFilter.Text = "#FileFilter#";
            this.lblFileFilter.UseMnemonic = false;
            this.lblFileFilter.UseValidity = false;
            this.lblFileFilter.VariableName = "";
            this.lblFileFilter.Visible = false;
            this.lblFileFilter.WriteValueMode = CWGuiControls.enumWriteValueMode.WaitForStatus;
            // 
            // lblDataset2
            // 
            this.lblDataset2.AccessType = SDKTYPELIBLib.enumSDKAccessType.SA_WRITE;
            this.lblDataset2.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.ltLabel;
            this.lblDataset2.LabelUsage = CWGuiControls.enumSDKLabelUsage.unknown;
            this.lblDataset2.Location = new System.Drawing.Point(24, 64);
            this.lblDataset2.Name = "lblDataset2";
            this.lblDataset2.Size = new System.Drawing.Size(104, 20);
            this.lblDataset2.Supplement = "";
            this.lblDataset2.TabIndex = 3;
            this.lblDataset2.Text = "#DATASET#";
            this.lblDataset2.UseValidity = true;
            this.lblDataset2.VariableName = "";
            this.lblDataset2.WriteValueMode = CWGuiControls.enumWriteValueMode.WaitForStatus;
            // 
            // lblDataset1
            // 
            this.lblDataset1.AccessType = SDKTYPELIBLib.enumSDKAccessType.SA_WRITE;
            this.lblDataset1.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.ltLabel;
            this.lblDataset1.LabelUsage = CWGuiControls.enumSDKLabelUsage.unknown;
            this.lblDataset1.Location = new System.Drawing.Point(24, 40);
            this.lblDataset1.Name = "lblDataset1";
            this.lblDataset1.Size = new System.Drawing.Size(104, 20);
            this.lblDataset1.Supplement = "";
            this.lblDataset1.TabIndex = 2;
            this.lblDataset1.Text = "#DATASET#";
            this.lblDataset1.UseValidity = true;
            this.lblDataset1.VariableName = "";
            this.lblDataset1.WriteValueMode = CWGuiControls.enumWriteValueMode.WaitForStatus;
            // 
            // cmbCompareMode
            // 
            this.cmbCompareMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCompareMode.ItemVariable = "";
            this.cmbCompareMode.Location = new System.Drawing.Point(132, 12);
            this.cmbCompareMode.Name = "cmbCompareMode";
            this.cmbCompareMode.ReadOnlyBackColor = System.Drawing.Color.Empty;
            this.cmbCompareMode.Scope = "GLOBAL";
            this.cmbCompareMode.ShowEnumItems = CWGuiControls.GenericControl.enumSDKShowEnumItems.sseiEnumTextValue;
            this.cmbCompareMode.Size = new System.Drawing.Size(336, 21);
            this.cmbCompareMode.TabIndex = 1;
            this.cmbCompareMode.SelectedIndexChanged += new System.EventHandler(this.cmbCompareMode_SelectedIndexChanged);
            // 
            // lblCompareMode
            // 
            this.lblCompareMode.AccessType = SDKTYPELIBLib.enumSDKAccessType.SA_WRITE;
            this.lblCompareMode.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.ltLabel;
            this.lblCompareMode.LabelUsage = CWGuiControls.enumSDKLabelUsage.unknown;
            this.lblCompareMode.Location = new System.Drawing.Point(8, 16);
            this.lblCompareMode.Name = "lblCompareMode";
            this.lblCompareMode.Size = new System.Drawing.Size(124, 20);
            this.lblCompareMode.Supplement = "";
            this.lblCompareMode.TabIndex = 0;
            this.lblCompareMode.Text = "#DATASET#";
            this.lblCompareMode.UseValidity = true;
            this.lblCompareMode.VariableName = "";
            this.lblCompareMode.WriteValueMode = CWGuiControls.enumWriteValueMode.WaitForStatus;
            // 
            // panelDataset1
            // 
            this.panelDataset1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelDataset1.Controls.Add(this.lblDataset1Offline);
            this.panelDataset1.Controls.Add(this.lblDataset1File);
            this.panelDataset1.Controls.Add(this.lblDataset1NoFile);
            this.panelDataset1.Controls.Add(this.lblDataset1Online);
            this.panelDataset1.Location = new System.Drawing.Point(132, 38);
            this.panelDataset1.Name = "panelDataset1";
            this.panelDataset1.Size = new System.Drawing.Size(336, 20);
            this.panelDataset1.TabIndex = 5;
            // 
            // lblDataset1File
            // 
            this.lblDataset1File.Location = new System.Drawing.Point(0, 0);
            this.lblDataset1File.Name = "lblDataset1File";
            this.lblDataset1File.Size = new System.Drawing.Size(336, 20);
            this.lblDataset1File.TabIndex = 9;
            this.lblDataset1File.Text = "#DATASET FILE#";
            this.lblDataset1File.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDataset1NoFile
            // 
            this.lblDataset1NoFile.AccessType = SDKTYPELIBLib.enumSDKAccessType.SA_WRITE;
            this.lblDataset1NoFile.ForeColor = System.Drawing.Color.Red;
            this.lblDataset1NoFile.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.ltLabel;
            this.lblDataset1NoFile.LabelUsage = CWGuiControls.enumSDKLabelUsage.unknown;
            this.lblDataset1NoFile.Location = new System.Drawing.Point(0, 0);
            this.lblDataset1NoFile.Name = "lblDataset1NoFile";
            this.lblDataset1NoFile.Size = new System.Drawing.Size(336, 20);
            this.lblDataset1NoFile.Supplement = "";
            this.lblDataset1NoFile.TabIndex = 11;
            this.lblDataset1NoFile.Text = "#NO FILE SELECTED#";
            this.lblDataset1NoFile.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblDataset1NoFile.UseValidity = true;
            this.lblDataset1NoFile.VariableName = "";
            this.lblDataset1NoFile.WriteValueMode = CWGuiControls.enumWriteValueMode.WaitForStatus;
            // 
            // lblDataset1Online
            // 
            this.lblDataset1Online.AccessType = SDKTYPELIBLib.enumSDKAccessType.SA_WRITE;
            this.lblDataset1Online.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.ltLabel;
            this.lblDataset1Online.LabelUsage = CWGuiControls.enumSDKLabelUsage.unknown;
            this.lblDataset1Online.Location = new System.Drawing.Point(0, 0);
            this.lblDataset1Online.Name = "lblDataset1Online";
            this.lblDataset1Online.Size = new System.Drawing.Size(336, 20);
            this.lblDataset1Online.Supplement = "";
            this.lblDataset1Online.TabIndex = 5;
            this.lblDataset1Online.Text = "#DATASET ONLINE#";
            this.lblDataset1Online.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblDataset1Online.UseValidity = true;
            this.lblDataset1Online.VariableName = "";
            this.lblDataset1Online.WriteValueMode = CWGuiControls.enumWriteValueMode.WaitForStatus;
            // 
            // panelDataset2
            // 
            this.panelDataset2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelDataset2.Controls.Add(this.lblDataset2NoFile);
            this.panelDataset2.Controls.Add(this.lblDataset2Offline);
            this.panelDataset2.Controls.Add(this.lblDataset2Online);
            this.panelDataset2.Controls.Add(this.lblDataset2File);
            this.panelDataset2.Location = new System.Drawing.Point(132, 62);
            this.panelDataset2.Name = "panelDataset2";
            this.panelDataset2.Size = new System.Drawing.Size(336, 20);
            this.panelDataset2.TabIndex = 7;
            // 
            // lblDataset2NoFile
            // 
            this.lblDataset2NoFile.AccessType = SDKTYPELIBLib.enumSDKAccessType.SA_WRITE;
            this.lblDataset2NoFile.ForeColor = System.Drawing.Color.Red;
            this.lblDataset2NoFile.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.ltLabel;
            this.lblDataset2NoFile.LabelUsage = CWGuiControls.enumSDKLabelUsage.unknown;
            this.lblDataset2NoFile.Location = new System.Drawing.Point(0, 0);
            this.lblDataset2NoFile.Name = "lblDataset2NoFile";
            this.lblDataset2NoFile.Size = new System.Drawing.Size(336, 20);
            this.lblDataset2NoFile.Supplement = "";
            this.lblDataset2NoFile.TabIndex = 12;
            this.lblDataset2NoFile.Text = "#NO FILE SELECTED#";
            this.lblDataset2NoFile.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblDataset2NoFile.UseValidity = true;
            this.lblDataset2NoFile.VariableName = "";
            this.lblDataset2NoFile.WriteValueMode = CWGuiControls.enumWriteValueMode.WaitForStatus;
            // 
            // lblDataset2Offline
            // 
            this.lblDataset2Offline.AccessType = SDKTYPELIBLib.enumSDKAccessType.SA_WRITE;
            this.lblDataset2Offline.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.ltLabel;
            this.lblDataset2Offline.LabelUsage = CWGuiControls.enumSDKLabelUsage.unknown;
            this.lblDataset2Offline.Location = new System.Drawing.Point(0, 0);
            this.lblDataset2Offline.Name = "lblDataset2Offline";
            this.lblDataset2Offline.Size = new System.Drawing.Size(336, 20);
            this.lblDataset2Offline.Supplement = "";
            this.lblDataset2Offline.TabIndex = 7;
            this.lblDataset2Offline.Text = "#DATASET OFFLINE#";
            this.lblDataset2Offline.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblDataset2Offline.UseValidity = true;
            this.lblDataset2Offline.VariableName = "";
            this.lblDataset2Offline.WriteValueMode = CWGuiControls.enumWriteValueMode.WaitForStatus;
            // 
            // lblDataset2Online
            // 
            this.lblDataset2Online.AccessType = SDKTYPELIBLib.enumSDKAccessType.SA_WRITE;
            this.lblDataset2Online.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.ltLabel;
            this.lblDataset2Online.LabelUsage = CWGuiControls.enumSDKLabelUsage.unknown;
            this.lblDataset2Online.Location = new System.Drawing.Point(0, 0);
            this.lblDataset2Online.Name = "lblDataset2Online";
            this.lblDataset2Online.Size = new System.Drawing.Size(336, 20);
            this.lblDataset2Online.Supplement = "";
            this.lblDataset2Online.TabIndex = 4;
            this.lblDataset2Online.Text = "#DATASET ONLINE#";
            this.lblDataset2Online.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblDataset2Online.UseValidity = true;
            this.lblDataset2Online.VariableName = "";
            this.lblDataset2Online.WriteValueMode = CWGuiControls.enumWriteValueMode.WaitForStatus;
            // 
            // lblDataset2File
            // 
            this.lblDataset2File.Location = new System.Drawing.Point(0, 0);
            this.lblDataset2File.Name = "lblDataset2File";
            this.lblDataset2File.Size = new System.Drawing.Size(336, 20);
            this.lblDataset2File.TabIndex = 10;
            this.lblDataset2File.Text = "#DATASET FILE#";
            this.lblDataset2File.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btDataset2SelectFile
            // 
            this.btDataset2SelectFile.ImageIndex = 0;
            this.btDataset2SelectFile.ImageList = this.imageListButton;
            this.btDataset2SelectFile.Location = new System.Drawing.Point(472, 62);
            this.btDataset2SelectFile.Name = "btDataset2SelectFile";
            this.btDataset2SelectFile.Size = new System.Drawing.Size(21, 21);
            this.btDataset2SelectFile.TabIndex = 11;
            this.btDataset2SelectFile.Visible = false;
            this.btDataset2SelectFile.Click += new System.EventHandler(this.btDataset2SelectFile_Click);
            // 
            // imageListButton
            // 
            this.imageListButton.ImageSize = new System.Drawing.Size(20, 20);
            this.imageListButton.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListButton.ImageStream")));
            this.imageListButton.TransparentColor = System.Drawing.Color.Silver;
            // 
            // btDataset1SelectFile
            // 
            this.btDataset1SelectFile.ImageIndex = 0;
            this.btDataset1SelectFile.ImageList = this.imageListButton;
            this.btDataset1SelectFile.Location = new System.Drawing.Point(472, 38);
            this.btDataset1SelectFile.Name = "btDataset1SelectFile";
            this.btDataset1SelectFile.Size = new System.Drawing.Size(21, 21);
            this.btDataset1SelectFile.TabIndex = 10;
            this.btDataset1SelectFile.Click += new System.EventHandler(this.btDataset1SelectFile_Click);
            // 
            // frameData
            // 
            this.frameData.Controls.Add(this.gridData);
            this.frameData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.frameData.Location = new System.Drawing.Point(0, 88);
            this.frameData.Name = "frameData";
            this.frameData.Size = new System.Drawing.Size(516, 248);
            this.frameData.TabIndex = 9;
            this.frameData.TabStop = false;
            // 
            // gridData
            // 
            this.gridData.AllowEditing = false;
            this.gridData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridData.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.FixedSingle;
            this.gridData.ColumnInfo = "3,0,0,0,0,85,Columns:0{Width:161;Name:\"MENU\";}\t1{Width:161;Name:\"DATASET1\";DataType:Sy" +
                "stem.String;TextAlign:CenterCenter;}\t2{Width:161;Name:\"DATASET2\";DataType:System." +
                "String;TextAlign:CenterCenter;}\t";
            this.gridData.FocusRect = C1.Win.C1FlexGrid.FocusRectEnum.None;
            this.gridData.Location = new System.Drawing.Point(4, 12);
            this.gridData.Name = "gridData";
            this.gridData.Rows.Count = 1;
            this.gridData.Rows.DefaultSize = 17;
            this.gridData.Size = new System.Drawing.Size(508, 232);
            this.gridData.StyleInfo = @"Normal{Font:Microsoft Sans Serif, 8.25pt;}	Alternate{}	Fixed{BackColor:Control;ForeColor:ControlText;Border:Flat,1,ControlDark,Both;}	Highlight{BackColor:Highlight;ForeColor:HighlightText;}	Focus{}	Editor{}	Search{BackColor:Highlight;ForeColor:HighlightText;}	Frozen{BackColor:Beige;}	NewRow{}	EmptyArea{BackColor:AppWorkspace;Border:Flat,1,ControlDarkDark,Both;}	GrandTotal{BackColor:Black;ForeColor:White;}	Subtotal0{BackColor:ControlDarkDark;ForeColor:White;}	Subtotal1{BackColor:ControlDarkDark;ForeColor:White;}	Subtotal2{BackColor:ControlDarkDark;ForeColor:White;}	Subtotal3{BackColor:ControlDarkDark;ForeColor:White;}	Subtotal4{BackColor:ControlDarkDark;ForeColor:White;}	Subtotal5{BackColor:ControlDarkDark;ForeColor:White;}	BOLD{Font:Microsoft Sans Serif, 8.25pt, style=Bold;}" +
                "	";
            this.gridData.TabIndex = 0;
            this.gridData.Tree.Column = 0;
            this.gridData.Tree.Indent = 9;
            this.gridData.Tree.NodeImageCollapsed = ((System.Drawing.Image)(resources.GetObject("gridData.Tree.NodeImageCollapsed")));
            this.gridData.Tree.NodeImageExpanded = ((System.Drawing.Image)(resources.GetObject("gridData.Tree.NodeImageExpanded")));
            this.gridData.Tree.Style = C1.Win.C1FlexGrid.TreeStyleFlags.Lines | C1.Win.C1FlexGrid.TreeStyleFlags.Symbols | C1.Win.C1FlexGrid.TreeStyleFlags.Leaf;
            // 
            // imageListState
            // 
            this.imageListState.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListState.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListState.ImageStream")));
            this.imageListState.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // ctrlCompareManager
            // 
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(510, 310);
            this.Controls.Add(this.frameData);
            this.Controls.Add(this.frameSelection);
            this.Controls.Add(this.frameButtons);
            this.Name = "ctrlCompareManager";
            this.Size = new System.Drawing.Size(516, 380);
            this.frameButtons.ResumeLayout(false);
            this.panelCompare.ResumeLayout(false);
            this.panelOnlineWarning.ResumeLayout(false);
            this.frameSelection.ResumeLayout(false);
            this.panelDataset1.ResumeLayout(false);
            this.panelDataset2.ResumeLayout(false);
            this.frameData.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridData)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region internal methods
        /// <summary>
        /// The id string is remembered, so Dispose can remove the component from the
        /// ComponentManager again.
        /// </summary>
        private void AddObserver(int id, IXPComponent comp)
        {
            // The id is stored as its decimal string. For example, id 42 is registered and later
            // removed under the key "42".
            string key = id.ToString();
            m_SdkIdList.Add(key);
            ComponentManager.AddComponent(key, comp);

        }

        /// <summary>
        /// Applies the mode selected in the combo box. It brings the matching label to the front in
        /// each dataset panel, shows only the file buttons that the mode uses, writes the column
        /// headers, and then re-evaluates the compare button.
        /// </summary>
        private void SetCompareMode()
        {
            // 0L is the value used if GetValue leaves the ref argument unchanged. It converts to
            // enum value 0.
            object value = 0L;
            string s1 = "";
            string s2 = "";

            // Error states from the previous mode are cleared. Only a valid file state survives a
            // mode switch.
            if (m_Dataset.Dataset1FileValidationState != enumLoadFileValidationState.ValidFile)
            {
                m_Dataset.Dataset1FileValidationState = enumLoadFileValidationState.NoFile;
            }

            if (m_Dataset.Dataset2FileValidationState != enumLoadFileValidationState.ValidFile)
            {
                m_Dataset.Dataset2FileValidationState = enumLoadFileValidationState.NoFile;
            }

            cmbCompareMode.GetValue(ref value);
            // The combo value is stored as an object and converted to the enum through an int.
            m_Dataset.CompareMode = (enumCompareMode)Convert.ToInt32(value);
            // Both file buttons are hidden first, and each case below shows only the buttons for
            // the sides that read a file.
            btDataset1SelectFile.Visible = false;
            btDataset2SelectFile.Visible = false;

            switch (m_Dataset.CompareMode)
            {
                // The labels in each dataset panel are stacked at the same position and size, so
                // BringToFront decides which one is visible. A side with a file name shows the
                // file label. Otherwise it shows the red no-file label.
                case enumCompareMode.FileFile:
                    if (m_Dataset.Dataset1FileName != "")
                    {
                        lblDataset1File.BringToFront();
                    }
                    else
                    {
                        lblDataset1NoFile.BringToFront();
                    }
                    btDataset1SelectFile.Visible = true;

                    if (m_Dataset.Dataset2FileName != "")
                    {
                        lblDataset2File.BringToFront();
                    }
                    else
                    {
                        lblDataset2NoFile.BringToFront();
                    }
                    btDataset2SelectFile.Visible = true;
                    // The header joins the dataset label text and the file label text with ": ".
                    // Because the labels are localized, the header follows the current language.
                    s1 = lblDataset1.Text + ": " + lblFile.Text;
                    s2 = lblDataset2.Text + ": " + lblFile.Text;
                    // File/file mode starts with both file states at NoFile, so no error hint is
                    // shown right after switching.
                    m_Dataset.Dataset1FileValidationState = enumLoadFileValidationState.NoFile;
                    m_Dataset.Dataset2FileValidationState = enumLoadFileValidationState.NoFile;
                    break;

                // Dataset 1 comes from the device, so its panel shows the online label and only
                // the second file can be chosen. Only the second file's state is reset.
                case enumCompareMode.OnlineFile:
                    lblDataset1Online.BringToFront();
                    if (m_Dataset.Dataset2FileName != "")
                    {
                        lblDataset2File.BringToFront();
                    }
                    else
                    {
                        lblDataset2NoFile.BringToFront();
                    }
                    btDataset2SelectFile.Visible = true;
                    s1 = lblDataset1Online.Text;
                    s2 = lblDataset2.Text + ": " + lblFile.Text;
                    m_Dataset.Dataset2FileValidationState = enumLoadFileValidationState.NoFile;
                    break;

                // No file is involved, so no file button is shown and neither file state is reset
                // here.
                case enumCompareMode.OfflineOnline:
                    lblDataset1Offline.BringToFront();
                    lblDataset2Online.BringToFront();
                    s1 = lblDataset1Offline.Text;
                    s2 = lblDataset2Online.Text;
                    break;

                // Every mode value other than the three named ones is handled as offline against a
                // file.
                default:
                    lblDataset1Offline.BringToFront();
                    if (m_Dataset.Dataset2FileName != "")
                    {
                        lblDataset2File.BringToFront();
                    }
                    else
                    {
                        lblDataset2NoFile.BringToFront();
                    }
                    btDataset2SelectFile.Visible = true;
                    s1 = lblDataset1Offline.Text;
                    s2 = lblDataset2.Text + ": " + lblFile.Text;
                    m_Dataset.Dataset2FileValidationState = enumLoadFileValidationState.NoFile;
                    break;
            }

            // Header row 0 shows the source of each column for the selected mode.
            gridData[0, CCOL_DATASET1] = s1;
            gridData[0, CCOL_DATASET2] = s2;
            // Button and hints are re-evaluated for the new mode with the state the base class
            // currently reports.
            UpdateCompareButton(base.CurrentConnectionState);
        }

        /// <summary>
        /// Rebuilds the grid tree by starting an asynchronous menu load. The rows themselves are
        /// added later in OnMenuLoaded, which also carries over cached values.
        /// </summary>
        private void FillParameterList()
        {
            if (m_MenuLoader != null)
            {
                // Row 0 is the header and is kept. All tree rows are removed before the new loader
                // fills them again.
                gridData.Rows.RemoveRange(1, gridData.Rows.Count - 1);
                m_MenuLoader.Dispose();
            }

            // The loader works on the ComponentManager and the menu variable named in the
            // configuration.
            m_MenuLoader = new clsMenuLoader(base.ComponentManager,
                                             m_Configuration.ParameterOfflineMenuVariable,
                                             0,
                                             true);

            // The handler is attached before StartLoad, so a completion raised during that call
            // still reaches OnMenuLoaded.
            m_MenuLoader.OnMenuLoaded += new DelegateOnMenuLoaded(OnMenuLoaded);
            // If the load cannot start, the loader is dropped, so m_MenuLoader stays null and
            // OnMenuLoaded never runs.
            if (!m_MenuLoader.StartLoad())
            {
                m_MenuLoader.OnMenuLoaded -= new DelegateOnMenuLoaded(OnMenuLoaded);
                m_MenuLoader.Dispose();
                m_MenuLoader = null;
            }
        }

        private void UpdateCompareButton(enumSDKConnectionState connectstate)
        {
            // The button is enabled only after the menu has loaded and while no compare is
            // running. Each mode then also needs its sources: files that are set, or an online
            // connection.
            bool enable = m_MenuLoaded && !m_CompareActive;
            // m_Connected is recomputed on every call from the argument, so the state passed in is
            // the one that counts. OnConnectionStateChange passes the new state, and the other
            // callers pass CurrentConnectionState.
            m_Connected = (connectstate == enumSDKConnectionState.ONLINE);
            if (enable)
            {
                switch (m_Dataset.CompareMode)
                {
                    case enumCompareMode.FileFile:
                        enable = m_Dataset.Dataset1FileName != "" && m_Dataset.Dataset2FileName != "";
                        break;

                    case enumCompareMode.OnlineFile:
                        enable = m_Connected && m_Dataset.Dataset2FileName != "";
                        break;

                    case enumCompareMode.OfflineOnline:
                        enable = m_Connected;
                        break;

                    default:
    					// The default mode reads dataset 0 from a device reader and needs only the
    					// second file. No connection check is made for it.
    					enable = m_Dataset.Dataset2FileName != "";
	    				break;
                }
            }

            btCompare.Handling = enable ? enumHandling.Enabled : enumHandling.Disabled;

			// Only one hint is shown at a time. In file/file mode, an error in the first file
			// takes priority over the second, and in online/file mode, a file error takes priority
			// over the offline warning.
			if (m_MenuLoaded)
			{
                panelOnlineWarning.Visible = false;
                lblFileState.Visible = false;
				switch (m_Dataset.CompareMode)
				{
					case enumCompareMode.FileFile:
						if (m_Dataset.Dataset1FileValidationState != enumLoadFileValidationState.NoFile &&
							m_Dataset.Dataset1FileValidationState != enumLoadFileValidationState.ValidFile)
						{							
							lblFileState.SetValue((int)m_Dataset.Dataset1FileValidationState);
                            lblFileState.Visible = true;
						}
						else if (m_Dataset.Dataset2FileValidationState != enumLoadFileValidationState.NoFile &&
							m_Dataset.Dataset2FileValidationState != enumLoadFileValidationState.ValidFile)
						{							
							lblFileState.SetValue((int)m_Dataset.Dataset2FileValidationState);
                            lblFileState.Visible = true;
						}
						break;
					case enumCompareMode.OnlineFile:
						if (m_Dataset.Dataset2FileValidationState != enumLoadFileValidationState.NoFile &&
							m_Dataset.Dataset2FileValidationState != enumLoadFileValidationState.ValidFile)
						{							
							lblFileState.SetValue((int)m_Dataset.Dataset2FileValidationState);
                            lblFileState.Visible = true;
						}
                        else if (!m_Connected)
                        {
                            panelOnlineWarning.Visible = true;
                        }                        
						break;
					case enumCompareMode.OfflineOnline:
                        // OfflineOnline has no file, so the only possible hint is the offline
                        // warning, shown while not connected.
                        panelOnlineWarning.Visible = !m_Connected;
						break;
					default:
						// The default mode shows only a second-file error, and never the offline
						// warning, even when not connected.
						if (m_Dataset.Dataset2FileValidationState != enumLoadFileValidationState.NoFile &&
							m_Dataset.Dataset2FileValidationState != enumLoadFileValidationState.ValidFile)
						{							
							lblFileState.SetValue((int)m_Dataset.Dataset2FileValidationState);
                            lblFileState.Visible = true;
						}
						break;
				}
			}
        }

        /// <summary>
        /// Sets the label to the file name without its path, shortened from the middle until the
        /// name fits the label width minus 8 pixels or only 8 characters remain. The full path goes
        /// to the tooltip.
        /// </summary>
        private void UpdateFilenane(Label label, string filename)
        {
            string text = "";
            string name = "";

			// The tooltip keeps the full path, because the label may show only a shortened file
			// name.
			toolTip.SetToolTip(label, filename);

            // Originaldateiname avon ohne Path
            name = Path.GetFileName(filename);
            text = name;

            // Dateiname auf Labelbreite kürzen
            if (text.Length > 8)
            {
                Graphics gr;
                SizeF size;

                // The width is measured with a Graphics from this control and with the control's
                // Font, not the label's. The Graphics is disposed after the loop.
                gr = CreateGraphics();

                // dateiname ist zu lang
                while (text.Length > 8)
                {
                    // Akutelle Größe ermitteln
                    if (text.Length == name.Length)
                    {
                        // The ellipsis only counts toward the width once a part of the name has
                        // been removed.
                        size = gr.MeasureString(text, Font);
                    }
                    else
                    {
                        size = gr.MeasureString(text + "...", Font);
                    }

                    // The 8 pixels leave a margin inside the label border.
                    if (size.Width <= (float)label.Width - 8)
                    {
                        // The length check is true only after at least one cut, so a name that
                        // fits unchanged is shown as is. For example, cut text "abcdefghij" of
                        // length 10 becomes "abcde ... fghij".
                        if (text.Length > 8 && text.Length < name.Length)
                        {
                            // The removed middle is marked by inserting " ... " where the cut was
                            // made.
                            text = text.Substring(0, text.Length / 2) + " ... " + text.Substring(text.Length / 2);
                        }

                        break;
                    }
                    // This cuts three characters from the middle on each round. For example, a
                    // name of length 20 keeps characters 0 to 8 and 12 onward, giving length 17.
                    // The loop stops at 8 characters even if the name still does not fit.
                    text = text.Substring(0, text.Length / 2 - 1) + text.Substring(text.Length / 2 + 2);
                }

                gr.Dispose();
                gr = null;
            }
            // An empty filename gives an empty label text and an empty tooltip, because
            // Path.GetFileName returns "" for "".
            label.Text = text;
        }

        /// <summary>
        /// Mode 0 or 1 writes that dataset's column, mode 2 rewrites the second column after
        /// conversion, and mode 3 refreshes both columns from the cache. Afterwards the fill bits
        /// decide whether the unequal marking runs. When it finishes, the controls locked for the
        /// run are enabled again.
        /// </summary>
        private void FillTable(int comparemode)
        {
            int itemstate = CSTATE_EQUAL;           // Flag, on model changed
            int parentstate = CSTATE_EQUAL;     // Parentflag , on Modelchanged
            int parentlevel = 0;            // used for hierachical status display
            int currenttreelevel = 0;
            int dataset = 0;
            bool fillgrid = false;
            string column = "";
            clsVariableItemArray array = m_Dataset.VariableItemArray;
            clsVariableItem item = null;
            Row r;

            // Mode 3 only refreshes both value columns from cached items after the menu was
            // reloaded. It sets no fill-state bit, so it triggers marking only if the state
            // already reached 3 or 7.
            if (comparemode == 3)
            {
                // Schneller Update der Variablenwerte aus dem Cache. Nur Zuweisung der Variablenwerte
                gridData.SuspendLayout();
                for (int i = 0; i < array.Count; i++)
                {
                    item = array[i];
                    if (item.MenuItemType == enumMenuItemType.Variable)
                    {
                        // Row 0 of the grid is the fixed header, so item i of the array is shown
                        // in grid row i + 1. The array and the grid rows must stay in the same
                        // order.
                        r = gridData.Rows[i + 1];
                        r[CCOL_DATASET1] = item.DisplayValue(0);
                        r[CCOL_DATASET2] = item.DisplayValue(1);
                    }
                }
                gridData.ResumeLayout();
            }
            else
            {
                // Every mode other than 0 and 3 writes the second column from dataset 1. Mode 2
                // therefore rewrites that column once the unit conversion has finished.
                if (comparemode == 0)
                {
                    column = CCOL_DATASET1;
                    dataset = 0;
                }
                else
                {
                    column = CCOL_DATASET2;
                    dataset = 1;
                }

                // Tabelle füllen
                gridData.SuspendLayout();
                for (int i = 0; i < array.Count; i++)
                {
                    item = array[i];
                    if (item.MenuItemType == enumMenuItemType.Variable)
                    {
                        // Menu rows are skipped, so only variable rows get value cells.
                        r = gridData.Rows[i + 1];

                        r[column] = item.DisplayValue(dataset);
                    }
                }
                gridData.ResumeLayout();
            }

            // Check if table is filled
            switch (comparemode)
            {
                // Modes 0, 1 and 2 each set their own bit. Repeated calls with the same mode leave
                // the state unchanged, so a dataset read twice does not count as the other side.
                case 0:
                    m_TableFillState |= 1;
                    break;
                // In OnlineFile mode, for example, FillVariableList(1) runs first and sets bit 2,
                // giving state 2, so no marking runs yet. When the device reader finishes,
                // FillTable(0) adds bit 1, and the state becomes 3.
                case 1:
                    m_TableFillState |= 2;
                    break;
                case 2:
                    m_TableFillState |= 4;
                    break;
            }

            // Vergleich durchführen
            fillgrid = false;
            // Bit 1 (value 1) and bit 2 (value 2) are set when dataset 0 and dataset 1 are filled,
            // so 3 means both sides have values and the comparison can run. Unit conversion, if
            // configured, is started here, and the marking waits for OnConversionDone to call
            // FillTable(2), which raises the state to 7.
            if (m_TableFillState == 3)
            {
                // check if unit converison is necessary
                if (m_Configuration.ParameterUnitEnumVariable == "" ||
                    m_Configuration.ParameterUnitVariable == "")
                {
                    // Without both unit variables configured, no conversion runs and the marking
                    // starts at once with state 3.
                    fillgrid = true;
                }
                else
                {
                    clsUnitConverter converter;
                    // The converter gets this control and the shared item array. OnConversionDone
                    // runs when it finishes and calls FillTable(2).
                    converter = new clsUnitConverter(this,
                                                     m_Configuration.ParameterUnitEnumVariable,
                                                     m_Configuration.ParameterUnitVariable,
                                                     array);
                    converter.OnConversionDone += new DelegateOnConversionDone(OnConversionDone);
                    // If the conversion cannot start, the handler is detached and marking runs
                    // now, while the state stays at 3.
                    if (!converter.StartConversion())
                    {
                        fillgrid = true;
                        converter.OnConversionDone -= new DelegateOnConversionDone(OnConversionDone);
                    }
                }
            }
            else if (m_TableFillState == 7)
            {
                // State 7 is reached when FillTable(2) adds bit 4 to state 3, which happens
                // through OnConversionDone.
                fillgrid = true;
            }

            // Grid Füllen
            if (fillgrid == true)
            {
                gridData.SuspendLayout();
                // Zurücksetzen aller ImageSymbole
                for (int i = array.Count - 1; i >= 0; i--)
                {
                    item = array[i];

                    if (comparemode != 3)
                    {
                        // Each of the two marking passes adds 10 percent in total, split across
                        // all items. For example, with 200 items each step adds 0.05. Together
                        // with the 40 percent per dataset from FillVariableList, a full file/file
                        // compare reaches 100.
                        OnProgressIncrement(this, (10.0f / (float)array.Count));
                    }

                    if (item.MenuItemType != enumMenuItemType.Variable)
                    {
                        // Menu rows start with the equal symbol. The second pass overwrites only
                        // those that have an unequal descendant, and it sets the symbol of every
                        // variable row.
                        gridData.SetCellImage(i + 1, gridData.Cols[CCOL_MENU].Index, imageListState.Images[CSTATE_EQUAL]);
                    }
                }

                // Anzeigen falls Unterschiede vorhanden sind
                currenttreelevel = -1;
                // The walk runs bottom-up, so the variables of a menu are seen before the menu row
                // itself. parentstate collects whether all variables just below the next
                // menu row are equal (1) or any differs (0).
                for (int i = array.Count - 1; i >= 0; i--)
                {
                    if (comparemode != 3)
                    {
                        OnProgressIncrement(this, (10.0f / (float)array.Count));
                    }

                    item = array[i];
                    if (item.MenuItemType == enumMenuItemType.Variable)
                    {
                        // A change of tree level starts a new group of siblings, so the collected
                        // result is reset to equal.
                        if (currenttreelevel != item.TreeLevel)
                        {
                            parentstate = CSTATE_EQUAL;
                            currenttreelevel = item.TreeLevel;
                        }

                        if (item.EqualDatasets())
                        {
                            itemstate = CSTATE_EQUAL;
                        }
                        else
                        {
                            itemstate = CSTATE_UNEQUAL;
                        }

                        // Once a variable in the group differs, the value stays 0. Later equal
                        // variables of the same group cannot reset it to 1.
                        if (parentstate == CSTATE_EQUAL)
                        {
                            parentstate = itemstate;
                        }

                        // The state value also indexes imageListState: 1 is the equal symbol and 0
                        // is the unequal symbol.
                        gridData.SetCellImage(i + 1, gridData.Cols[CCOL_MENU].Index, imageListState.Images[itemstate]);
                    }
                    else
                    {
                        // The menu row gets the unequal symbol, and so does each earlier row whose
                        // node level is lower than the last one found. This walks up the chain of
                        // ancestors without marking siblings.
                        if (parentstate == CSTATE_UNEQUAL)
                        {
                            // absolutes level
                            parentlevel = gridData.Rows[i + 1].Node.Level;

                            gridData.SetCellImage(i + 1, gridData.Cols[CCOL_MENU].Index, imageListState.Images[parentstate]);
                            // look for parents level

                            for (int j = i - 1; j >= 0; j--)
                            {
                                if (gridData.Rows[j + 1].Node.Level < parentlevel)
                                {
                                    gridData.SetCellImage(j + 1, gridData.Cols[CCOL_MENU].Index, imageListState.Images[parentstate]);
                                    parentlevel = gridData.Rows[j + 1].Node.Level;
                                }
                            }
                        }
                        // After a menu row the collection starts over, so the next group above is
                        // judged on its own variables.
                        parentstate = CSTATE_EQUAL;
                        currenttreelevel = item.TreeLevel;
                    }
                }
                gridData.ResumeLayout();

                // Marking finished, so the controls that btCompare_Click disabled for the run are
                // enabled again.
                gridData.Enabled = true;
                cmbCompareMode.Handling = enumHandling.Enabled;
                panelCompare.Visible = false;
                btCompare.Handling = enumHandling.Enabled;

                btDataset1SelectFile.Enabled = true;
                btDataset2SelectFile.Enabled = true;
                // Clearing the flag lets later UpdateCompareButton calls enable the button again
                // when the mode's sources are present.
                m_CompareActive = false;

                // The repaint runs OnPaint, which refreshes the frames, labels and grid.
                Invalidate();
            }
        }

        /// <summary>
        /// Clears both value columns and every symbol below the header, and resets the fill state.
        /// When the state is already 0, the grid is left as it is.
        /// </summary>
        private void ResetTable()
        {
            if (m_TableFillState != 0)
            {
                m_TableFillState = 0;
                gridData.SuspendLayout();
                {                                                                
                    Row r;
                    for (int i = 1; i < gridData.Rows.Count; i++)
                    {
                        r = gridData.Rows[i];
                        r[CCOL_DATASET1] = "";
                        r[CCOL_DATASET2] = "";

                        gridData.SetCellImage(i, gridData.Cols[CCOL_MENU].Index, null);
                    }
                }
                gridData.ResumeLayout();
                gridData.Refresh();
            }
        }

        private void FillVariableList(int comparedataset, clsDataReader reader)
        {
            // The values are written into the item array of the current menu loader, and this
            // array also becomes the dataset's array. Calling this before the menu has loaded
            // would fail on a null m_MenuLoader.
            clsVariableItemArray arr = m_MenuLoader.ItemArray;
            clsVariableItem item = null;
            clsXmlParameterValue xmlparam = null;

            m_Dataset.VariableItemArray = arr;

            for (int i = 0; i < arr.Count; i++)
            {
                // Reading one dataset counts as 40 percent of the progress, split over all items.
                OnProgressIncrement(this, 40.0f / arr.Count);

                item = arr[i];
                if (item.MenuItemType == enumMenuItemType.Variable)
                {
                    // Each variable is looked up in the file by its item id.
                    xmlparam = reader.GetParameter(item.Id);
                    if (xmlparam != null)
                    {
                        item.SetValue(comparedataset, xmlparam.Value, xmlparam.Unit);
                    }
                    else
                    {
                        // A variable missing from the file gets a null value and an empty unit, so
                        // it is compared as absent rather than keeping an older value.
                        item.SetValue(comparedataset, null, "");
                    }
                }
            }

            // The dataset index is passed as the FillTable mode, so it writes that column and sets
            // bit 1 or 2.
            FillTable(comparedataset);
        }
        #endregion

        #region overridables
        protected override void OnInitialized()
        {
            // Created from the SDK data path. It supplies every variable name used by the
            // observers below and by the menu loader.
            m_Configuration = new clsConfiguration(SDKDDInformation.DataPath);
            // The observers are registered before base.OnInitialized runs. m_Initialized is set
            // only afterwards, so combo changes made during setup do not call SetCompareMode.
            base.SetWriteMenu("");
            // Each observer gets a fresh id. That id is both its ComponentManager key and the id
            // returned in callbacks to DoOnUpdate.
            m_SDKVariableIdTag = SDKComponentObserverDesc.GetNextId();
            AddObserver(m_SDKVariableIdTag, new CWSingleObserver(enumSDKAccessType.SA_WRITE,
                                                                m_Configuration.TagVariable,
                                                                m_ObserverCallbackHelper,
                                                                m_SDKVariableIdTag,
                                                                enumSDKStdAttributeObserver.soValue));

            m_SDKVariableIdDeviceRevision = SDKComponentObserverDesc.GetNextId();
            AddObserver(m_SDKVariableIdDeviceRevision, new CWSingleObserver(enumSDKAccessType.SA_WRITE,
                                                                m_Configuration.DeviceRevisionVariable,
                                                                m_ObserverCallbackHelper,
                                                                m_SDKVariableIdDeviceRevision,
                                                                enumSDKStdAttributeObserver.soValue));

            m_SDKVariableIdDeviceRevisionCompatible = SDKComponentObserverDesc.GetNextId();
            AddObserver(m_SDKVariableIdDeviceRevisionCompatible, new CWSingleObserver(enumSDKAccessType.SA_WRITE,
                                                                m_Configuration.DeviceRevisionCompatibleVariable,
                                                                m_ObserverCallbackHelper,
                                                                m_SDKVariableIdDeviceRevisionCompatible,
                                                                enumSDKStdAttributeObserver.soValue));

            // The device information is handed to the dataset before any file can be selected.
            m_Dataset.SetDeviceInfo(base.SDKDDInformation);

            base.OnInitialized ();
            m_Initialized = true;
            // The initial connection flag. UpdateCompareButton recomputes it on each later call.
            m_Connected = (base.CurrentConnectionState == enumSDKConnectionState.ONLINE);
            // Setting the combo value after m_Initialized is true fires SelectedIndexChanged,
            // which applies the stored compare mode.
            cmbCompareMode.SetValue(m_Dataset.CompareMode);

            // The menu load starts last. Until OnMenuLoaded sets m_MenuLoaded, the compare button
            // stays disabled.
            FillParameterList();
        }

        protected override void OnUserLevel(CWBaseSDKControl.enUserLevel value)
        {
            base.OnUserLevel (value);

            // The user level is passed on to the dataset after the base class has handled it.
            m_Dataset.SetUserLevel(value);
        }

        /// <summary>
        /// Each repaint also forces an immediate redraw of the frames, the dataset labels, the
        /// compare panel and the grid.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint (e);
            frameButtons.Refresh();
            frameData.Refresh();
            frameSelection.Refresh();

            lblDataset1File.Refresh();
            lblDataset1Offline.Refresh();
            lblDataset1Online.Refresh();

            lblDataset2File.Refresh();
            lblDataset2Offline.Refresh();
            lblDataset2Online.Refresh();

            panelCompare.Refresh();
            gridData.Refresh();
        }

        protected override void OnLangIDChange(string strNewLangId)
        {
            base.OnLangIDChange (strNewLangId);

            if (m_Dataset != null)
            {
                m_Dataset.SetCurrentLanguageId(strNewLangId);

                // The menu is reloaded for the new language, and the cached values are carried
                // over in OnMenuLoaded.
                FillParameterList();
                // SetCompareMode rebuilds the column headers from the label texts, which now
                // belong to the new language.
                SetCompareMode();
            }
		}

        protected override void OnConnectionStateChange(enumSDKConnectionState newstate)
        {
            base.OnConnectionStateChange(newstate);

            // The compare button and the hints follow every connection change, including changes
            // to ONLINE.
            UpdateCompareButton(newstate);

			// Losing the connection aborts any running device reader.
			if (newstate == enumSDKConnectionState.DISCONNECTED ||
				newstate == enumSDKConnectionState.OFFLINE)
			{
                if (m_Reader1 != null)
                {
                    m_Reader1.Abort();
                }

                if (m_Reader2 != null)
                {
                    m_Reader2.Abort();
                }
			}
        }

        #endregion

		#region Helper methods

		/// <summary>
		/// Gets the SDK manager interface.
		/// </summary>
		public ISDKManager SDKManager
		{
			// Passes base.SDKManager through as a public property. WriteValue resolves its object
			// ids through it.
			get{return base.SDKManager;}
		}

		/// <summary>
		/// Declared with new, so it hides the base WriteValue. A call through a base-class
		/// reference reaches the base version, not this one.
		/// </summary>
		new public bool WriteValue(enumSDKAccessType enAccessType,
			string strMenu,string strVariable,object oValue,ISDKAsyncStatus status)
		{

			bool bResult = false;

			try{
				// Both object ids must resolve and SDKProcessing must exist. Otherwise nothing is
				// written, and the result is false.
				ISDKDDObjectID objMenu = null;
				objMenu = this.SDKManager.GetObjectID(enAccessType, strMenu);
				ISDKDDObjectID objVariable = this.SDKManager.GetObjectID(enAccessType, strVariable);

				if ( objMenu != null &&
					objVariable != null &&
					this.SDKProcessing != null)
				{
					// The value is written through the full menu sequence: start, enter, execute,
					// exit object, exit menu.
					this.SDKProcessing.StartMenu(objMenu, null);
					this.SDKProcessing.EnterMenuObject(objMenu, objVariable, null);
					this.SDKProcessing.ExecuteMenuObject(objMenu,objVariable, oValue, status);
					this.SDKProcessing.ExitMenuObject(objMenu, objVariable, null);
					this.SDKProcessing.ExitMenu(objMenu, null);

					bResult = true;
				}
			}
			catch(Exception ex){
				// Any exception from the lookups or the menu sequence is logged, and the method
				// returns false, even if some steps had already run.
				CWLog.Log(string.Format("exception: {0}", ex.ToString()));
			}

			return bResult;
		}

		#endregion

		#region private methods
		/// <summary>
		/// Runs on the UI thread. Both revision values pass through Convert.ToInt32, so a value
		/// that cannot convert throws here.
		/// </summary>
		private void DoOnUpdate(int iVariable,
							enumSDKStdAttributeObserver enObserver,
							object newValue)
		{
			if(m_Dataset != null)
			{    
                if (iVariable == m_SDKVariableIdTag)    
                {
                    // Only the three registered observer ids are handled, and all other ids are
                    // ignored.
                    m_Dataset.SetDeviceTag(newValue.ToString());
                }
                else if (iVariable == m_SDKVariableIdDeviceRevision)    
                {
                    m_Dataset.SetDeviceRevision(Convert.ToInt32(newValue));
                }
                else if (iVariable == m_SDKVariableIdDeviceRevisionCompatible)    
                {
                    m_Dataset.SetDeviceRevisionCompatible(Convert.ToInt32(newValue));
                }
			}
		}


		private void OnObserverUpdate(int iVariable,
							enumSDKStdAttributeObserver enObserver,
							object newValue)
		{
			// Observer callbacks can come from another thread. They are passed to the UI thread
			// with BeginInvoke, and ignored once the control is disposed.
			if (!IsDisposed)
			{
				if (InvokeRequired)
				{
					DoOnUpdateDelegate del = new DoOnUpdateDelegate(DoOnUpdate);
					// BeginInvoke queues the call without waiting, so the observer's thread is not
					// blocked by UI work.
					this.BeginInvoke(del, new object[] { iVariable, enObserver, newValue });
				}
				else
				{
					DoOnUpdate(iVariable, enObserver, newValue);
				}
			}
		}

        #endregion
        #region event handler

        /// <summary>
        /// Changes made before OnInitialized finishes are ignored. After that, a new mode also
        /// clears the table, because values from the previous sources no longer match the columns.
        /// </summary>
        private void cmbCompareMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!m_Initialized)
                return;

            SetCompareMode();
            ResetTable();
        }

        /// <summary>
        /// m_Reader1 and m_Reader2 hold only the readers that OnConnectionStateChange may abort.
        /// The progress count starts again at zero.
        /// </summary>
        private void btCompare_Click(object sender, EventArgs e)
        {
            clsReaderBase reader = null;
            m_Reader1 = null;
            m_Reader2 = null;
            m_Progress = 0.0F;

            // Showing 0% at once replaces the percentage of the previous run.
            OnProgressIncrement(this, 0.0F);

            // The table is cleared first, so fill-state bits from a previous run cannot mix with
            // this one.
            ResetTable();
            // Everything that could change the sources is locked until FillTable finishes the
            // marking.
            gridData.Enabled = false;
            cmbCompareMode.Handling = enumHandling.Disabled;
            btCompare.Handling = enumHandling.Disabled;
            btDataset1SelectFile.Enabled = false;
            btDataset2SelectFile.Enabled = false;
            m_CompareActive = true;
            panelCompare.Visible = true;
            panelCompare.Refresh();

            switch (m_Dataset.CompareMode)
            {
                case enumCompareMode.FileFile:
                    // In file/file mode both datasets are read synchronously from the already
                    // loaded files. The second call sets state 3 and starts the comparison.
                    FillVariableList(0, m_ReaderDataset1);
                    FillVariableList(1, m_ReaderDataset2);
                    break;
                case enumCompareMode.OnlineFile:
                    // The online side is read with SA_READ access. The offline side uses SA_WRITE
                    // access.
                    reader = new clsSDKValueReader(m_Dataset, m_Configuration, 0, base.ComponentManager, enumSDKAccessType.SA_READ);
                    reader.OnDataReaderFinished += new DelegateOnDataReaderFinished(OnDataReaderFinished);
                    reader.OnProgressIncrement += new DelegateOnProgressIncrement(OnProgressIncrement);
                    // Only this reader is kept in a field, so a connection loss aborts it.
                    m_Reader1 = reader;
                    reader.Start();
                    // The file side is filled synchronously while the device reader runs. The
                    // comparison starts on whichever side finishes last.
                    FillVariableList(1, m_ReaderDataset2);
                    break;
                case enumCompareMode.OfflineOnline:
                    // This SA_WRITE reader for dataset 0 is not stored in a field, so
                    // OnConnectionStateChange cannot abort it. Only the SA_READ reader below is
                    // kept.
                    reader = new clsSDKValueReader(m_Dataset, m_Configuration, 0, base.ComponentManager, enumSDKAccessType.SA_WRITE);
                    reader.OnDataReaderFinished += new DelegateOnDataReaderFinished(OnDataReaderFinished);
                    reader.OnProgressIncrement += new DelegateOnProgressIncrement(OnProgressIncrement);
                    reader.Start();

                    reader = new clsSDKValueReader(m_Dataset, m_Configuration, 1, base.ComponentManager, enumSDKAccessType.SA_READ); ;
                    reader.OnDataReaderFinished += new DelegateOnDataReaderFinished(OnDataReaderFinished);
                    reader.OnProgressIncrement += new DelegateOnProgressIncrement(OnProgressIncrement);
                    m_Reader2 = reader;
                    reader.Start();
                    break;
                default:
                    // Dataset 0 comes from an SA_WRITE device reader and dataset 1 from the second
                    // file, which is filled synchronously while the reader runs.
                    reader = new clsSDKValueReader(m_Dataset, m_Configuration, 0, base.ComponentManager, enumSDKAccessType.SA_WRITE);
                    reader.OnDataReaderFinished += new DelegateOnDataReaderFinished(OnDataReaderFinished);
                    reader.OnProgressIncrement += new DelegateOnProgressIncrement(OnProgressIncrement);
                    reader.Start();
                    FillVariableList(1, m_ReaderDataset2);
					break;
            }
        }

        private void btDataset1SelectFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();

            // Dateien sind nicht mehr gültig
            m_Dataset.Dataset1FileValidationState = enumLoadFileValidationState.NoFile;
            m_Dataset.Dataset2FileValidationState = enumLoadFileValidationState.NoFile;

            // Only .deh files are offered. The filter text comes from the localized lblFileFilter
            // label.
            dialog.Filter = lblFileFilter.Text + "(*.deh)|*.deh";
            dialog.DefaultExt = "deh";
            dialog.InitialDirectory = m_Dataset.DefaultPath;
            dialog.RestoreDirectory = true;
            // Cancelling the dialog leaves the file name, the reader and the table unchanged, but
            // both states have already been reset above.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string filename = dialog.FileName;

                if (filename != "")
                {
                    bool rc = true;
                    // The old reader is released before the new file is opened, so a rejected file
                    // leaves this side with no reader at all.
                    if (m_ReaderDataset1 != null)
                    {
                        m_ReaderDataset1.Dispose();
                        m_ReaderDataset1 = null;
                    }
                    m_ReaderDataset1 = new clsDataReader(filename);
                    // Each check runs only if the previous one passed. If the load fails, no state
                    // is set, so the state stays NoFile.
                    if (!m_ReaderDataset1.LoadFile())
                    {
                        rc = false;
                    }
                    if (rc)
                    {
                        if (!m_ReaderDataset1.CheckFileHash())
                        {
							m_Dataset.Dataset1FileValidationState = enumLoadFileValidationState.InvalidFileHashcode;
                            rc = false;
                        }
                    }
                    if (rc)
                    {
                        if (!m_ReaderDataset1.InterpretXml())
                        {
                            m_Dataset.Dataset1FileValidationState = enumLoadFileValidationState.InvalidFileXml;
                            rc = false;
                        }
                    }
                    if (rc)
                    {
                        if (!m_ReaderDataset1.LoadVariableList())
                        {
                            m_Dataset.Dataset1FileValidationState = enumLoadFileValidationState.InvalidFileXml;
                            rc = false;
                        }
                    }
                    if (rc)
                    {
                        // check for incompatible menu
                        if (m_Dataset.DeviceManufacturerId != m_ReaderDataset1.DeviceValue.ManufacturerId ||
                            m_Dataset.DeviceId != m_ReaderDataset1.DeviceValue.DeviceId ||
                            m_ReaderDataset1.DeviceValue.DeviceRevision < m_Dataset.DeviceRevisionCompatible ||
                            m_ReaderDataset1.DeviceValue.DeviceRevision > m_Dataset.DeviceRevision)
                        {
							m_Dataset.Dataset1FileValidationState = enumLoadFileValidationState.InvalidFileIncompatible;
                            rc = false;
                        }
                    }
                    if (rc)
                    {
						m_Dataset.Dataset1FileValidationState = enumLoadFileValidationState.ValidFile;
                    }
                    else
                    {
                        // A file that fails any check is released, and its name is cleared, so the
                        // compare button stays disabled for that side.
                        m_ReaderDataset1.Dispose();
                        m_ReaderDataset1 = null;
                        filename = "";
                    }
                }
                // The name is stored even when empty, which keeps the compare button disabled in
                // every mode that needs this file.
                m_Dataset.Dataset1FileName = filename;
                UpdateFilenane(lblDataset1File, m_Dataset.Dataset1FileName);
                if (filename != "")
                {
                    lblDataset1File.BringToFront();
                }
                else
                {
                    lblDataset1NoFile.BringToFront();
                }
                // The button and the hint follow the new file state, and the table is cleared
                // because one side has changed.
                UpdateCompareButton(base.CurrentConnectionState);
                ResetTable();
            }
            Invalidate();
        }

        private void btDataset2SelectFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();

            // Unlike selecting the first file, only states that are not valid are reset here, so a
            // valid first file keeps its state.
            if (m_Dataset.Dataset1FileValidationState != enumLoadFileValidationState.ValidFile)
            {
                m_Dataset.Dataset1FileValidationState = enumLoadFileValidationState.NoFile;
            }

            if (m_Dataset.Dataset2FileValidationState != enumLoadFileValidationState.ValidFile)
            {
                m_Dataset.Dataset2FileValidationState = enumLoadFileValidationState.NoFile;
            }

            dialog.Filter = lblFileFilter.Text + "(*.deh)|*.deh";
            dialog.DefaultExt = "deh";
            dialog.InitialDirectory = m_Dataset.DefaultPath;
            dialog.RestoreDirectory = true;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string filename = dialog.FileName;

                if (filename != "")
                {
                    bool rc = true;
                    if (m_ReaderDataset2 != null)
                    {
                        m_ReaderDataset2.Dispose();
                        m_ReaderDataset2 = null;
                    }
                    // The same chain of checks as for the first file runs here, and each step runs
                    // only if the previous one passed.
                    m_ReaderDataset2 = new clsDataReader(filename);
                    if (!m_ReaderDataset2.LoadFile())
                    {
                        rc = false;
                    }

                    if (rc)
                    {
                        if (!m_ReaderDataset2.CheckFileHash())
                        {
							m_Dataset.Dataset2FileValidationState = enumLoadFileValidationState.InvalidFileHashcode;
                            rc = false;
                        }
                    }

                    if (rc)
                    {
                        if (!m_ReaderDataset2.InterpretXml())
                        {
                            m_Dataset.Dataset2FileValidationState = enumLoadFileValidationState.InvalidFileXml;
                            rc = false;
                        }
                    }

                    if (rc)
                    {
                        if (!m_ReaderDataset2.LoadVariableList())
                        {
							m_Dataset.Dataset2FileValidationState = enumLoadFileValidationState.InvalidFileXml;
                            rc = false;
                        }
                    }

                    if (rc)
                    {
                        // check for incompatible menu
                        if (m_Dataset.DeviceManufacturerId != m_ReaderDataset2.DeviceValue.ManufacturerId ||
                            m_Dataset.DeviceId != m_ReaderDataset2.DeviceValue.DeviceId ||
                            m_ReaderDataset2.DeviceValue.DeviceRevision < m_Dataset.DeviceRevisionCompatible ||
                            m_ReaderDataset2.DeviceValue.DeviceRevision > m_Dataset.DeviceRevision)
                        {
							m_Dataset.Dataset2FileValidationState = enumLoadFileValidationState.InvalidFileIncompatible;
                            rc = false;
                        }
                    }

                    if (rc)
                    {
						m_Dataset.Dataset2FileValidationState = enumLoadFileValidationState.ValidFile;
                    }
                    else
                    {
                        // A rejected second file is released, and its name is cleared.
                        m_ReaderDataset2.Dispose();
                        m_ReaderDataset2 = null;
                        filename = "";
                    }
                }
                // As for the first file, an empty name here disables the compare button for modes
                // that read the second file.
                m_Dataset.Dataset2FileName = filename;
                UpdateFilenane(lblDataset2File, m_Dataset.Dataset2FileName);
                if (filename != "")
                {
                    lblDataset2File.BringToFront();
                }
                else
                {
                    lblDataset2NoFile.BringToFront();
                }
                UpdateCompareButton(base.CurrentConnectionState);
                ResetTable();
            }
            Invalidate();
        }

        private void OnMenuLoaded(object source, bool successflag)
        {
            // The new array replaces the old one. The old array is kept only to carry cached
            // values over to the rebuilt list.
            clsVariableItemArray newarr = m_MenuLoader.ItemArray;
            clsVariableItem item = null;
            clsVariableItem old = null;
            Row r;

            // Füge Itemarray mit Itemarray des vorhanden Vergleichs zusammen.
            clsVariableItemArray oldarr = m_Dataset.VariableItemArray;
            m_Dataset.VariableItemArray = newarr;

            // Neuen MenuLoader freilassen
            m_MenuLoader.OnMenuLoaded -= new DelegateOnMenuLoaded(OnMenuLoaded);

            // Itemlist in Gridtabelle anzzeigen
            gridData.SuspendLayout();
            // FillParameterList removed all rows below the header, so each appended row is row i +
            // 1 for item i. FillTable relies on that.
            for (int i = 0; i < newarr.Count; i++)
            {
                item = newarr[i];

                // Versuche Itemwerte von Altem Itemarray zu extrahieren falls die
                // Parameterlist schon einmal abgearbeitet wurde
                if (oldarr != null)
                {
                    // Values are copied by position. This assumes the reloaded menu, for example
                    // in another language, has the same items in the same order as before.
                    old = oldarr[i];
                    // Both sides' values and units are copied, so a language reload keeps the
                    // results of a finished compare.
                    item.SetValue(0, old.Value(0), old.Unit(0));
                    item.SetValue(1, old.Value(1), old.Unit(1));
                }

                // Baum aufbauen
                r = gridData.Rows.Add();
                // Every row is a tree node whose level comes from TreeLevel. This builds the
                // outline that the marking pass in FillTable walks.
                r.IsNode = true;
                r.Node.Level = item.TreeLevel;
                r.Node.Expanded = false;

                // Variablen- und Menüname anzeigen
                r[CCOL_MENU] = item.Caption;

                if (item.MenuItemType == enumMenuItemType.Menu)
                {
                    // Menu rows use the BOLD style defined in the designer's StyleInfo string.
                    r.Style = gridData.Styles["BOLD"];
                }
            }

            // Row 1 is the first tree row. Collapsing from row 2 onward leaves only the top node
            // open.
            for (int i = 2; i < gridData.Rows.Count; i++)
            {
                gridData.Rows[i].Node.Expanded = false;
            }
            gridData.ResumeLayout();

            // The compare button depends on this flag, so it is set before UpdateCompareButton
            // re-evaluates the enabled state.
            m_MenuLoaded = true;
            UpdateCompareButton(base.CurrentConnectionState);

            // Falls gecached Werte vorhanden sind, die Tabelle füllen
            if (oldarr != null)
            {
                // The cached values are written back to both columns, and the fill bits are left
                // unchanged.
                FillTable(3);
            }

            Invalidate();
        }

        private void OnDataReaderFinished(object source, bool successflag)
        {
            // The source is always a reader, because this handler is attached only to
            // clsSDKValueReader instances in btCompare_Click.
            clsReaderBase reader = (clsReaderBase)source;

            // Only readers stored in m_Reader1 or m_Reader2 are cleared here. The finished reader
            // is found through the source argument either way.
            if (source == m_Reader1)
            {
                m_Reader1 = null;
            }
            else if (source == m_Reader2)
            {
                m_Reader2 = null;
            }

            reader.OnDataReaderFinished -= new DelegateOnDataReaderFinished(OnDataReaderFinished);
            // CompareDataSet is the dataset index the reader filled (0 or 1), which FillTable uses
            // as its mode.
            FillTable(reader.CompareDataSet);
        }

        private void OnProgressIncrement(object source, float increment)
        {
            // Increments from device readers, FillVariableList and FillTable add to one total. The
            // label shows the truncated integer, so 39.9 is shown as 39%.
            m_Progress += increment;
            lblProgress.Text = ((int)m_Progress).ToString() + "%";
            lblProgress.Refresh();
        }

        private void OnConversionDone(object source, bool successflag)
        {
            // The handler is detached only when the source really is a converter. The table is
            // filled as mode 2 in any case, which completes state 7.
            clsUnitConverter converter = source as clsUnitConverter;
            if (converter != null)
            {
                converter.OnConversionDone -= new DelegateOnConversionDone(OnConversionDone);
            }
            FillTable(2);
        }
        #endregion
    }
}
