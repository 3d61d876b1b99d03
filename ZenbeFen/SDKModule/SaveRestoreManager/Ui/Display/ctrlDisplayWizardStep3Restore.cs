using System.Windows.Forms;
using System.ComponentModel;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Ui.Display
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class ctrlDisplayWizardStep3Restore : ctrlDisplayWizardStep
    {
		#region Variables

        private System.ComponentModel.Container components;

        private CWGuiControls.GenericControl.BaseLabel lblBackupInfo;
        private CWGuiControls.GenericControl.BaseLabel lblRestoreInfo;
        
        private System.Windows.Forms.Panel panelDownloadMode; 
        private CWGuiControls.GenericControl.BaseLabel lblDownloadMode;
        private CWGuiControls.GenericControl.BaseRadioButton rdDownloadMode1;
        private CWGuiControls.GenericControl.BaseRadioButton rdDownloadMode0;

        private System.Windows.Forms.Panel panelDataset;
        private CWGuiControls.GenericControl.BaseLabel lblDataSetSelection;
        private CWGuiControls.GenericControl.BaseComboBox cmbDatasetSelection;

        private CWGuiControls.GenericControl.BaseLabel lblRestoreFileInfo;
        
        #endregion Variables

		#region Constructor and Destructor

        public ctrlDisplayWizardStep3Restore() : base(VAR.DisplayWizardStep3Restore.ToString(), VAR.LabelStep3RestoreInfo.ToString(), true)
        {
            // InitializeComponent must run first, because it assigns "" to every VariableName set
            // below.
            InitializeComponent();

            // init the ids
            this.lblBackupInfo.VariableName = VAR.LabelBackupInfo.ToString();
            this.lblBackupInfo.Scope = "CWSAVERESTOREMANAGER";

            this.lblRestoreInfo.VariableName = VAR.LabelRestoreInfo.ToString();
            this.lblRestoreInfo.Scope = "CWSAVERESTOREMANAGER";

            this.lblRestoreFileInfo.VariableName = VAR.LabelRestoreFileInfo.ToString();
            this.lblRestoreFileInfo.Scope = "CWSAVERESTOREMANAGER";
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                this.components.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion Constructor and Destructor

		#region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblBackupInfo = new CWGuiControls.GenericControl.BaseLabel();
            this.lblRestoreInfo = new CWGuiControls.GenericControl.BaseLabel();
            this.lblRestoreFileInfo = new CWGuiControls.GenericControl.BaseLabel();
            this.panelDownloadMode = new System.Windows.Forms.Panel();
            this.rdDownloadMode0 = new CWGuiControls.GenericControl.BaseRadioButton();
            this.rdDownloadMode1 = new CWGuiControls.GenericControl.BaseRadioButton();
            this.lblDownloadMode = new CWGuiControls.GenericControl.BaseLabel();
            this.panelDataset = new System.Windows.Forms.Panel();
            this.cmbDatasetSelection = new CWGuiControls.GenericControl.BaseComboBox();
            this.lblDataSetSelection = new CWGuiControls.GenericControl.BaseLabel();
            this.panelContainer.SuspendLayout();
            this.panelDownloadMode.SuspendLayout();
            this.panelDataset.SuspendLayout();
            // 
            // panelContainer
            // 
            this.panelContainer.Controls.Add( this.panelDataset );
            this.panelContainer.Controls.Add( this.panelDownloadMode );
            this.panelContainer.Controls.Add( this.lblRestoreInfo );
            this.panelContainer.Controls.Add( this.lblRestoreFileInfo );
            this.panelContainer.Controls.Add( this.lblBackupInfo );
            this.panelContainer.Name = "panelContainer";
            // 
            // lblBackupInfo
            // 
            this.lblBackupInfo.AccessType = SDKTYPELIBLib.enumSDKAccessType.READANDWRITE;
            this.lblBackupInfo.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.NONE;
            this.lblBackupInfo.LabelUsage = CWGuiControls.enumSDKLabelUsage.NONE;
            this.lblBackupInfo.Location = new System.Drawing.Point( 24, 68 );
            this.lblBackupInfo.Name = "lblBackupInfo";
            this.lblBackupInfo.OnlyLabelObserver = true;
            this.lblBackupInfo.Size = new System.Drawing.Size( 392, 32 );
            this.lblBackupInfo.Supplement = "";
            this.lblBackupInfo.TabIndex = 2;
            this.lblBackupInfo.Text = "#Backup (contains all parameters to restore the device completely inc. sensor, calibration data, serial number)#";
            this.lblBackupInfo.UseValidity = true;
            this.lblBackupInfo.VariableName = "";
            this.lblBackupInfo.Visible = false;
            this.lblBackupInfo.WriteValueMode = CWGuiControls.enumWriteValueMode.WRITEVALUE;
            // 
            // lblRestoreInfo
            // 
            this.lblRestoreInfo.AccessType = SDKTYPELIBLib.enumSDKAccessType.READANDWRITE;
            this.lblRestoreInfo.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.NONE;
            this.lblRestoreInfo.LabelUsage = CWGuiControls.enumSDKLabelUsage.NONE;
            this.lblRestoreInfo.Location = new System.Drawing.Point( 24, 128 );
            this.lblRestoreInfo.Name = "lblRestoreInfo";
            this.lblRestoreInfo.OnlyLabelObserver = true;
            this.lblRestoreInfo.Size = new System.Drawing.Size( 392, 32 );
            this.lblRestoreInfo.Supplement = "";
            this.lblRestoreInfo.TabIndex = 5;
            this.lblRestoreInfo.Text = "#Backup (contains all parameters to restore the device completely inc. sensor, calibration data, serial number)#";
            this.lblRestoreInfo.UseValidity = false;
            this.lblRestoreInfo.VariableName = "";
            this.lblRestoreInfo.Visible = false;
            this.lblRestoreInfo.WriteValueMode = CWGuiControls.enumWriteValueMode.WRITEVALUE;
            // 
            // lblRestoreFileInfo
            // 
            this.lblRestoreFileInfo.AccessType = SDKTYPELIBLib.enumSDKAccessType.READANDWRITE;
            this.lblRestoreFileInfo.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.NONE;
            this.lblRestoreFileInfo.LabelUsage = CWGuiControls.enumSDKLabelUsage.NONE;
            this.lblRestoreFileInfo.Location = new System.Drawing.Point( 12, 104 );
            this.lblRestoreFileInfo.Name = "lblRestoreFileInfo";
            this.lblRestoreFileInfo.OnlyLabelObserver = true;
            this.lblRestoreFileInfo.Size = new System.Drawing.Size( 392, 16 );
            this.lblRestoreFileInfo.Supplement = "";
            this.lblRestoreFileInfo.TabIndex = 4;
            this.lblRestoreFileInfo.Text = "#Active Data Set in the import file#";
            this.lblRestoreFileInfo.UseValidity = false;
            this.lblRestoreFileInfo.VariableName = "";
            this.lblRestoreFileInfo.Visible = false;
            this.lblRestoreFileInfo.WriteValueMode = CWGuiControls.enumWriteValueMode.WRITEVALUE;
            // 
            // panelDownloadMode
            // 
            this.panelDownloadMode.Controls.Add( this.rdDownloadMode0 );
            this.panelDownloadMode.Controls.Add( this.rdDownloadMode1 );
            this.panelDownloadMode.Controls.Add( this.lblDownloadMode );
            this.panelDownloadMode.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelDownloadMode.Location = new System.Drawing.Point( 0, 204 );
            this.panelDownloadMode.Name = "panelDownloadMode";
            this.panelDownloadMode.Size = new System.Drawing.Size( 452, 68 );
            this.panelDownloadMode.TabIndex = 6;
            // 
            // rdDownloadMode0
            // 
            this.rdDownloadMode0.AccessType = SDKTYPELIBLib.enumSDKAccessType.READANDWRITE;
            this.rdDownloadMode0.CheckValue = 0;
            this.rdDownloadMode0.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.LEFT;
            this.rdDownloadMode0.LabelUsage = CWGuiControls.enumSDKLabelUsage.NONE;
            this.rdDownloadMode0.Location = new System.Drawing.Point( 24, 28 );
            this.rdDownloadMode0.Name = "rdDownloadMode0";
            this.rdDownloadMode0.ShowToBeWrittenState = false;
            this.rdDownloadMode0.Size = new System.Drawing.Size( 380, 16 );
            this.rdDownloadMode0.TabIndex = 1;
            this.rdDownloadMode0.Text = "#smooth#";
            this.rdDownloadMode0.UseValidity = true;
            this.rdDownloadMode0.VariableName = "";
            this.rdDownloadMode0.WriteValueMode = CWGuiControls.enumWriteValueMode.WRITEVALUE;
            // 
            // rdDownloadMode1
            // 
            this.rdDownloadMode1.AccessType = SDKTYPELIBLib.enumSDKAccessType.READANDWRITE;
            this.rdDownloadMode1.CheckValue = 0;
            this.rdDownloadMode1.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.LEFT;
            this.rdDownloadMode1.LabelUsage = CWGuiControls.enumSDKLabelUsage.NONE;
            this.rdDownloadMode1.Location = new System.Drawing.Point( 24, 48 );
            this.rdDownloadMode1.Name = "rdDownloadMode1";
            this.rdDownloadMode1.ShowToBeWrittenState = false;
            this.rdDownloadMode1.Size = new System.Drawing.Size( 380, 16 );
            this.rdDownloadMode1.TabIndex = 2;
            this.rdDownloadMode1.Text = "#strict#";
            this.rdDownloadMode1.UseValidity = true;
            this.rdDownloadMode1.VariableName = "";
            this.rdDownloadMode1.WriteValueMode = CWGuiControls.enumWriteValueMode.WRITEVALUE;
            // 
            // lblDownloadMode
            // 
            this.lblDownloadMode.AccessType = SDKTYPELIBLib.enumSDKAccessType.READANDWRITE;
            this.lblDownloadMode.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.NONE;
            this.lblDownloadMode.LabelUsage = CWGuiControls.enumSDKLabelUsage.NONE;
            this.lblDownloadMode.Location = new System.Drawing.Point( 16, 8 );
            this.lblDownloadMode.Name = "lblDownloadMode";
            this.lblDownloadMode.OnlyLabelObserver = true;
            this.lblDownloadMode.Size = new System.Drawing.Size( 392, 16 );
            this.lblDownloadMode.Supplement = "";
            this.lblDownloadMode.TabIndex = 5;
            this.lblDownloadMode.Text = "#DownloadMode#";
            this.lblDownloadMode.UseValidity = true;
            this.lblDownloadMode.VariableName = "";
            this.lblDownloadMode.WriteValueMode = CWGuiControls.enumWriteValueMode.WRITEVALUE;
            // 
            // panelDataset
            // 
            this.panelDataset.Controls.Add( this.cmbDatasetSelection );
            this.panelDataset.Controls.Add( this.lblDataSetSelection );
            this.panelDataset.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelDataset.Location = new System.Drawing.Point( 0, 0 );
            this.panelDataset.Name = "panelDataset";
            this.panelDataset.Size = new System.Drawing.Size( 452, 32 );
            this.panelDataset.TabIndex = 7;
            // 
            // cmbDatasetSelection
            // 
            this.cmbDatasetSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDatasetSelection.ItemVariable = "";
            this.cmbDatasetSelection.Location = new System.Drawing.Point( 136, 6 );
            this.cmbDatasetSelection.Name = "cmbDatasetSelection";
            this.cmbDatasetSelection.ReadOnlyBackColor = System.Drawing.Color.Empty;
            this.cmbDatasetSelection.Scope = "GLOBAL";
            this.cmbDatasetSelection.ShowEnumItems = CWGuiControls.GenericControl.enumSDKShowEnumItems.INDEXANDVALUE;
            this.cmbDatasetSelection.ShowToBeWrittenState = false;
            this.cmbDatasetSelection.Size = new System.Drawing.Size( 264, 21 );
            this.cmbDatasetSelection.TabIndex = 0;
            this.cmbDatasetSelection.WriteValueMode = CWGuiControls.enumWriteValueMode.WRITEVALUE;
            // 
            // lblDataSetSelection
            // 
            this.lblDataSetSelection.AccessType = SDKTYPELIBLib.enumSDKAccessType.READANDWRITE;
            this.lblDataSetSelection.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.NONE;
            this.lblDataSetSelection.LabelUsage = CWGuiControls.enumSDKLabelUsage.NONE;
            this.lblDataSetSelection.Location = new System.Drawing.Point( 16, 8 );
            this.lblDataSetSelection.Name = "lblDataSetSelection";
            this.lblDataSetSelection.OnlyLabelObserver = true;
            this.lblDataSetSelection.Size = new System.Drawing.Size( 116, 16 );
            this.lblDataSetSelection.Supplement = "";
            this.lblDataSetSelection.TabIndex = 6;
            this.lblDataSetSelection.Text = "#DatasetSelection#";
            this.lblDataSetSelection.UseValidity = true;
            this.lblDataSetSelection.VariableName = "";
            this.lblDataSetSelection.WriteValueMode = CWGuiControls.enumWriteValueMode.WRITEVALUE;
            // 
            // ctrlDisplayWizardStep3Restore
            // 
            this.Name = "ctrlDisplayWizardStep3Restore";
            this.panelContainer.ResumeLayout( false );
            this.panelDownloadMode.ResumeLayout( false );
            this.panelDataset.ResumeLayout( false );
        }
        #endregion Component Designer generated code

        #region Inherited Members

        protected override void OnActivateControl()
        {
            // Needs both the dataset's download flag and a configured mode variable.
            // OnInactivateControl checks the same condition, so keep the two in step.
            this.panelDownloadMode.Visible = Dataset.RestoreDownloadFlag && Configuration.DownloadModeVariable != "";

            SetWizardReadyFlag( true );
        }

        protected override void OnInactivateControl()
        {
            // The summary records the combo box's display text, not the selected value.
            Dataset.AddSummaryEntry( Bo.Data.enumSummaryItemType.DatasetDtm, this.lblDataSetSelection.Text, this.cmbDatasetSelection.Text );

            if ( Dataset.RestoreDownloadFlag && Configuration.DownloadModeVariable != "" )
            {
                // Anything other than smooth is reported as strict, including when neither button
                // is checked.
                if ( this.rdDownloadMode0.Checked )
                {
                    Dataset.AddSummaryEntry( Bo.Data.enumSummaryItemType.DownloadMode, this.lblDownloadMode.Text, this.rdDownloadMode0.Text );
                }
                else
                {
                    Dataset.AddSummaryEntry( Bo.Data.enumSummaryItemType.DownloadMode, this.lblDownloadMode.Text, this.rdDownloadMode1.Text );
                }
            }
            else
            {
                // The DownloadMode entry is still written, with empty texts, when the panel is
                // hidden.
                Dataset.AddSummaryEntry( Bo.Data.enumSummaryItemType.DownloadMode, "", "" );
            }
        }

        protected override void OnInitializeConfiguration()
        {
            // This considers the configuration only; OnActivateControl narrows it further with the
            // dataset's download flag.
            this.panelDownloadMode.Visible = Configuration.DownloadModeVariable != "";

            if ( Configuration.DownloadModeVariable != "" )
            {
                this.lblDownloadMode.VariableName = Configuration.DownloadModeVariable;
                this.rdDownloadMode0.VariableName = Configuration.DownloadModeVariable;
                this.rdDownloadMode1.VariableName = Configuration.DownloadModeVariable;
                // The configured enum ids replace the designer's CheckValue of 0 on both buttons.
                this.rdDownloadMode0.CheckValue = Configuration.DownloadModeEnumIdSmooth;
                this.rdDownloadMode1.VariableName = Configuration.DownloadModeVariable;
                this.rdDownloadMode1.CheckValue = Configuration.DownloadModeEnumIdStrict;
            }

            // The data set selection is bound even when the configured variable is empty.
            this.lblDataSetSelection.VariableName = Configuration.DataSetSelectionVariable;
            this.cmbDatasetSelection.VariableName = Configuration.DataSetSelectionVariable;

            base.OnInitializeConfiguration();
        }


        #endregion Inherited Members
    }
}
