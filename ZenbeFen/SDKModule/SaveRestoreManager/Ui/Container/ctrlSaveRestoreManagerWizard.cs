/*
 * Hosts a four-step save/restore wizard as a COM-visible container control: six step pages share
 * one clsDataset, and Next/Back clicks move between them, choosing the Save or Restore page for
 * steps 2 and 3 from the dataset's mode and jumping over step 3 in Save mode. OnInitialized runs
 * once the host link is ready; it loads the configuration and registers six SDK observers. Their
 * value changes may arrive on any thread; they are marshalled to the UI thread and then update the
 * dataset or the confirm-button state. Button enabling follows the active page's ready flag and
 * the dataset's save/restore active state. Picking a load file starts a staged validation that
 * keeps a reader for the later import, and the Save or Restore button hands dataset, configuration
 * and reader to an export or import object.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using SDKTYPELIBLib;
using CWGuiControls;
using CWGuiControls.GenericControl;
using CWGuiControls.Classes;
using VelmeVel;
using ZenbeFen.SDKModule.SaveRestoreManager;
using ZenbeFen.SDKModule.SaveRestoreManager.Bo;
using ZenbeFen.SDKModule.SaveRestoreManager.Bo.Xml;
using ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data;
using ZenbeFen.SDKModule.SaveRestoreManager.Ui.Display;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Ui.Container
{
	/// <summary>
	///  Display the ctrlSaveRestoreManagerWizard control
	/// </summary>
	[Guid("BA1E0EED-EE3D-45EA-9DEB-62F7754C57BD"), ComVisible(true), ProgId("CWSaveRestoreManager.WizardControl")]
	public class ctrlSaveRestoreManagerWizard : BaseContainerControl
	{
		#region Member
		
		///<summary>Required designer variable.</summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The six step pages share one location and are switched by base.ShowDisplay using their
		/// VAR display names.
		/// </summary>
		private ctrlDisplayWizardStep4 ctrlDisplayWizardStep4;
		private System.Windows.Forms.GroupBox frameButtons;
		private ctrlDisplayWizardStep1 ctrlDisplayWizardStep1;
		private BaseButton btBack;
		private BaseButton btNext;
		private ctrlDisplayWizardStep2Restore ctrlDisplayWizardStep2Restore;
		private ctrlDisplayWizardStep2Save ctrlDisplayWizardStep2Save;
		private ctrlDisplayWizardStep3Restore ctrlDisplayWizardStep3Restore;
		private ctrlDisplayWizardStep3Save ctrlDisplayWizardStep3Save;
		private BaseButton btSave;
		private BaseButton btRestore;
		private BaseButton btConfirm;
		private BaseLabel lblMsgStartDownload;
		private BaseLabel lblMsgTitle;
		private BaseLabel lblMsgDownloadFinished;
		private BaseLabel lblMsgSaveFailed;
		private BaseLabel lblMsgUploadFinished;

		// the sdk module variables
		private	VAR m_ActiveDisplay = VAR.DisplayWizardStep1;
		/// <summary>
		/// Page whose OnWizardPageReady events are honoured; null while a switch is in progress or
		/// when the last switch failed.
		/// </summary>
		private ctrlDisplayWizardStepBase m_ActiveWizardStep;
		private clsDataset m_Dataset;
		private clsConfiguration m_Configuration;
		/// <summary>
		/// Observer ids from SDKComponentObserverDesc.GetNextId, compared in DoOnUpdate to route
		/// incoming values.
		/// </summary>
		private int m_SDKVariableIdTag;
		private int m_SDKVariableIdDeviceRevision;
		private int m_SDKVariableIdDeviceRevisionCompatible;
		private int m_SDKVariableIdDownloadMode;
		private int m_SDKVariableIdUdlState;
		private int m_SDKVariableIdDeviceLock;
		/// <summary>
		/// Last raw values seen for the download-mode and UDL-state variables, compared with
		/// configuration enum ids in UpdateConfirmButtonState.
		/// </summary>
		private int m_DownloadMode;
		private int m_UdlState;
		/// <summary>
		/// Ready flag last reported by the active page; it gates Next, Save and Restore but not
		/// Back.
		/// </summary>
		private bool m_ReadyFlag = true;
		/// <summary>
		/// Reader of the currently chosen load file, kept only after it passes every check in
		/// OnLoadFileNameChange and passed to clsImport.
		/// </summary>
		private clsDataReader m_Reader;
		/// <summary>
		/// String keys of the observers added to ComponentManager, kept so Dispose can remove each
		/// one.
		/// </summary>
		private ArrayList m_SdkIdList;
		private ObserverCallbackHelper m_ObserverCallbackHelper;
		#endregion
		#region Interop COM Registration functions
		/// <summary>
		/// Required method for Interop/Autodoc support - do not modify
		/// the contents of this method with the code editor
		/// </summary>
		[ComRegisterFunction]
		private static void ComRegister(Type t)
		{
			// Builds the registry key from the class GUID in braced form, as used under
			// HKEY_CLASSES_ROOT\CLSID.
			string keyname = @"CLSID\" + t.GUID.ToString("B");
			using (RegistryKey rk = Registry.ClassesRoot.OpenSubKey(keyname, true))
			{
				// The Control, MiscStatus, TypeLib and Version subkeys mark the class as an
				// ActiveX control for COM hosts.
				rk.CreateSubKey(@"Control").Close();
				using (RegistryKey rkMisc = rk.CreateSubKey(@"MiscStatus"))
				{
					rkMisc.SetValue("", @"131457");
				}
				using (RegistryKey rkTypelib = rk.CreateSubKey(@"TypeLib"))
				{
					// The TypeLib entry points to the type library GUID derived from this
					// assembly.
					Guid tlid = Marshal.GetTypeLibGuidForAssembly(t.Assembly);
					rkTypelib.SetValue("", tlid.ToString("B"));
				}
				using (RegistryKey rkVersion = rk.CreateSubKey(@"Version"))
				{
					Version v = t.Assembly.GetName().Version;
					string ver = string.Format("{0}.{1}", v.Major, v.Minor);
					if (ver == "0.0") ver = "1.0";
					rkVersion.SetValue("", ver);
				}
			}
		}

		/// <summary>
		/// Required method for Interop/Autodoc support - do not modify
		/// the contents of this method with the code editor
		/// </summary>
		[ComUnregisterFunction]
		private static void ComUnregister(Type t)
		{
			string keyname = @"CLSID\" + t.GUID.ToString("B"); 
			// Removes the whole CLSID subtree, including every subkey ComRegister created.
			Registry.ClassesRoot.DeleteSubKeyTree(keyname);
		}
		#endregion
		#region Constructor and Destructor
		/// <summary>
		/// constructor of ctrlSaveRestoreManagerWizard
		/// </summary>
		public ctrlSaveRestoreManagerWizard()
			:base(false)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The active step stays null until the first successful ShowWizardDisplay, so ready
			// events raised during construction are ignored.
			m_ActiveWizardStep = null;
			m_Dataset = new clsDataset();
			// Dataset events feed button state and load-file validation; Dispose removes both
			// handlers.
			m_Dataset.OnSaveRestoreActiveState += new DelegateOnSaveRestoreActiveState(this.OnSaveRestoreActiveState);
			m_Dataset.OnLoadFileNameChange += new DelegateOnFileNameChange(this.OnLoadFileNameChange);
			m_Dataset.SetCurrentLanguageId(this.CurrentLanguageID);
			// Each button and message label is bound to a VAR name in the CWSAVERESTOREMANAGER
			// scope; its design-time "#...#" Text acts as the label key.
			btNext.VariableName = VAR.ButtonNext.ToString();
			btNext.Scope = "CWSAVERESTOREMANAGER";
			btBack.VariableName = VAR.ButtonBack.ToString();
			btBack.Scope = "CWSAVERESTOREMANAGER";
			btSave.VariableName = VAR.ButtonSave.ToString();
			btSave.Scope = "CWSAVERESTOREMANAGER";
			btRestore.VariableName = VAR.ButtonRestore.ToString();
			btRestore.Scope = "CWSAVERESTOREMANAGER";
			btConfirm.VariableName = VAR.ButtonConfirm.ToString();
			btConfirm.Scope = "CWSAVERESTOREMANAGER";
			lblMsgStartDownload.VariableName = VAR.MsgStartDownload.ToString();
			lblMsgStartDownload.Scope = "CWSAVERESTOREMANAGER";
			lblMsgSaveFailed.VariableName = VAR.MsgSaveFailed.ToString();
			lblMsgSaveFailed.Scope = "CWSAVERESTOREMANAGER";
			lblMsgDownloadFinished.VariableName = VAR.MsgDownloadFinished.ToString();
			lblMsgDownloadFinished.Scope = "CWSAVERESTOREMANAGER";
			lblMsgUploadFinished.VariableName = VAR.MsgUploadFinished.ToString();
			lblMsgUploadFinished.Scope = "CWSAVERESTOREMANAGER";
			lblMsgTitle.VariableName = VAR.MsgTitle.ToString();
			lblMsgTitle.Scope = "CWSAVERESTOREMANAGER";
			// All six pages report readiness through one handler, which filters by the active
			// step, and all share the same dataset instance.
			ctrlDisplayWizardStep1.OnWizardPageReady += new DelegateOnWizardPageReady(this.OnWizardPageReady);
			ctrlDisplayWizardStep1.InitializeDataset(m_Dataset);
			ctrlDisplayWizardStep2Save.OnWizardPageReady += new DelegateOnWizardPageReady(this.OnWizardPageReady);
			ctrlDisplayWizardStep2Save.InitializeDataset(m_Dataset);
			ctrlDisplayWizardStep2Restore.OnWizardPageReady += new DelegateOnWizardPageReady(this.OnWizardPageReady);
			ctrlDisplayWizardStep2Restore.InitializeDataset(m_Dataset);
			ctrlDisplayWizardStep3Save.OnWizardPageReady += new DelegateOnWizardPageReady(this.OnWizardPageReady);
			ctrlDisplayWizardStep3Save.InitializeDataset(m_Dataset);
			ctrlDisplayWizardStep3Restore.OnWizardPageReady += new DelegateOnWizardPageReady(this.OnWizardPageReady);
			ctrlDisplayWizardStep3Restore.InitializeDataset(m_Dataset);
			ctrlDisplayWizardStep4.OnWizardPageReady += new DelegateOnWizardPageReady(this.OnWizardPageReady);
			ctrlDisplayWizardStep4.InitializeDataset(m_Dataset);
			m_SdkIdList = new ArrayList();
			// Observer callbacks are routed through this helper into OnObserverUpdate, which
			// handles the thread switch.
			m_ObserverCallbackHelper = new ObserverCallbackHelper(new OnObserverUpdateDelegate(this.OnObserverUpdate));
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Cleared first so late page-ready events no longer match any page during teardown.
			m_ActiveWizardStep = null;
			if (disposing)
			{
				// Removes every observer added by AddObserver, using the same string keys.
				if ((ComponentManager != null) && (m_SdkIdList != null))
				{
					for (int index = 0; index < m_SdkIdList.Count; index++)
					{
						ComponentManager.RemoveComponent((string) m_SdkIdList[index]);
					}
				}
				if (ctrlDisplayWizardStep1 != null)
				{
					ctrlDisplayWizardStep1.OnWizardPageReady -= new DelegateOnWizardPageReady(this.OnWizardPageReady);
				}
				if (ctrlDisplayWizardStep2Save != null)
				{
					ctrlDisplayWizardStep2Save.OnWizardPageReady -= new DelegateOnWizardPageReady(this.OnWizardPageReady);
				}
				if (ctrlDisplayWizardStep2Restore != null)
				{
					ctrlDisplayWizardStep2Restore.OnWizardPageReady -= new DelegateOnWizardPageReady(this.OnWizardPageReady);
				}
				if (ctrlDisplayWizardStep3Save != null)
				{
					ctrlDisplayWizardStep3Save.OnWizardPageReady -= new DelegateOnWizardPageReady(this.OnWizardPageReady);
				}
				if (ctrlDisplayWizardStep3Restore != null)
				{
					ctrlDisplayWizardStep3Restore.OnWizardPageReady -= new DelegateOnWizardPageReady(this.OnWizardPageReady);
				}
				if (ctrlDisplayWizardStep4 != null)
				{
					ctrlDisplayWizardStep4.OnWizardPageReady -= new DelegateOnWizardPageReady(this.OnWizardPageReady);
				}
				if (m_Dataset != null)
				{
					m_Dataset.OnSaveRestoreActiveState -= new DelegateOnSaveRestoreActiveState(this.OnSaveRestoreActiveState);
					m_Dataset.OnLoadFileNameChange -= new DelegateOnFileNameChange(this.OnLoadFileNameChange);
				}
				if (m_Reader != null)
				{
					m_Reader.Dispose();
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
			// Nulling the dataset makes DoOnUpdate calls still queued by BeginInvoke do nothing.
			m_Dataset = null;
			m_Reader = null;
			m_ObserverCallbackHelper = null;
			base.Dispose(disposing);
		}

		#endregion
		#region Windows Forms Designer generated code
		
		/// <summary>
		///  Required method for Designer support - do not modify
		///  the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btSave = new CWGuiControls.GenericControl.BaseButton();
			this.btBack = new CWGuiControls.GenericControl.BaseButton();
			this.btNext = new CWGuiControls.GenericControl.BaseButton();
			this.ctrlDisplayWizardStep1 = new ZenbeFen.SDKModule.SaveRestoreManager.Ui.Display.ctrlDisplayWizardStep1();
			this.ctrlDisplayWizardStep4 = new ZenbeFen.SDKModule.SaveRestoreManager.Ui.Display.ctrlDisplayWizardStep4();
			this.frameButtons = new System.Windows.Forms.GroupBox();
			this.btConfirm = new CWGuiControls.GenericControl.BaseButton();
			this.btRestore = new CWGuiControls.GenericControl.BaseButton();
			this.ctrlDisplayWizardStep2Restore = new ZenbeFen.SDKModule.SaveRestoreManager.Ui.Display.ctrlDisplayWizardStep2Restore();
			this.ctrlDisplayWizardStep2Save = new ZenbeFen.SDKModule.SaveRestoreManager.Ui.Display.ctrlDisplayWizardStep2Save();
			this.ctrlDisplayWizardStep3Restore = new ZenbeFen.SDKModule.SaveRestoreManager.Ui.Display.ctrlDisplayWizardStep3Restore();
			this.ctrlDisplayWizardStep3Save = new ZenbeFen.SDKModule.SaveRestoreManager.Ui.Display.ctrlDisplayWizardStep3Save();
			this.lblMsgStartDownload = new CWGuiControls.GenericControl.BaseLabel();
			this.lblMsgTitle = new CWGuiControls.GenericControl.BaseLabel();
			this.lblMsgDownloadFinished = new CWGuiControls.GenericControl.BaseLabel();
			this.lblMsgSaveFailed = new CWGuiControls.GenericControl.BaseLabel();
			this.lblMsgUploadFinished = new CWGuiControls.GenericControl.BaseLabel();
			this.frameButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// btSave
			// 
			this.btSave.AccessType = SDKTYPELIBLib.enumSDKAccessType.sdkAccessWrite;
			this.btSave.LabelUsage = CWGuiControls.enumSDKLabelUsage.UsingTextAsKey;
			this.btSave.Location = new System.Drawing.Point(372, 20);
			this.btSave.Name = "btSave";
			this.btSave.OnlyLabelObserver = true;
			this.btSave.Size = new System.Drawing.Size(104, 20);
			this.btSave.TabIndex = 4;
			this.btSave.Text = "#Save#";
			this.btSave.UseValidity = true;
			this.btSave.UseValueColor = false;
			this.btSave.ValueColor = System.Drawing.Color.Empty;
			this.btSave.VariableName = "";
			this.btSave.Visible = false;
			this.btSave.Click += new System.EventHandler(this.btStart_Click);
			// 
			// btBack
			// 
			this.btBack.AccessType = SDKTYPELIBLib.enumSDKAccessType.sdkAccessWrite;
			this.btBack.Handling = CWGuiControls.enumHandling.Disable;
			this.btBack.LabelUsage = CWGuiControls.enumSDKLabelUsage.UsingTextAsKey;
			this.btBack.Location = new System.Drawing.Point(260, 20);
			this.btBack.Name = "btBack";
			this.btBack.OnlyLabelObserver = true;
			this.btBack.Size = new System.Drawing.Size(104, 20);
			this.btBack.TabIndex = 2;
			this.btBack.Text = "#Back#";
			this.btBack.UseHandling = false;
			this.btBack.UseValidity = false;
			this.btBack.UseValueColor = false;
			this.btBack.ValueColor = System.Drawing.Color.Empty;
			this.btBack.VariableName = "";
			this.btBack.Click += new System.EventHandler(this.btBack_Click);
			// 
			// btNext
			// 
			this.btNext.AccessType = SDKTYPELIBLib.enumSDKAccessType.sdkAccessWrite;
			this.btNext.LabelUsage = CWGuiControls.enumSDKLabelUsage.UsingTextAsKey;
			this.btNext.Location = new System.Drawing.Point(372, 20);
			this.btNext.Name = "btNext";
			this.btNext.OnlyLabelObserver = true;
			this.btNext.Size = new System.Drawing.Size(104, 20);
			this.btNext.TabIndex = 5;
			this.btNext.Text = "#Next#";
			this.btNext.UseHandling = false;
			this.btNext.UseValidity = false;
			this.btNext.UseValueColor = false;
			this.btNext.ValueColor = System.Drawing.Color.Empty;
			this.btNext.VariableName = "";
			this.btNext.Click += new System.EventHandler(this.btNext_Click);
			// 
			// ctrlDisplayWizardStep1
			// 
			this.ctrlDisplayWizardStep1.AutoScroll = true;
			this.ctrlDisplayWizardStep1.Location = new System.Drawing.Point(24, 16);
			this.ctrlDisplayWizardStep1.Name = "ctrlDisplayWizardStep1";
			this.ctrlDisplayWizardStep1.Size = new System.Drawing.Size(468, 328);
			this.ctrlDisplayWizardStep1.TabIndex = 3;
			// 
			// ctrlDisplayWizardStep4
			// 
			this.ctrlDisplayWizardStep4.AutoScroll = true;
			this.ctrlDisplayWizardStep4.Location = new System.Drawing.Point(24, 16);
			this.ctrlDisplayWizardStep4.Name = "ctrlDisplayWizardStep4";
			this.ctrlDisplayWizardStep4.Size = new System.Drawing.Size(468, 328);
			this.ctrlDisplayWizardStep4.TabIndex = 6;
			// 
			// frameButtons
			// 
			this.frameButtons.Controls.Add(this.btBack);
			this.frameButtons.Controls.Add(this.btRestore);
			this.frameButtons.Controls.Add(this.btSave);
			this.frameButtons.Controls.Add(this.btNext);
			this.frameButtons.Controls.Add(this.btConfirm);
			this.frameButtons.Location = new System.Drawing.Point(0, 364);
			this.frameButtons.Name = "frameButtons";
			this.frameButtons.Size = new System.Drawing.Size(512, 56);
			this.frameButtons.TabIndex = 7;
			this.frameButtons.TabStop = false;
			// 
			// btConfirm
			// 
			this.btConfirm.AccessType = SDKTYPELIBLib.enumSDKAccessType.sdkAccessWrite;
			this.btConfirm.LabelUsage = CWGuiControls.enumSDKLabelUsage.UsingTextAsKey;
			this.btConfirm.Location = new System.Drawing.Point(372, 20);
			this.btConfirm.Name = "btConfirm";
			this.btConfirm.OnlyLabelObserver = true;
			this.btConfirm.Size = new System.Drawing.Size(104, 20);
			this.btConfirm.TabIndex = 7;
			this.btConfirm.Text = "#Confirm#";
			this.btConfirm.UseValidity = true;
			this.btConfirm.UseValueColor = false;
			this.btConfirm.ValueColor = System.Drawing.Color.Empty;
			this.btConfirm.VariableName = "";
			this.btConfirm.Visible = false;
			this.btConfirm.Click += new System.EventHandler(this.btConfirm_Click);
			// 
			// btRestore
			// 
			this.btRestore.AccessType = SDKTYPELIBLib.enumSDKAccessType.sdkAccessWrite;
			this.btRestore.LabelUsage = CWGuiControls.enumSDKLabelUsage.UsingTextAsKey;
			this.btRestore.Location = new System.Drawing.Point(372, 20);
			this.btRestore.Name = "btRestore";
			this.btRestore.OnlyLabelObserver = true;
			this.btRestore.Size = new System.Drawing.Size(104, 20);
			this.btRestore.TabIndex = 6;
			this.btRestore.Text = "#Restore#";
			this.btRestore.UseValidity = true;
			this.btRestore.UseValueColor = false;
			this.btRestore.ValueColor = System.Drawing.Color.Empty;
			this.btRestore.VariableName = "";
			this.btRestore.Visible = false;
			this.btRestore.Click += new System.EventHandler(this.btStart_Click);
			// 
			// ctrlDisplayWizardStep2Restore
			// 
			this.ctrlDisplayWizardStep2Restore.AutoScroll = true;
			this.ctrlDisplayWizardStep2Restore.Location = new System.Drawing.Point(24, 16);
			this.ctrlDisplayWizardStep2Restore.Name = "ctrlDisplayWizardStep2Restore";
			this.ctrlDisplayWizardStep2Restore.Size = new System.Drawing.Size(460, 325);
			this.ctrlDisplayWizardStep2Restore.TabIndex = 8;
			// 
			// ctrlDisplayWizardStep2Save
			// 
			this.ctrlDisplayWizardStep2Save.AutoScroll = true;
			this.ctrlDisplayWizardStep2Save.Location = new System.Drawing.Point(24, 16);
			this.ctrlDisplayWizardStep2Save.Name = "ctrlDisplayWizardStep2Save";
			this.ctrlDisplayWizardStep2Save.Size = new System.Drawing.Size(460, 325);
			this.ctrlDisplayWizardStep2Save.TabIndex = 9;
			// 
			// ctrlDisplayWizardStep3Restore
			// 
			this.ctrlDisplayWizardStep3Restore.AutoScroll = true;
			this.ctrlDisplayWizardStep3Restore.Location = new System.Drawing.Point(24, 16);
			this.ctrlDisplayWizardStep3Restore.Name = "ctrlDisplayWizardStep3Restore";
			this.ctrlDisplayWizardStep3Restore.Size = new System.Drawing.Size(460, 325);
			this.ctrlDisplayWizardStep3Restore.TabIndex = 10;
			// 
			// ctrlDisplayWizardStep3Save
			// 
			this.ctrlDisplayWizardStep3Save.AutoScroll = true;
			this.ctrlDisplayWizardStep3Save.Location = new System.Drawing.Point(24, 16);
			this.ctrlDisplayWizardStep3Save.Name = "ctrlDisplayWizardStep3Save";
			this.ctrlDisplayWizardStep3Save.Size = new System.Drawing.Size(460, 325);
			this.ctrlDisplayWizardStep3Save.TabIndex = 11;
			// 
			// lblMsgStartDownload
			// 
			this.lblMsgStartDownload.AccessType = SDKTYPELIBLib.enumSDKAccessType.sdkAccessWrite;
			this.lblMsgStartDownload.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.DIA_Name;
			this.lblMsgStartDownload.LabelUsage = CWGuiControls.enumSDKLabelUsage.UsingTextAsKey;
			this.lblMsgStartDownload.Location = new System.Drawing.Point(40, 206);
			this.lblMsgStartDownload.Name = "lblMsgStartDownload";
			this.lblMsgStartDownload.OnlyLabelObserver = true;
			this.lblMsgStartDownload.Size = new System.Drawing.Size(440, 16);
			this.lblMsgStartDownload.Supplement = "";
			this.lblMsgStartDownload.TabIndex = 12;
			this.lblMsgStartDownload.Text = "#Start Download?#";
			this.lblMsgStartDownload.UseValidity = false;
			this.lblMsgStartDownload.VariableName = "";
			this.lblMsgStartDownload.Visible = false;
			this.lblMsgStartDownload.WriteValueMode = CWGuiControls.enumWriteValueMode.Control;
			// 
			// lblMsgTitle
			// 
			this.lblMsgTitle.AccessType = SDKTYPELIBLib.enumSDKAccessType.sdkAccessWrite;
			this.lblMsgTitle.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.DIA_Name;
			this.lblMsgTitle.LabelUsage = CWGuiControls.enumSDKLabelUsage.UsingTextAsKey;
			this.lblMsgTitle.Location = new System.Drawing.Point(44, 256);
			this.lblMsgTitle.Name = "lblMsgTitle";
			this.lblMsgTitle.OnlyLabelObserver = true;
			this.lblMsgTitle.Size = new System.Drawing.Size(440, 16);
			this.lblMsgTitle.Supplement = "";
			this.lblMsgTitle.TabIndex = 13;
			this.lblMsgTitle.Text = "#Start Download?#";
			this.lblMsgTitle.UseValidity = false;
			this.lblMsgTitle.VariableName = "";
			this.lblMsgTitle.Visible = false;
			this.lblMsgTitle.WriteValueMode = CWGuiControls.enumWriteValueMode.Control;
			// 
			// lblMsgDownloadFinished
			// 
			this.lblMsgDownloadFinished.AccessType = SDKTYPELIBLib.enumSDKAccessType.sdkAccessWrite;
			this.lblMsgDownloadFinished.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.DIA_Name;
			this.lblMsgDownloadFinished.LabelUsage = CWGuiControls.enumSDKLabelUsage.UsingTextAsKey;
			this.lblMsgDownloadFinished.Location = new System.Drawing.Point(48, 232);
			this.lblMsgDownloadFinished.Name = "lblMsgDownloadFinished";
			this.lblMsgDownloadFinished.OnlyLabelObserver = true;
			this.lblMsgDownloadFinished.Size = new System.Drawing.Size(440, 16);
			this.lblMsgDownloadFinished.Supplement = "";
			this.lblMsgDownloadFinished.TabIndex = 14;
			this.lblMsgDownloadFinished.Text = "#MsgDownloadFinished#";
			this.lblMsgDownloadFinished.UseValidity = false;
			this.lblMsgDownloadFinished.VariableName = "";
			this.lblMsgDownloadFinished.Visible = false;
			this.lblMsgDownloadFinished.WriteValueMode = CWGuiControls.enumWriteValueMode.Control;
			// 
			// lblMsgSaveFailed
			// 
			this.lblMsgSaveFailed.AccessType = SDKTYPELIBLib.enumSDKAccessType.sdkAccessWrite;
			this.lblMsgSaveFailed.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.DIA_Name;
			this.lblMsgSaveFailed.LabelUsage = CWGuiControls.enumSDKLabelUsage.UsingTextAsKey;
			this.lblMsgSaveFailed.Location = new System.Drawing.Point(40, 288);
			this.lblMsgSaveFailed.Name = "lblMsgSaveFailed";
			this.lblMsgSaveFailed.OnlyLabelObserver = true;
			this.lblMsgSaveFailed.Size = new System.Drawing.Size(440, 16);
			this.lblMsgSaveFailed.Supplement = "";
			this.lblMsgSaveFailed.TabIndex = 15;
			this.lblMsgSaveFailed.Text = "#Save Failed <%s>#";
			this.lblMsgSaveFailed.UseValidity = false;
			this.lblMsgSaveFailed.VariableName = "";
			this.lblMsgSaveFailed.Visible = false;
			this.lblMsgSaveFailed.WriteValueMode = CWGuiControls.enumWriteValueMode.Control;
			// 
			// lblMsgUploadFinished
			// 
			this.lblMsgUploadFinished.AccessType = SDKTYPELIBLib.enumSDKAccessType.sdkAccessWrite;
			this.lblMsgUploadFinished.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.DIA_Name;
			this.lblMsgUploadFinished.LabelUsage = CWGuiControls.enumSDKLabelUsage.UsingTextAsKey;
			this.lblMsgUploadFinished.Location = new System.Drawing.Point(32, 308);
			this.lblMsgUploadFinished.Name = "lblMsgUploadFinished";
			this.lblMsgUploadFinished.OnlyLabelObserver = true;
			this.lblMsgUploadFinished.Size = new System.Drawing.Size(440, 16);
			this.lblMsgUploadFinished.Supplement = "";
			this.lblMsgUploadFinished.TabIndex = 16;
			this.lblMsgUploadFinished.Text = "#MsgUploadFinished#";
			this.lblMsgUploadFinished.UseValidity = false;
			this.lblMsgUploadFinished.VariableName = "";
			this.lblMsgUploadFinished.Visible = false;
			this.lblMsgUploadFinished.WriteValueMode = CWGuiControls.enumWriteValueMode.Control;
			// 
			// ctrlSaveRestoreManagerWizard
			// 
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size(520, 428);
			this.Controls.Add(this.lblMsgUploadFinished);
			this.Controls.Add(this.lblMsgSaveFailed);
			this.Controls.Add(this.lblMsgDownloadFinished);
			this.Controls.Add(this.lblMsgTitle);
			this.Controls.Add(this.lblMsgStartDownload);
			this.Controls.Add(this.ctrlDisplayWizardStep3Save);
			this.Controls.Add(this.ctrlDisplayWizardStep3Restore);
			this.Controls.Add(this.ctrlDisplayWizardStep2Save);
			this.Controls.Add(this.ctrlDisplayWizardStep2Restore);
			this.Controls.Add(this.frameButtons);
			this.Controls.Add(this.ctrlDisplayWizardStep1);
			this.Controls.Add(this.ctrlDisplayWizardStep4);
			this.Name = "ctrlSaveRestoreManagerWizard";
			this.Size = new System.Drawing.Size(520, 428);
			this.frameButtons.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region Methods
		
		/// <summary>
		/// Registers an observer under its id as a decimal string and records the key for removal
		/// in Dispose.
		/// </summary>
		private void AddObserver(int id, IXPComponent comp)
		{
			string strKey = id.ToString();
			m_SdkIdList.Add(strKey);
			ComponentManager.AddComponent(strKey, comp);
		}

		/// <summary>
		/// The confirm button exists only on step 4 while restoring with RestoreDownloadFlag set.
		/// It is shown and enabled only when the download mode equals the smooth enum id, the UDL
		/// state equals the warning enum id, and the call came from a UDL-state change
		/// (udlstatetrigger true). If the mode/state pair no longer matches while it is visible, it
		/// is disabled but left visible. In every other situation it is hidden.
		/// </summary>
		private void UpdateConfirmButtonState(bool udlstatetrigger)
		{
			if ((m_ActiveDisplay == VAR.DisplayWizardStep4) &&
				(m_Dataset.SaveRestoreMode == enumSaveRestoreMode.Restore) &&
				m_Dataset.RestoreDownloadFlag)
			{
				if ((m_DownloadMode == m_Configuration.DownloadModeEnumIdSmooth) &&
					(m_UdlState == m_Configuration.LastUdlStatusEnumIdWarning))
				{
					// A download-mode change or a page switch never reveals the button on its own;
					// only a fresh UDL-state value can.
					if (udlstatetrigger)
					{
						btConfirm.Visible = true;
						btConfirm.BringToFront();
						btConfirm.Handling = enumHandling.Enable;
					}
				}
				else if (btConfirm.Visible)
				{
					btConfirm.Handling = enumHandling.Disable;
				};
			}
			else
			{
				btConfirm.Visible = false;
			}
		}

		/// <summary>
		/// Switches to the page for a generic step. With updatedata true the page currently active
		/// is told InactivateControl before the switch; Next passes true, Back and OnLoad pass
		/// false. Steps 2 and 3 map to the Save or Restore page by the dataset's mode. If
		/// base.ShowDisplay refuses the name, m_ActiveDisplay keeps its old value and
		/// m_ActiveWizardStep stays null.
		/// </summary>
		private void ShowWizardDisplay(VAR display, bool updatedata)
		{
			// Step 1 and step 4 keep the generic name; only steps 2 and 3 are replaced by
			// mode-specific names.
			VAR newdisplay = display;
			ctrlDisplayWizardStepBase newwizardstep = null;
			// set the inactive state of the old wizardstep (if needed)
			if (updatedata)
			{
				// The outgoing page is found from m_ActiveDisplay, using the dataset's mode as it
				// is now.
				switch (m_ActiveDisplay)
				{
				case VAR.DisplayWizardStep1:
					newwizardstep = ctrlDisplayWizardStep1;
					break;
				case VAR.DisplayWizardStep2:
					if (m_Dataset.SaveRestoreMode == enumSaveRestoreMode.Restore)
					{
						newwizardstep = ctrlDisplayWizardStep2Restore;
					}
					else
					{
						newwizardstep = ctrlDisplayWizardStep2Save;
					}
					break;
				case VAR.DisplayWizardStep3:
					if (m_Dataset.SaveRestoreMode == enumSaveRestoreMode.Restore)
					{
						newwizardstep = ctrlDisplayWizardStep3Restore;
					}
					else
					{
						newwizardstep = ctrlDisplayWizardStep3Save;
					}
					break;
				case VAR.DisplayWizardStep4:
					newwizardstep = ctrlDisplayWizardStep4;
					break;
				}
				if (newwizardstep != null)
				{
					newwizardstep.InactivateControl();
				}
			}
			switch (display)
			{
			case VAR.DisplayWizardStep1:
				newdisplay = VAR.DisplayWizardStep1;
				newwizardstep = ctrlDisplayWizardStep1;
				break;
			case VAR.DisplayWizardStep2:
				if (m_Dataset.SaveRestoreMode == enumSaveRestoreMode.Restore)
				{
					newdisplay = VAR.DisplayWizardStep2Restore;
					newwizardstep = ctrlDisplayWizardStep2Restore;
				}
				else
				{
					newdisplay = VAR.DisplayWizardStep2Save;
					newwizardstep = ctrlDisplayWizardStep2Save;
				}
				break;
			case VAR.DisplayWizardStep3:
				if (m_Dataset.SaveRestoreMode == enumSaveRestoreMode.Restore)
				{
					newdisplay = VAR.DisplayWizardStep3Restore;
					newwizardstep = ctrlDisplayWizardStep3Restore;
				}
				else
				{
					newdisplay = VAR.DisplayWizardStep3Save;
					newwizardstep = ctrlDisplayWizardStep3Save;
				}
				break;
			case VAR.DisplayWizardStep4:
				newwizardstep = ctrlDisplayWizardStep4;
				break;
			}
			// Cleared before the switch so page-ready events raised while changing pages are
			// ignored.
			m_ActiveWizardStep = null;
			// generic container control can don't all if display is not existing !
			if (base.ShowDisplay(newdisplay.ToString()))
			{
				// The generic step is stored, not newdisplay, so a later "+1" or "-1" in Next/Back
				// stays in the Step1..Step4 range.
				m_ActiveDisplay = display;
				switch (display)
				{
				case VAR.DisplayWizardStep1:
					btNext.Visible = true;
					btSave.Visible = false;
					btRestore.Visible = false;
					break;
				// On the last page Next is replaced by Save or Restore, matching the dataset's
				// mode; Save, Restore, Next and Confirm share one button position.
				case VAR.DisplayWizardStep4:
					btNext.Visible = false;
					if (m_Dataset.SaveRestoreMode == enumSaveRestoreMode.Save)
					{
						btSave.Visible = true;
						btRestore.Visible = false;
					}
					else
					{
						btSave.Visible = false;
						btRestore.Visible = true;
					}
					break;
				default:
					btNext.Visible = true;
					btSave.Visible = false;
					btRestore.Visible = false;
					break;
				}
				m_ActiveWizardStep = newwizardstep;
				// set the active state of the new wizardstep (if needed)
				if (newwizardstep != null)
				{
					newwizardstep.ActivateControl();
				}
				// The ready flag is not reset here; it keeps the last value the previous page
				// reported until the new page reports.
				UpdateButtonState();
				UpdateConfirmButtonState(false);
			}
		}

		/// <summary>
		/// Next, Save and Restore need both the page ready flag and an inactive save/restore; Back
		/// needs only the inactive state and a page other than step 1.
		/// </summary>
		private void UpdateButtonState()
		{
			bool saverestoreinactive = m_Dataset.SaveRestoreActiveState == enumSaveRestoreActiveState.Inactive;
			bool isfirstpage = m_ActiveDisplay == VAR.DisplayWizardStep1;

			btNext.Handling = m_ReadyFlag && saverestoreinactive ? enumHandling.Enable : enumHandling.Disable;
			btSave.Handling = m_ReadyFlag && saverestoreinactive ? enumHandling.Enable : enumHandling.Disable;
			btRestore.Handling = m_ReadyFlag && saverestoreinactive ? enumHandling.Enable : enumHandling.Disable;
			btBack.Handling = saverestoreinactive && !isfirstpage ? enumHandling.Enable : enumHandling.Disable;
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Event call: OnLoad
		/// <para>- called when the control is loaded</para>
		/// </summary>
		/// <param name="e">standard EventArgs</param>
		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);
			// Shows step 1 without inactivating any earlier page, since none has been active yet.
			ShowWizardDisplay(VAR.DisplayWizardStep1, false);
		}

		/// <summary>
		/// Event call: OnInitialized
		/// <para>- called after communication with host is initialized</para>
		/// </summary>
		protected override void OnInitialized()
		{
			// The configuration must exist before the observers, because it supplies their
			// variable names and the enum ids compared later.
			m_Configuration = new clsConfiguration(SDKDDInformation.DataPath);
			this.SetWriteMenu("");
			m_SDKVariableIdTag = SDKComponentObserverDesc.GetNextId();
			// Tag, device revision, revision-compatible and download mode are observed with write
			// access; UDL state and lock state with read access. Each gets a fresh id used to
			// route its updates.
			AddObserver(m_SDKVariableIdTag, new CWSingleObserver(
				SDKTYPELIBLib.enumSDKAccessType.sdkAccessWrite,
				m_Configuration.TagVariable,
				m_ObserverCallbackHelper,
				m_SDKVariableIdTag,
				SDKTYPELIBLib.enumSDKStdAttributeObserver.sdkObjectValue
				));
			m_SDKVariableIdDeviceRevision = SDKComponentObserverDesc.GetNextId();
			AddObserver(m_SDKVariableIdDeviceRevision, new CWSingleObserver(
				SDKTYPELIBLib.enumSDKAccessType.sdkAccessWrite,
				m_Configuration.DeviceRevisionVariable,
				m_ObserverCallbackHelper,
				m_SDKVariableIdDeviceRevision,
				SDKTYPELIBLib.enumSDKStdAttributeObserver.sdkObjectValue
				));
			m_SDKVariableIdDeviceRevisionCompatible = SDKComponentObserverDesc.GetNextId();
			AddObserver(m_SDKVariableIdDeviceRevisionCompatible, new CWSingleObserver(
				SDKTYPELIBLib.enumSDKAccessType.sdkAccessWrite,
				m_Configuration.DeviceRevisionCompatibleVariable,
				m_ObserverCallbackHelper,
				m_SDKVariableIdDeviceRevisionCompatible,
				SDKTYPELIBLib.enumSDKStdAttributeObserver.sdkObjectValue
				));
			m_SDKVariableIdDownloadMode = SDKComponentObserverDesc.GetNextId();
			AddObserver(m_SDKVariableIdDownloadMode, new CWSingleObserver(
				SDKTYPELIBLib.enumSDKAccessType.sdkAccessWrite,
				m_Configuration.DownloadModeVariable,
				m_ObserverCallbackHelper,
				m_SDKVariableIdDownloadMode,
				SDKTYPELIBLib.enumSDKStdAttributeObserver.sdkObjectValue
				));
			m_SDKVariableIdUdlState = SDKComponentObserverDesc.GetNextId();
			AddObserver(m_SDKVariableIdUdlState, new CWSingleObserver(
				SDKTYPELIBLib.enumSDKAccessType.sdkAccessRead,
				m_Configuration.LastUdlStatusVariable,
				m_ObserverCallbackHelper,
				m_SDKVariableIdUdlState,
				SDKTYPELIBLib.enumSDKStdAttributeObserver.sdkObjectValue
				));
			m_SDKVariableIdDeviceLock = SDKComponentObserverDesc.GetNextId();
			AddObserver(m_SDKVariableIdDeviceLock, new CWSingleObserver(
				SDKTYPELIBLib.enumSDKAccessType.sdkAccessRead,
				m_Configuration.StatusLockingVariable,
				m_ObserverCallbackHelper,
				m_SDKVariableIdDeviceLock,
				SDKTYPELIBLib.enumSDKStdAttributeObserver.sdkObjectValue
				));
			// Device info, and the configuration for the two pages that use it, are supplied
			// before the base initialization finishes.
			m_Dataset.SetDeviceInfo(this.SDKDDInformation);
			ctrlDisplayWizardStep3Restore.InitializeConfiguration(m_Configuration);
			ctrlDisplayWizardStep4.InitializeConfiguration(m_Configuration);
			base.OnInitialized();
		}

		/// <summary>
		/// OnUserLevelChange: what shall happen if the user has changed
		/// </summary>
		protected override void OnUserLevel(VelmeVel.CWBaseSDKControl.enUserLevel value)
		{
			base.OnUserLevel(value);
			// Passes the user level on so the dataset and its pages can react to it.
			m_Dataset.SetUserLevel(value);
		}

		/// <summary>
		/// OnPaint: repaint all display controls
		/// <para>- method override event </para>
		/// <para>- called to repaint control</para>
		/// </summary>
		/// <param name="e">standard EventArgs</param>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			// Each page and the button frame are refreshed together with the container.
			base.OnPaint(e);
			ctrlDisplayWizardStep1.Refresh();
			ctrlDisplayWizardStep2Restore.Refresh();
			ctrlDisplayWizardStep2Save.Refresh();
			ctrlDisplayWizardStep3Restore.Refresh();
			ctrlDisplayWizardStep3Save.Refresh();
			ctrlDisplayWizardStep4.Refresh();
			frameButtons.Refresh();
		}

		/// <summary>
		/// OnLanguageChange: what shall happen when language has changed
		/// </summary>
		/// <param name="strNewLangId">the new language id</param>
		protected override void OnLangIDChange(string strNewLangId)
		{
			base.OnLangIDChange(strNewLangId);
			if (m_Dataset != null)
			{
				m_Dataset.SetCurrentLanguageId(strNewLangId);
			}
		}

		/// <summary>
		/// OnQueryDisconnect
		/// </summary>
		/// <return>SDKTYPELIBLib.enumSDKQueryDisconnectResult</return>
		protected override SDKTYPELIBLib.enumSDKQueryDisconnectResult OnQueryDisconnect()
		{
			// Disconnect is forbidden while an upload or download runs; otherwise the base
			// decides.
			SDKTYPELIBLib.enumSDKQueryDisconnectResult result = enumSDKQueryDisconnectResult.sdkQueryDisconnectAllow; 
			if ((m_Dataset != null) &&
				m_Dataset.UpdownloadActive)
			{
				result = enumSDKQueryDisconnectResult.sdkQueryDisconnectForbid;
			}
			if (result != enumSDKQueryDisconnectResult.sdkQueryDisconnectForbid)
			{
				result = base.OnQueryDisconnect ();
			}
			return result;
		}
		#endregion

		#region Properties

		/// <summary>
		/// return the reference of the SDKManager
		/// </summary>
		/// <value>
		/// Instance of SDKManager
		/// </value>
		public SDKTYPELIBLib.ISDKManager SDKManager
		{
			// Exposes the base SDKManager publicly, for example to the export/import objects that
			// receive this control.
			get { return base.SDKManager; }
		}

		/// <summary>
		/// The hidden message labels only hold texts; these getters return their current Text.
		/// </summary>
		public string MsgDownloadFinished
		{
			get
			{
				return lblMsgDownloadFinished.Text;
			}
		}

		public string MsgUploadFinished
		{
			get
			{
				return lblMsgUploadFinished.Text;
			}
		}

		public string MsgStartDownload
		{
			get
			{
				return lblMsgStartDownload.Text;
			}
		}

		public string MsgSaveFailed
		{
			get
			{
				return lblMsgSaveFailed.Text;
			}
		}

		public string MsgTitle
		{
			get
			{
				return lblMsgTitle.Text;
			}
		}
		#endregion

		#region Public methods

		// write variable to host
		public bool WriteValue(enumSDKAccessType enAccessType, string strMenu, string strVariable, object oValue, ISDKAsyncStatus status)
		{
			// Resolves the menu and variable ids, then runs StartMenu, EnterMenuObject,
			// ExecuteMenuObject, ExitMenuObject and ExitMenu in that order. It returns true only
			// when both ids and SDKProcessing are present and no exception occurs; any exception
			// is logged and gives false.
			bool result = false;
			try
			{
				ISDKDDObjectID objIDMenu = null;
				objIDMenu = SDKManager.GetObjectID(enAccessType, strMenu);
				ISDKDDObjectID objId = SDKManager.GetObjectID(enAccessType, strVariable);
				if ((objIDMenu != null) && (objId != null) && (SDKProcessing != null))
				{
					SDKProcessing.StartMenu(objIDMenu, null);
					SDKProcessing.EnterMenuObject(objIDMenu, objId, null);
					SDKProcessing.ExecuteMenuObject(objIDMenu, objId, oValue, status);
					SDKProcessing.ExitMenuObject(objIDMenu, objId, null);
					SDKProcessing.ExitMenu(objIDMenu, null);
					result = true;
				}
			}
			catch (Exception ex)
			{
				CWLog.Log(string.Format("exception: {0}", ex.ToString()));
			}
			return result;
		}

		#endregion
		#region Event Processing

		private void btNext_Click(object sender, System.EventArgs e)
		{
			// In Save mode Next on step 2 moves by 2, so step 2 (value n) goes to step 4 (n + 2)
			// and step 3 is passed over.
			int skipstep = 1;
			if ((m_Dataset.SaveRestoreMode == enumSaveRestoreMode.Save) &&
				(m_ActiveDisplay == VAR.DisplayWizardStep2))
			{
				skipstep++;
			}
			// Passing true makes the page being left run InactivateControl.
			ShowWizardDisplay(m_ActiveDisplay + skipstep, true);
		}

		private void btBack_Click(object sender, System.EventArgs e)
		{
			// Mirrors btNext_Click: in Save mode Back from step 4 moves by 2 to step 2.
			int skipstep = 1;
			if ((m_Dataset.SaveRestoreMode == enumSaveRestoreMode.Save) &&
				(m_ActiveDisplay == VAR.DisplayWizardStep4))
			{
				skipstep++;
			}
			ShowWizardDisplay(m_ActiveDisplay - skipstep, false);
		}

		/// <summary>
		/// Shared by the Save and Restore buttons; the dataset's mode picks export or import, and
		/// import also gets the validated reader, which may be null.
		/// </summary>
		private void btStart_Click(object sender, System.EventArgs e)
		{
			clsImportExportBase importexport = null;
			if (m_Dataset.SaveRestoreMode == enumSaveRestoreMode.Save)
			{
				importexport = new clsExport(m_Dataset, m_Configuration, this);
			}
			else
			{
				importexport = new clsImport(m_Dataset, m_Configuration, this, m_Reader);
			}
			// When ImportExport returns false the object is disposed here; on true this method
			// does not dispose it.
			if ((importexport != null) && !importexport.ImportExport())
			{
				importexport.Dispose();
			}
		}

		private void btConfirm_Click(object sender, System.EventArgs e)
		{
			// Writes the configuration's confirm enum id to the UDL op-code variable, then hides
			// the button until a new UDL-state update shows it.
			base.WriteVariable(enumSDKAccessType.sdkAccessRead, "", m_Configuration.UdlOpCodeVariable, m_Configuration.UdlOpCodeEnumIdConfirm);
			btConfirm.Visible = false;
		}

		#endregion
		#region local event handler

		private void OnWizardPageReady(object source, bool readyflag)
		{
			// Only the page currently active may change the ready flag; events from other pages
			// are dropped.
			if (source == m_ActiveWizardStep)
			{
				m_ReadyFlag = readyflag;
				UpdateButtonState();
			}
		}

		private void OnSaveRestoreActiveState(object source, enumSaveRestoreActiveState newstate)
		{
			UpdateButtonState();
		}

		/// <summary>
		/// Validates a newly chosen load file in stages: open (zip), hash, XML, variable list, then
		/// device compatibility. Each stage runs only if all earlier stages passed, and the first
		/// failure sets the matching validation state. An empty name does nothing, so any earlier
		/// reader stays.
		/// </summary>
		private void OnLoadFileNameChange(object source, string filename)
		{
			if (filename != "")
			{
				bool validfile = true;
				// close the old filereader
				if (m_Reader != null)
				{
					// Any previous reader is released before a new file is opened, even if the new
					// file later fails.
					m_Reader.Dispose();
					m_Reader = null;
				}
				// The path is read from the dataset's LoadFileName, not from the filename
				// argument.
				m_Reader = new clsDataReader(m_Dataset.LoadFileName);
				if (!m_Reader.LoadFile())
				{
					m_Dataset.LoadFileValidationState = enumLoadFileValidationState.InvalidFileZip;
					validfile = false;
				}
				if (validfile)
				{
					if (!m_Reader.CheckFileHash())
					{
						m_Dataset.LoadFileValidationState = enumLoadFileValidationState.InvalidFileHashcode;
						validfile = false;
					}
				}
				if (validfile)
				{
					if (!m_Reader.InterpretXml())
					{
						m_Dataset.LoadFileValidationState = enumLoadFileValidationState.InvalidFileXml;
						validfile = false;
					}
				}
				if (validfile)
				{
					if (!m_Reader.LoadVariableList())
					{
						m_Dataset.LoadFileValidationState = enumLoadFileValidationState.InvalidFileXml;
						validfile = false;
					}
				}
				if (validfile)
				{
					// check manufacturer,deviceid, revision and revisioncompatible
					if ((m_Dataset.DeviceManufacturerId != m_Reader.DeviceValue.ManufacturerId) ||
						(m_Dataset.DeviceId != m_Reader.DeviceValue.DeviceId) ||
						(m_Reader.DeviceValue.DeviceRevision < m_Dataset.DeviceRevisionCompatible) ||
						(m_Reader.DeviceValue.DeviceRevisionCompatible > m_Dataset.DeviceRevision))
					{
						m_Dataset.LoadFileValidationState = enumLoadFileValidationState.InvalidFileIncompatible;
						validfile = false;
					}
				}
				if (validfile)
				{
					m_Dataset.LoadFileValidationState = enumLoadFileValidationState.ValidFile;
				}
				else
				{
					// On any failure the reader is dropped and the dataset's load file name is
					// cleared.
					m_Reader.Dispose();
					m_Reader = null;
					m_Dataset.LoadFileName = "";
				}
			}
		}
		#endregion

		#region Observer Message Handling
		private delegate void DoOnUpdateDelegate(int iVariable, SDKTYPELIBLib.enumSDKStdAttributeObserver enObserver, object newValue);

		private delegate void DoOnLabelUpdateDelegate(int iVariable, VelmeVel.enumLabelModuleObserverType enObserver, object newValue);

		/// <summary>
		/// processes the value updates of the observed variables
		/// </summary>
		private void DoOnUpdate(int iVariable, SDKTYPELIBLib.enumSDKStdAttributeObserver enObserver, object newValue)
		{
			// Runs on the UI thread. A null dataset means the control was disposed after the
			// update was queued.
			if (m_Dataset != null)
			{
				if (iVariable == m_SDKVariableIdTag)
				{
					m_Dataset.SetDeviceTag(newValue.ToString());
				}
				else if (iVariable == m_SDKVariableIdDeviceRevision)
				{
					// Revision, UDL state, download mode and lock values are converted to int with
					// Convert.ToInt32, so the host must deliver numeric values.
					m_Dataset.SetDeviceRevision(Convert.ToInt32(newValue));
				}
				else if (iVariable == m_SDKVariableIdDeviceRevisionCompatible)
				{
					m_Dataset.SetDeviceRevisionCompatible(Convert.ToInt32(newValue));
				}
				else if (iVariable == m_SDKVariableIdUdlState)
				{
					m_UdlState = Convert.ToInt32(newValue);
					// Only a UDL-state change passes true, which is the one way the confirm button
					// can become visible.
					UpdateConfirmButtonState(true);
				}
				else if (iVariable == m_SDKVariableIdDownloadMode)
				{
					m_DownloadMode = Convert.ToInt32(newValue);
					UpdateConfirmButtonState(false);
				}
				else if (iVariable == m_SDKVariableIdDeviceLock)
				{
					m_Dataset.SetDeviceLockState(Convert.ToInt32(newValue));
				}
			}
		}

		/// <summary>
		/// Called by the observer helper, possibly from a non-UI thread. In that case BeginInvoke
		/// queues DoOnUpdate without waiting; on the UI thread it runs directly. Updates arriving
		/// after disposal are dropped.
		/// </summary>
		private void OnObserverUpdate(int iVariable, SDKTYPELIBLib.enumSDKStdAttributeObserver enObserver, object newValue) 
		{
			if (!this.IsDisposed)
			{
				if (this.InvokeRequired)
				{
					this.BeginInvoke(new DoOnUpdateDelegate(DoOnUpdate), new object[]{iVariable, enObserver, newValue});
				}
				else
				{
					DoOnUpdate(iVariable, enObserver, newValue);
				}
			}
		}
		#endregion
    }
}
