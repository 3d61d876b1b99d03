/*
 * Shows the last step of a save/restore wizard: it lists the chosen options in a read-only rich
 * text box, picks an information code that also decides whether the wizard may go on, and then
 * tracks a running transfer. Four dataset events are hooked up in OnInitializeDataset and removed
 * again in Dispose. The connection state is cached from OnConnectionStatusChange and combined in
 * UpdateInfo with the dataset's mode, transfer flags and device lock state. UpdateInfo runs when
 * the step is activated, when the connection or lock state changes, and when the transfer becomes
 * active. While the transfer is active, the information label gives way to an action label driven
 * by status events, and the progress bar follows progress events.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using SDKTYPELIBLib;


using CWGuiControls.GenericControl;
using ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Ui.Display
{
	/// <summary>
	/// Wizard step that summarises the chosen save or restore options, blocks the wizard when a
	/// warning applies, and shows status and progress while the transfer runs.
	/// </summary>
	[ComVisibleAttribute(false)]
	public class ctrlDisplayWizardStep4 : ctrlDisplayWizardStepBase
	{
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container		components = null;
		/// <summary>
		/// Read-only summary box, cleared and refilled by OnActivateControl each time the step is
		/// shown.
		/// </summary>
		private System.Windows.Forms.RichTextBox	txtData;
		private CWGuiControls.GenericControl.BaseGroupBox frameInformation;
		private CWGuiControls.GenericControl.BaseLabel lblInfo;
		private CWGuiControls.GenericControl.BaseGroupBox frameStatus;
		/// <summary>
		/// Sits at the same spot as lblInfo, so UpdateInfo moves and narrows lblInfo whenever this
		/// icon is visible.
		/// </summary>
		private System.Windows.Forms.PictureBox picWarning;
		private CWGuiControls.GenericControl.BaseLabel lblStatus;
		private CWGuiControls.GenericControl.BaseGroupBox frameProgress;
		private System.Windows.Forms.ProgressBar prgProgress;
		/// <summary>
		/// Shares its location with lblInfo. UpdateInfo shows one of the two at a time, depending
		/// on whether the transfer is active.
		/// </summary>
		private CWGuiControls.GenericControl.BaseLabel lblActionInfo;
		/// <summary>
		/// frameStepSave and frameStepRestore cover the same 460 by 188 area at 0,0.
		/// OnActivateControl makes only the one for the current mode visible.
		/// </summary>
		private CWGuiControls.GenericControl.BaseGroupBox frameStepSave;
		private CWGuiControls.GenericControl.BaseGroupBox frameStepRestore;
		/// <summary>
		/// Last connection state reported to OnConnectionStatusChange. UpdateInfo reads it to
		/// choose the information text.
		/// </summary>
		private enumSDKConnectionState m_ConnectionState;

		/// <summary>
		/// The base class receives the step's display variable name as the enum member's text.
		/// </summary>
		public ctrlDisplayWizardStep4() : base( VAR.DisplayWizardStep4.ToString() )
		{
			// The fields below stay null until this creates the controls, so every assignment
			// after it depends on this call.
			InitializeComponent();

			// The variable names and scope are set after InitializeComponent because the designer
			// code resets VariableName to an empty string.
			this.frameStepSave.VariableName = VAR.DisplayWizardStep4Save.ToString();
			this.frameStepSave.Scope		= Consts.CSCOPE;

			this.frameStepRestore.VariableName = VAR.DisplayWizardStep4Restore.ToString();
			this.frameStepRestore.Scope		= Consts.CSCOPE;

			this.frameInformation.VariableName	= VAR.LabelInformation.ToString();
			this.frameInformation.Scope			= Consts.CSCOPE;
			// Uses the same variable as its frame. UpdateInfo writes its warning code into this
			// label with SetValue.
			this.lblInfo.VariableName			= VAR.LabelInformation.ToString();
			this.lblInfo.Scope					= Consts.CSCOPE;

			this.frameStatus.VariableName	= VAR.LabelStatus.ToString();
			this.frameStatus.Scope			= Consts.CSCOPE;

			this.frameProgress.VariableName	= VAR.LabelProgress.ToString();
			this.frameProgress.Scope		= Consts.CSCOPE;

			this.lblActionInfo.VariableName	= VAR.LabelActionInformation.ToString();
			this.lblActionInfo.Scope		= Consts.CSCOPE;
		}
		#region Dispose

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				// InitializeComponent never assigns components, so it is still null and this call
				// is skipped.
				if(components != null)
				{
					components.Dispose();
				}
				// Unhooks the handlers added in OnInitializeDataset so the dataset no longer calls
				// into this disposed control.
				if (this.Dataset != null) 
				{ 
					// Removal works with a new delegate, because delegates compare equal when they
					// have the same target and method.
					this.Dataset.OnSaveRestoreStatus		-= new DelegateOnSaveRestoreStatus( this.OnSaveRestoreStatus ); 
					this.Dataset.OnSaveRestoreActiveState	-= new DelegateOnSaveRestoreActiveState( this.OnSaveRestoreActiveState ); 
					this.Dataset.OnProgress					-= new DelegateOnProgress( this.OnProgress ); 
					this.Dataset.OnDeviceLockState			-= new DelegateOnDeviceLockState( this.OnDeviceLockState ); 
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Vom Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden. 
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ctrlDisplayWizardStep4));
			this.frameStepSave = new CWGuiControls.GenericControl.BaseGroupBox();
			this.txtData = new System.Windows.Forms.RichTextBox();
			this.frameInformation = new CWGuiControls.GenericControl.BaseGroupBox();
			this.picWarning = new System.Windows.Forms.PictureBox();
			this.lblInfo = new CWGuiControls.GenericControl.BaseLabel();
			this.lblActionInfo = new CWGuiControls.GenericControl.BaseLabel();
			this.frameStatus = new CWGuiControls.GenericControl.BaseGroupBox();
			this.lblStatus = new CWGuiControls.GenericControl.BaseLabel();
			this.frameProgress = new CWGuiControls.GenericControl.BaseGroupBox();
			this.prgProgress = new System.Windows.Forms.ProgressBar();
			this.frameStepRestore = new CWGuiControls.GenericControl.BaseGroupBox();
			this.frameInformation.SuspendLayout();
			this.frameStatus.SuspendLayout();
			this.frameProgress.SuspendLayout();
			this.SuspendLayout();
			// 
			// frameStepSave
			// 
			this.frameStepSave.AccessType = SDKTYPELIBLib.enumSDKAccessType.enumSDKAccessType_Read;
			this.frameStepSave.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.eBLTNone;
			this.frameStepSave.LabelUsage = CWGuiControls.enumSDKLabelUsage.enSDKLabelUsageValueOnly;
			this.frameStepSave.Location = new System.Drawing.Point(0, 0);
			this.frameStepSave.Name = "frameStepSave";
			this.frameStepSave.OnlyLabelObserver = true;
			this.frameStepSave.Size = new System.Drawing.Size(460, 188);
			this.frameStepSave.TabIndex = 1;
			this.frameStepSave.TabStop = false;
			this.frameStepSave.Text = "#Save/Resore#";
			this.frameStepSave.UseValidity = true;
			this.frameStepSave.VariableName = "";
			this.frameStepSave.WriteValueMode = CWGuiControls.enumWriteValueMode.enWVModeValueSimpleCommand;
			// 
			// txtData
			// 
			this.txtData.Location = new System.Drawing.Point(8, 16);
			this.txtData.Name = "txtData";
			this.txtData.ReadOnly = true;
			this.txtData.Size = new System.Drawing.Size(445, 168);
			this.txtData.TabIndex = 0;
			this.txtData.TabStop = false;
			this.txtData.Text = "";
			// 
			// frameInformation
			// 
			this.frameInformation.AccessType = SDKTYPELIBLib.enumSDKAccessType.enumSDKAccessType_Read;
			this.frameInformation.Controls.Add(this.picWarning);
			this.frameInformation.Controls.Add(this.lblInfo);
			this.frameInformation.Controls.Add(this.lblActionInfo);
			this.frameInformation.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.eBLTNone;
			this.frameInformation.LabelUsage = CWGuiControls.enumSDKLabelUsage.enSDKLabelUsageValueOnly;
			this.frameInformation.Location = new System.Drawing.Point(0, 189);
			this.frameInformation.Name = "frameInformation";
			this.frameInformation.OnlyLabelObserver = true;
			this.frameInformation.Size = new System.Drawing.Size(460, 42);
			this.frameInformation.TabIndex = 2;
			this.frameInformation.TabStop = false;
			this.frameInformation.Text = "#Information#";
			this.frameInformation.UseValidity = true;
			this.frameInformation.VariableName = "";
			this.frameInformation.WriteValueMode = CWGuiControls.enumWriteValueMode.enWVModeValueSimpleCommand;
			// 
			// picWarning
			// 
			this.picWarning.Image = ((System.Drawing.Image)(resources.GetObject("picWarning.Image")));
			this.picWarning.Location = new System.Drawing.Point(8, 17);
			this.picWarning.Name = "picWarning";
			this.picWarning.Size = new System.Drawing.Size(16, 16);
			this.picWarning.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.picWarning.TabIndex = 2;
			this.picWarning.TabStop = false;
			this.picWarning.Visible = false;
			// 
			// lblInfo
			// 
			this.lblInfo.AccessType = SDKTYPELIBLib.enumSDKAccessType.enumSDKAccessType_Read;
			this.lblInfo.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.eBLTSDKToolTip;
			this.lblInfo.LabelUsage = CWGuiControls.enumSDKLabelUsage.enSDKLabelUsageValueOnly;
			this.lblInfo.Location = new System.Drawing.Point(8, 17);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.OnlyLabelObserver = true;
			this.lblInfo.Size = new System.Drawing.Size(440, 16);
			this.lblInfo.Supplement = "";
			this.lblInfo.TabIndex = 1;
			this.lblInfo.UseValidity = false;
			this.lblInfo.VariableName = "";
			this.lblInfo.WriteValueMode = CWGuiControls.enumWriteValueMode.enWVModeValueSimpleCommand;
			// 
			// lblActionInfo
			// 
			this.lblActionInfo.AccessType = SDKTYPELIBLib.enumSDKAccessType.enumSDKAccessType_Read;
			this.lblActionInfo.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.eBLTSDKToolTip;
			this.lblActionInfo.LabelUsage = CWGuiControls.enumSDKLabelUsage.enSDKLabelUsageValueOnly;
			this.lblActionInfo.Location = new System.Drawing.Point(8, 17);
			this.lblActionInfo.Name = "lblActionInfo";
			this.lblActionInfo.OnlyLabelObserver = true;
			this.lblActionInfo.Size = new System.Drawing.Size(440, 16);
			this.lblActionInfo.Supplement = "";
			this.lblActionInfo.TabIndex = 3;
			this.lblActionInfo.UseValidity = false;
			this.lblActionInfo.VariableName = "";
			this.lblActionInfo.Visible = false;
			this.lblActionInfo.WriteValueMode = CWGuiControls.enumWriteValueMode.enWVModeValueSimpleCommand;
			// 
			// frameStatus
			// 
			this.frameStatus.AccessType = SDKTYPELIBLib.enumSDKAccessType.enumSDKAccessType_Read;
			this.frameStatus.Controls.Add(this.lblStatus);
			this.frameStatus.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.eBLTNone;
			this.frameStatus.LabelUsage = CWGuiControls.enumSDKLabelUsage.enSDKLabelUsageValueOnly;
			this.frameStatus.Location = new System.Drawing.Point(0, 234);
			this.frameStatus.Name = "frameStatus";
			this.frameStatus.OnlyLabelObserver = true;
			this.frameStatus.Size = new System.Drawing.Size(460, 44);
			this.frameStatus.TabIndex = 3;
			this.frameStatus.TabStop = false;
			this.frameStatus.Text = "#Status#";
			this.frameStatus.UseValidity = true;
			this.frameStatus.VariableName = "";
			this.frameStatus.WriteValueMode = CWGuiControls.enumWriteValueMode.enWVModeValueSimpleCommand;
			// 
			// lblStatus
			// 
			this.lblStatus.AccessType = SDKTYPELIBLib.enumSDKAccessType.enumSDKAccessType_ReadWrite;
			this.lblStatus.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.eBLTSDKToolTip;
			this.lblStatus.LabelUsage = CWGuiControls.enumSDKLabelUsage.enSDKLabelUsageValueOnly;
			this.lblStatus.Location = new System.Drawing.Point(8, 18);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(440, 16);
			this.lblStatus.Supplement = "";
			this.lblStatus.TabIndex = 1;
			this.lblStatus.UseValidity = true;
			this.lblStatus.VariableName = "";
			this.lblStatus.WriteValueMode = CWGuiControls.enumWriteValueMode.enWVModeValueSimpleCommand;
			// 
			// frameProgress
			// 
			this.frameProgress.AccessType = SDKTYPELIBLib.enumSDKAccessType.enumSDKAccessType_Read;
			this.frameProgress.Controls.Add(this.prgProgress);
			this.frameProgress.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.eBLTNone;
			this.frameProgress.LabelUsage = CWGuiControls.enumSDKLabelUsage.enSDKLabelUsageValueOnly;
			this.frameProgress.Location = new System.Drawing.Point(0, 280);
			this.frameProgress.Name = "frameProgress";
			this.frameProgress.OnlyLabelObserver = true;
			this.frameProgress.Size = new System.Drawing.Size(460, 44);
			this.frameProgress.TabIndex = 4;
			this.frameProgress.TabStop = false;
			this.frameProgress.Text = "#Progress#";
			this.frameProgress.UseValidity = true;
			this.frameProgress.VariableName = "";
			this.frameProgress.WriteValueMode = CWGuiControls.enumWriteValueMode.enWVModeValueSimpleCommand;
			// 
			// prgProgress
			// 
			this.prgProgress.Location = new System.Drawing.Point(8, 20);
			this.prgProgress.Name = "prgProgress";
			this.prgProgress.Size = new System.Drawing.Size(444, 16);
			this.prgProgress.TabIndex = 0;
			this.prgProgress.Visible = false;
			// 
			// frameStepRestore
			// 
			this.frameStepRestore.AccessType = SDKTYPELIBLib.enumSDKAccessType.enumSDKAccessType_Read;
			this.frameStepRestore.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.eBLTNone;
			this.frameStepRestore.LabelUsage = CWGuiControls.enumSDKLabelUsage.enSDKLabelUsageValueOnly;
			this.frameStepRestore.Location = new System.Drawing.Point(0, 0);
			this.frameStepRestore.Name = "frameStepRestore";
			this.frameStepRestore.OnlyLabelObserver = true;
			this.frameStepRestore.Size = new System.Drawing.Size(460, 188);
			this.frameStepRestore.TabIndex = 5;
			this.frameStepRestore.TabStop = false;
			this.frameStepRestore.Text = "#Save/Resore#";
			this.frameStepRestore.UseValidity = true;
			this.frameStepRestore.VariableName = "";
			this.frameStepRestore.Visible = false;
			this.frameStepRestore.WriteValueMode = CWGuiControls.enumWriteValueMode.enWVModeValueSimpleCommand;
			// 
			// ctrlDisplayWizardStep4
			// 
			this.Controls.Add(this.frameProgress);
			this.Controls.Add(this.frameStatus);
			this.Controls.Add(this.frameInformation);
			this.Controls.Add(this.txtData);
			this.Controls.Add(this.frameStepSave);
			this.Controls.Add(this.frameStepRestore);
			this.Name = "ctrlDisplayWizardStep4";
			this.frameInformation.ResumeLayout(false);
			this.frameStatus.ResumeLayout(false);
			this.frameProgress.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region private Methoden
		/// <summary>
		/// Appends a bold headline and then its entry, indented 16 pixels, to the end of txtData.
		/// Nothing is added when the dataset returns no item for this type.
		/// </summary>
		private void AddDataEntry( enumSummaryItemType summaryitemtype )
		{
			clsSummaryItem		summaryitem = null;
			
			summaryitem = this.Dataset.GetSummaryItem( summaryitemtype );
			if ( summaryitem != null )
			{
				// Moves the caret to the end so the new font and indent apply only to the appended
				// text.
				txtData.Select( txtData.Text.Length, 0 );
				// These font and indent settings apply to the empty selection at the end, so
				// SelectedText inserts the headline bold and flush left.
				txtData.SelectionFont = new Font( txtData.Font, FontStyle.Bold );
				txtData.SelectionIndent = 0;
				txtData.SelectedText = summaryitem.Headline + "\n";
			
				this.txtData.Select( txtData.Text.Length, 0 );
				txtData.SelectionFont = new Font( txtData.Font, FontStyle.Regular );
				txtData.SelectionIndent = 16;
				this.txtData.SelectedText = summaryitem.Entry + "\n"; 
			}
		}
		
		/// <summary>
		/// Picks a code for lblInfo and enables the wizard only when the code is not negative.
		/// </summary>
		private void UpdateInfo()
		{
			// 0 is the neutral code. Traced: connected gives 1. Connected restore with download
			// gives -2 if the lock state is unknown and -3 if locked. Not connected with a
			// requested upload or download gives -1. Otherwise it stays 0.
			int		warnval = 0;
			
			if ( this.Dataset.SaveRestoreActiveState == enumSaveRestoreActiveState.Inactive )
			{
				if ( this.m_ConnectionState == enumSDKConnectionState.enConnConnected )
				{
					warnval = 1;
					if ( ( this.Dataset.SaveRestoreMode == enumSaveRestoreMode.Restore ) && this.Dataset.RestoreDownloadFlag )
					{
						// A lock state of -1 means the state is not known yet, so a restore to the
						// device is not allowed.
						if ( this.Dataset.DeviceLockState == -1 )
						{
							warnval = -2;
						}
						else if ( ( this.Dataset.DeviceLockState != Configuration.StatusLockingEnumIdUnlocked ) && ( this.Dataset.DeviceLockState != Configuration.StatusLockingEnumIdUnlockedService ) )
						{
							warnval = -3;
						}
					}
				}
				else if ( this.Dataset != null )
				{
					if ( this.Dataset.SaveRestoreMode == enumSaveRestoreMode.Save )
					{
						if ( this.Dataset.SaveUploadFlag )
						{
							warnval = -1;
						}
					}
					else
					{
						if ( this.Dataset.RestoreDownloadFlag )
						{
							warnval = -1;
						}
					}
				}
				
				this.lblActionInfo.Visible	= false;
				this.lblInfo.Visible		= true;
				// Any negative code, for example -3, blocks the wizard, while 0 and 1 let it go
				// on.
				this.SetWizardReadyFlag( warnval >= 0 );
				this.lblInfo.SetValue( warnval );
				// With picWarning at Left 8 and Width 16 inside a frame 460 wide, the label moves
				// to 26 and its width becomes 460-16-16-2 = 426. Without the warning, it is 8 and
				// 444.
				if ( warnval < 0 )
				{
					this.picWarning.Visible		= true;
					this.lblInfo.Left			= this.picWarning.Left + this.picWarning.Width + 2;
					this.lblInfo.Width			= this.frameInformation.Width - 2 * this.picWarning.Left - this.picWarning.Width - 2;
				}
				else
				{
					this.picWarning.Visible		= false;
					this.lblInfo.Left			= this.picWarning.Left;
					this.lblInfo.Width			= this.frameInformation.Width - 2 * this.picWarning.Left;
				}
			}
			else
			{
				// While the transfer is active, the wizard-ready flag is left as it was and only
				// the action label is shown.
				this.picWarning.Visible		= false;
				this.lblInfo.Visible		= false;
				this.lblActionInfo.Visible	= true;
			}
		}
		#endregion

		#region protected Methoden überschrieben
		/// <summary>
		/// Rebuilds the summary each time the step is shown, so values changed in earlier steps are
		/// picked up.
		/// </summary>
		protected override void OnActivateControl() 
		{
			// Clearing first keeps repeated activations from adding the entries a second time.
			this.txtData.Text = "";

			// These calls set the order of the summary. Items the dataset does not return for the
			// current mode are skipped.
			this.AddDataEntry( enumSummaryItemType.File );
			this.AddDataEntry( enumSummaryItemType.DatasetDtm );
			this.AddDataEntry( enumSummaryItemType.DownloadMode );
			this.AddDataEntry( enumSummaryItemType.DatasetFile );
			this.AddDataEntry( enumSummaryItemType.UpDownload );
			
		    if ( this.Dataset.SaveRestoreMode == enumSaveRestoreMode.Restore )
		    {
			    this.frameStepSave.Visible		= false;
			    this.frameStepRestore.Visible	= true;
		    }
		    else
		    {
			    this.frameStepSave.Visible		= true;
			    this.frameStepRestore.Visible	= false;
		    }

			// Both step frames sit at 0,0 under the text box. Bringing txtData to the front keeps
			// the summary visible.
			this.txtData.BringToFront();
			
			this.UpdateInfo();
			
			// Progress is hidden and reset here. It appears again only when the transfer becomes
			// active.
			this.prgProgress.Visible = false;
			this.Dataset.Progress = 0;
		}
		#endregion

		#region protected Methoden
		protected override void OnInitializeDataset()
		{
			base.OnInitializeDataset();

			Dataset.OnSaveRestoreStatus		+= new DelegateOnSaveRestoreStatus( this.OnSaveRestoreStatus );
			Dataset.OnSaveRestoreActiveState	+= new DelegateOnSaveRestoreActiveState( this.OnSaveRestoreActiveState );
			Dataset.OnProgress					+= new DelegateOnProgress( this.OnProgress );
			// These four handlers match the four removed in Dispose.
			Dataset.OnDeviceLockState			+= new DelegateOnDeviceLockState( this.OnDeviceLockState );
		}
		protected override void OnConnectionStatusChange( enumSDKConnectionState iStatus )
		{
			// The state must be stored before UpdateInfo runs, because UpdateInfo reads it.
			this.m_ConnectionState = iStatus;
			UpdateInfo();
			// The base class is notified only after the cached state and the labels have been
			// updated.
			base.OnConnectionStatusChange( iStatus );
		}
		protected override void OnInitializeConfiguration()
		{
			// The status label follows the configured variable, so this must run before the base
			// class initialises the configuration.
			this.lblStatus.VariableName = this.Configuration.LastUdlStatusVariable;
			this.lblStatus.LabelType	= CWGuiControls.GenericControl.EnumBaseLabelType.eBLTSDKToolTip;
			
			base.OnInitializeConfiguration();
		}
		#endregion

		#region private eigenschaftsbezogenen Methoden

		private void OnSaveRestoreStatus(object source, enumSaveRestoreStatus newstate)
		{
			// The enum value is passed as an int. The label's text is looked up by that number.
			this.lblActionInfo.SetValue( (int)newstate );
		}

		private void OnSaveRestoreActiveState(object source, enumSaveRestoreActiveState newstate)
		{
			// Only the change to Active is handled here. Labels and the progress bar stay as they
			// are until the next call to OnActivateControl or UpdateInfo.
			if ( newstate == enumSaveRestoreActiveState.Active )
			{
				// Switches the labels before the progress bar is shown.
				this.UpdateInfo();//has to be called before beein visible
				this.prgProgress.Visible = true;
			}
		}

		private void OnProgress(object source, int progress)
		{
			// ProgressBar.Value throws ArgumentOutOfRangeException for values outside Minimum to
			// Maximum, which is 0 to 100 by default.
			this.prgProgress.Value = progress;
			// Repaints at once, so the bar advances during a long transfer.
			this.Refresh();
		}
		
		private void OnDeviceLockState(object source, int lockstate)
		{
			// The lockstate argument is not used. UpdateInfo reads Dataset.DeviceLockState itself.
			this.UpdateInfo();
		}

		#endregion
	}
}
