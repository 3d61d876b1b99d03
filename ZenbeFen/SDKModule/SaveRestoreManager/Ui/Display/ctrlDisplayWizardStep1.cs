/*
 * Lets the user pick one of two mutually exclusive modes, save or restore, each with a
 * sub-checkbox for an up/download flag, and mirrors the choice into the shared Dataset.
 * RefreshControl copies Dataset values into the boxes, and the CheckedChanged handlers copy user
 * changes back; m_ChangeBlocked stops the handlers from re-entering while one box clears the
 * other. SetReadyFlag derives the mode, the header text and the wizard ready flag from the boxes.
 * Dataset must be supplied through InitializeDataset before activation, because these methods use
 * it directly.
 */
using ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data;
using CWGuiControls.Classes;
using CWGuiControls.GenericControl;
using System;
using System.Windows.Forms;
using System.ComponentModel;
using VelmeVel;
using System.Runtime.InteropServices;
using SDKTYPELIBLib;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Ui.Display {
	/// <summary>
	/// Defines a control to be used for the save/load-wizard-steps-1<br></br>
	/// </summary>
	[ComVisible(false)]
	public class ctrlDisplayWizardStep1 : ctrlDisplayWizardStep {
		#region ***** controls *****
		private System.ComponentModel.Container components;
		private CWGuiControls.GenericControl.BaseGroupBox frameSave;
		private CWGuiControls.GenericControl.BaseGroupBox frameRestore;
		private CWGuiControls.GenericControl.BaseCheckBox chkSave;
		private CWGuiControls.GenericControl.BaseCheckBox chkSaveUpload;
		private CWGuiControls.GenericControl.BaseCheckBox chkRestoreUpload;
		private CWGuiControls.GenericControl.BaseCheckBox chkRestore;
		private CWGuiControls.GenericControl.BaseLabel lblNo;
		private CWGuiControls.GenericControl.BaseLabel lblYes;
		#endregion

		#region ***** constructors *****
		/// <summary>
		/// Initializes the control
		/// </summary>
		public ctrlDisplayWizardStep1() 
			: base(VAR.DisplayWizardStep1.ToString(), VAR.LabelStep1Info.ToString(), false) {

			// Runs after the base constructor's own InitializeComponent, so panelContainer already
			// exists and receives the controls built here.
			InitializeComponent();
			//set param
			frameSave.VariableName = VAR.LabelSave.ToString();
			frameSave.Scope = "CWSAVERESTOREMANAGER";
			chkSave.VariableName = VAR.LabelCheckboxSave.ToString();
			chkSave.Scope = "CWSAVERESTOREMANAGER";
			chkSaveUpload.VariableName = VAR.LabelCheckboxSaveUpload.ToString();
			chkSaveUpload.Scope = "CWSAVERESTOREMANAGER";
			// The upload boxes start disabled and are only enabled while their parent save or
			// restore box is checked.
			chkSaveUpload.Enabled = false;
			chkRestore.VariableName = VAR.LabelCheckboxRestore.ToString();
			chkRestore.Scope = "CWSAVERESTOREMANAGER";
			chkRestoreUpload.VariableName = VAR.LabelCheckboxRestoreUpload.ToString();
			chkRestoreUpload.Scope = "CWSAVERESTOREMANAGER";
			chkRestoreUpload.Enabled = false;
			frameRestore.VariableName = VAR.LabelRestore.ToString();
			frameRestore.Scope = "CWSAVERESTOREMANAGER";
			lblYes.VariableName = VAR.LabelYes.ToString();
			lblYes.Scope = "CWSAVERESTOREMANAGER";
			lblNo.VariableName = VAR.LabelNo.ToString();
			lblNo.Scope = "CWSAVERESTOREMANAGER";
			// Must exist before OnInitialised, which hands this helper to both label observers so
			// their updates reach OnLabelObserverUpdate.
			m_ObserverCallbackHelper = new ObserverCallbackHelper(null, OnLabelObserverUpdate);
		}
		#endregion

		#region ***** Form-inherited methods / overwrites *****

		/// <summary>
		/// Disposes the component
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing ) {
			if(disposing ) {
				if(Dataset != null) {
					// Removes the handler added in OnInitializeDataset, so the Dataset no longer
					// calls back into this disposed control.
					Dataset.OnCurrentLanguageId -= new DelegateOnCurrentLanguageId(Dataset_OnCurrentLanguageId);
				}
				if( components != null ) {
					components.Dispose();
				}
				if (m_ObserverCallbackHelper != null) {
					m_ObserverCallbackHelper.Dispose();
				}
			}
			m_ObserverCallbackHelper = null;

			base.Dispose( disposing );
		}
		#endregion

		#region ***** Initialization *****
		/// <summary>
		/// Initializes the control
		/// </summary>
		private void InitializeComponent() {
			this.frameRestore = new CWGuiControls.GenericControl.BaseGroupBox();
			this.chkRestoreUpload = new CWGuiControls.GenericControl.BaseCheckBox();
			this.chkRestore = new CWGuiControls.GenericControl.BaseCheckBox();
			this.frameSave = new CWGuiControls.GenericControl.BaseGroupBox();
			this.chkSaveUpload = new CWGuiControls.GenericControl.BaseCheckBox();
			this.chkSave = new CWGuiControls.GenericControl.BaseCheckBox();
			this.lblNo = new CWGuiControls.GenericControl.BaseLabel();
			this.lblYes = new CWGuiControls.GenericControl.BaseLabel();

			this.panelContainer.SuspendLayout();
			this.frameRestore.SuspendLayout();
			this.frameSave.SuspendLayout();

			// 
			// panel contaioner
			// 
			this.panelContainer.Controls.Add(lblNo);
			this.panelContainer.Controls.Add(lblYes);
			this.panelContainer.Controls.Add(frameRestore);
			this.panelContainer.Controls.Add(frameSave);
			this.panelContainer.Name = "panelContainer";

			// 
			// frameRestore
			// 
			this.frameRestore.AccessType = SDKTYPELIBLib.enumSDKAccessType.SDK_ACCESS_SDKVARIABLE;
			this.frameRestore.Controls.Add(this.chkRestoreUpload);
			this.frameRestore.Controls.Add(this.chkRestore);
			this.frameRestore.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.Text;
			this.frameRestore.LabelUsage = CWGuiControls.enumSDKLabelUsage.DefaultFromSDK;
			this.frameRestore.Location = new System.Drawing.Point(12, 132);
			this.frameRestore.Name = "frameRestore";
			this.frameRestore.OnlyLabelObserver = true;
			this.frameRestore.Size = new System.Drawing.Size(428, 100);
			this.frameRestore.TabIndex = 2;
			this.frameRestore.TabStop = false;
			this.frameRestore.Text = "#Restore#";
			this.frameRestore.UseValidity = true;
			this.frameRestore.VariableName = "";
			this.frameRestore.WriteValueMode = CWGuiControls.enumWriteValueMode.Stop;
			// 
			// chkRestoreUpload
			// 
			this.chkRestoreUpload.AccessType = SDKTYPELIBLib.enumSDKAccessType.SDK_ACCESS_SDKVARIABLE;
			this.chkRestoreUpload.Enabled = false;
			this.chkRestoreUpload.LabelUsage = CWGuiControls.enumSDKLabelUsage.DefaultFromSDK;
			this.chkRestoreUpload.Location = new System.Drawing.Point(40, 48);
			this.chkRestoreUpload.Name = "chkRestoreUpload";
			this.chkRestoreUpload.OnlyLabelObserver = true;
			this.chkRestoreUpload.ShowToBeWrittenState = false;
			this.chkRestoreUpload.Size = new System.Drawing.Size(376, 40);
			this.chkRestoreUpload.TabIndex = 3;
			this.chkRestoreUpload.Text = "#Download data to device after loading ...#";
			this.chkRestoreUpload.UseHandling = false;
			this.chkRestoreUpload.UseValidity = false;
			this.chkRestoreUpload.VariableName = "";
			this.chkRestoreUpload.CheckedChanged += new System.EventHandler(this.chkRestoreUpload_CheckedChanged);
			// 
			// chkRestore
			// 
			this.chkRestore.AccessType = SDKTYPELIBLib.enumSDKAccessType.SDK_ACCESS_SDKVARIABLE;
			this.chkRestore.LabelUsage = CWGuiControls.enumSDKLabelUsage.DefaultFromSDK;
			this.chkRestore.Location = new System.Drawing.Point(24, 22);
			this.chkRestore.Name = "chkRestore";
			this.chkRestore.OnlyLabelObserver = true;
			this.chkRestore.ShowToBeWrittenState = false;
			this.chkRestore.Size = new System.Drawing.Size(392, 24);
			this.chkRestore.TabIndex = 2;
			this.chkRestore.Text = "#Load data from file to DTM#";
			this.chkRestore.UseHandling = false;
			this.chkRestore.UseValidity = false;
			this.chkRestore.VariableName = "";
			this.chkRestore.CheckedChanged += new System.EventHandler(this.chkRestore_CheckedChanged);
			// 
			// frameSave
			// 
			this.frameSave.AccessType = SDKTYPELIBLib.enumSDKAccessType.SDK_ACCESS_SDKVARIABLE;
			this.frameSave.Controls.Add(this.chkSaveUpload);
			this.frameSave.Controls.Add(this.chkSave);
			this.frameSave.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.Text;
			this.frameSave.LabelUsage = CWGuiControls.enumSDKLabelUsage.DefaultFromSDK;
			this.frameSave.Location = new System.Drawing.Point(12, 12);
			this.frameSave.Name = "frameSave";
			this.frameSave.OnlyLabelObserver = true;
			this.frameSave.Size = new System.Drawing.Size(428, 100);
			this.frameSave.TabIndex = 1;
			this.frameSave.TabStop = false;
			this.frameSave.Text = "#Save#";
			this.frameSave.UseValidity = true;
			this.frameSave.VariableName = "";
			this.frameSave.WriteValueMode = CWGuiControls.enumWriteValueMode.Stop;
			// 
			// chkSaveUpload
			// 
			this.chkSaveUpload.AccessType = SDKTYPELIBLib.enumSDKAccessType.SDK_ACCESS_SDKVARIABLE;
			this.chkSaveUpload.Enabled = false;
			this.chkSaveUpload.LabelUsage = CWGuiControls.enumSDKLabelUsage.DefaultFromSDK;
			this.chkSaveUpload.Location = new System.Drawing.Point(40, 48);
			this.chkSaveUpload.Name = "chkSaveUpload";
			this.chkSaveUpload.OnlyLabelObserver = true;
			this.chkSaveUpload.ShowToBeWrittenState = false;
			this.chkSaveUpload.Size = new System.Drawing.Size(376, 40);
			this.chkSaveUpload.TabIndex = 1;
			this.chkSaveUpload.Text = "#Upload data before saving#";
			this.chkSaveUpload.UseHandling = false;
			this.chkSaveUpload.UseValidity = false;
			this.chkSaveUpload.VariableName = "";
			this.chkSaveUpload.CheckedChanged += new System.EventHandler(this.chkSaveUpload_CheckedChanged);
			// 
			// chkSave
			// 
			this.chkSave.AccessType = SDKTYPELIBLib.enumSDKAccessType.SDK_ACCESS_SDKVARIABLE;
			this.chkSave.LabelUsage = CWGuiControls.enumSDKLabelUsage.DefaultFromSDK;
			this.chkSave.Location = new System.Drawing.Point(24, 24);
			this.chkSave.Name = "chkSave";
			this.chkSave.OnlyLabelObserver = true;
			this.chkSave.ShowToBeWrittenState = false;
			this.chkSave.Size = new System.Drawing.Size(392, 24);
			this.chkSave.TabIndex = 0;
			this.chkSave.Text = "#Save data from DTM to file#";
			this.chkSave.UseHandling = false;
			this.chkSave.UseValidity = false;
			this.chkSave.VariableName = "";
			this.chkSave.CheckedChanged += new System.EventHandler(this.chkSave_CheckedChanged);

			this.lblNo.AccessType = SDKTYPELIBLib.enumSDKAccessType.SDK_ACCESS_SDKVARIABLE;
			this.lblNo.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.Text;
			this.lblNo.LabelUsage = CWGuiControls.enumSDKLabelUsage.DefaultFromSDK;
			this.lblNo.Location = new System.Drawing.Point(16, 252);
			this.lblNo.Name = "lblNo";
			this.lblNo.OnlyLabelObserver = true;
			this.lblNo.Size = new System.Drawing.Size(36, 16);
			this.lblNo.Supplement = "";
			this.lblNo.TabIndex = 6;
			this.lblNo.Text = "#No#";
			this.lblNo.UseValidity = true;
			this.lblNo.VariableName = "";
			this.lblNo.Visible = false;
			this.lblNo.WriteValueMode = CWGuiControls.enumWriteValueMode.Stop;
			// 
			// lblYes
			// 
			this.lblYes.AccessType = SDKTYPELIBLib.enumSDKAccessType.SDK_ACCESS_SDKVARIABLE;
			this.lblYes.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.Text;
			this.lblYes.LabelUsage = CWGuiControls.enumSDKLabelUsage.DefaultFromSDK;
			this.lblYes.Location = new System.Drawing.Point(16, 236);
			this.lblYes.Name = "lblYes";
			this.lblYes.OnlyLabelObserver = true;
			this.lblYes.Size = new System.Drawing.Size(44, 16);
			this.lblYes.Supplement = "";
			this.lblYes.TabIndex = 5;
			this.lblYes.Text = "#Yesr#";
			this.lblYes.UseMnemonic = false;
			this.lblYes.UseValidity = false;
			this.lblYes.VariableName = "";
			this.lblYes.Visible = false;
			this.lblYes.WriteValueMode = CWGuiControls.enumWriteValueMode.Stop;

			// 
			// main
			// 
			this.Name = "ctrlDisplayWizardStep1";
			this.panelContainer.ResumeLayout(false);
			this.frameRestore.ResumeLayout(false);
			this.frameSave.ResumeLayout(false);
		}
		#endregion

		#region ***** private methods *****
		/// <summary>
		/// Example: chkSave checked gives mode Save, the save header and ready true; neither box
		/// checked gives mode Nothing, still the save header, and ready false, which keeps the
		/// wizard from moving on.
		/// </summary>
		private void SetReadyFlag() {
			if(chkSave.Checked) {
				Dataset.SaveRestoreMode = enumSaveRestoreMode.Save;
				SetHeaderText(m_SaveStepStr);
			}else if(chkRestore.Checked) {
				Dataset.SaveRestoreMode = enumSaveRestoreMode.Restore;
				SetHeaderText(m_RestoreStepStr);
			}else {
				Dataset.SaveRestoreMode = enumSaveRestoreMode.Nothing;
				SetHeaderText(m_SaveStepStr);
			}
			SetWizardReadyFlag( chkSave.Checked  || chkRestore.Checked);
		}
		/// <summary>
		/// Updates the control
		/// </summary>
		private void RefreshControl() {
			// While online, both transfer flags are forced to true on every refresh, replacing any
			// earlier choice the user made.
			if(m_Connected) {
				Dataset.SaveUploadFlag = true;
				Dataset.RestoreDownloadFlag = true;
			}
			chkSaveUpload.Enabled = chkSave.Checked;
			chkRestoreUpload.Enabled = chkRestore.Checked;

			// Blocks the save/restore handlers so that loading one box does not clear the other or
			// recompute the mode halfway through. The upload handlers are not guarded, so the next
			// lines also write the same flag values back to Dataset.
			m_ChangeBlocked = true;
			chkSave.Checked = Dataset.SaveRestoreMode == enumSaveRestoreMode.Save;
			chkSaveUpload.Checked = Dataset.SaveUploadFlag;
			chkRestore.Checked = Dataset.SaveRestoreMode == enumSaveRestoreMode.Restore;
			chkRestoreUpload.Checked = Dataset.RestoreDownloadFlag;
			m_ChangeBlocked = false;
			// Recomputes the mode and ready flag once, after every box has been loaded.
			SetReadyFlag();
		}
		#endregion

		#region ***** event handler *****
		private void chkSave_CheckedChanged(object sender, EventArgs e) {
			if(m_ChangeBlocked == false) {
				m_ChangeBlocked = true;
				// Example: with chkRestore checked, checking chkSave sets the block first, so
				// clearing chkRestore fires its handler only to disable chkRestoreUpload.
				// SetReadyFlag then records Save.
				if(chkSave.Checked) {
					chkRestore.Checked = false;
				}
				SetReadyFlag();
				m_ChangeBlocked = false;
			}
			// Runs even while blocked, so the enabled state follows the box during RefreshControl
			// and during the cross-clearing as well.
			chkSaveUpload.Enabled = chkSave.Checked;
		}
		private void chkRestore_CheckedChanged(object sender, EventArgs e) {
			if(!m_ChangeBlocked) {
				m_ChangeBlocked = true;
				if(chkRestore.Checked) {
					chkSave.Checked = false;
				}
				SetReadyFlag();
				m_ChangeBlocked = false;
			}
			chkRestoreUpload.Enabled = chkRestore.Checked;
		}
		private void chkSaveUpload_CheckedChanged(object sender, EventArgs e) {
			Dataset.SaveUploadFlag = chkSaveUpload.Checked;
		}
		private void chkRestoreUpload_CheckedChanged(object sender, EventArgs e) {
			Dataset.RestoreDownloadFlag = chkRestoreUpload.Checked;
		}
		#endregion

		#region ***** overridables *****
		protected override void OnConnectionStatusChange(enumSDKConnectionState iStatus) {
			// Only Online counts as connected. An inactive step does not refresh here; it picks up
			// the new state when RefreshControl runs on its next activation.
			m_Connected = iStatus == enumSDKConnectionState.Online;
			if(ControlActive) { RefreshControl(); }
			base.OnConnectionStatusChange (iStatus);
		}

		protected override void OnInactivateControl() {
			// Adds one summary row when the step is left. Any mode other than Save, including
			// Nothing, records the restore-download line. The value shown is the text of the Yes
			// or No label.
			if(Dataset.SaveRestoreMode == enumSaveRestoreMode.Save) {
				Dataset.AddSummaryEntry(enumSummaryItemType.UpDownload, this.chkSaveUpload.Text, Dataset.SaveUploadFlag ? this.lblYes.Text : this.lblNo.Text);
			}else {
				Dataset.AddSummaryEntry(enumSummaryItemType.UpDownload, this.chkRestoreUpload.Text, Dataset.RestoreDownloadFlag ? this.lblYes.Text : this.lblNo.Text);
			}
		}
		protected override void OnActivateControl() {
			RefreshControl();
			SetReadyFlag();
		}

		protected override void OnInitializeDataset() { 
			// Paired with the removal in Dispose.
			Dataset.OnCurrentLanguageId += new DelegateOnCurrentLanguageId(Dataset_OnCurrentLanguageId);
			base.OnInitializeDataset();
		}
		protected override void OnInitialised() {
			base.OnInitialised();
			// subscribe observer
			m_SDKVariableIdSave = SDKComponentObserverDesc.GetNextId();
			this.ComponentManager.AddComponent(
				m_SDKVariableIdSave.ToString(),
				new CWLabelModuleObserver(
				enumSDKAccessType.SDK_ACCESS_SDKVARIABLE,
				"CWSAVERESTOREMANAGER",
				VAR.DisplayWizardStep1Save.ToString(),
				m_ObserverCallbackHelper,
				m_SDKVariableIdSave,
				enumLabelModuleObserverType.Label));
			// subscribe observer
			m_SDKVariableIdRestore = SDKComponentObserverDesc.GetNextId();
			this.ComponentManager.AddComponent(
				m_SDKVariableIdRestore.ToString(),
				new CWLabelModuleObserver(
				enumSDKAccessType.SDK_ACCESS_SDKVARIABLE,
				"CWSAVERESTOREMANAGER",
				VAR.DisplayWizardStep1Restore.ToString(),
				m_ObserverCallbackHelper,
				m_SDKVariableIdRestore,
				enumLabelModuleObserverType.Label));
		}
		#endregion
		#region ***** event handler *****
		private void Dataset_OnCurrentLanguageId(object source, string langid) {
			SetReadyFlag();
		}
		private void OnLabelObserverUpdate(int iVariable, enumLabelModuleObserverType enObserver, object newValue) {
			// Callbacks may arrive on another thread. BeginInvoke queues the same call on the UI
			// thread and returns at once.
			if(IsDisposed)	{ return; }
			if(InvokeRequired)	{
				BeginInvoke(new OnLabelObserverUpdateDelegate(OnLabelObserverUpdate), new object [] { iVariable, enObserver, newValue });
				return;
			}
			// An id that matches neither field leaves both strings unchanged, but the header is
			// still recomputed.
			if(iVariable == m_SDKVariableIdRestore) {
				m_RestoreStepStr = newValue.ToString();
			}else if(iVariable == m_SDKVariableIdSave) {
				m_SaveStepStr = newValue.ToString();
			}
			SetReadyFlag();
		}
		#endregion

		#region local variables
		/// <summary>
		/// True while code is changing the check boxes itself, so the save/restore handlers skip
		/// their own logic.
		/// </summary>
		private bool m_ChangeBlocked;
		private bool m_Connected;
		private ObserverCallbackHelper m_ObserverCallbackHelper;
		#endregion
		/// <summary>
		/// Stays -1 until OnInitialised assigns the observer ids.
		/// </summary>
		private int m_SDKVariableIdSave = -1;
		private int m_SDKVariableIdRestore = -1;
		/// <summary>
		/// Empty until the matching observer delivers a value, so the header stays blank until
		/// then.
		/// </summary>
		private string m_SaveStepStr = string.Empty;
		private string m_RestoreStepStr = string.Empty;
	}
}
