using System.Windows.Forms;
using CWGuiControls.GenericControl;
using System.ComponentModel;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Ui.Display
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class ctrlDisplayWizardStep3Save : ctrlDisplayWizardStep
    {
        #region Variables

        private CWGuiControls.GenericControl.BaseLabel lblBackupInfo;
        private System.ComponentModel.Container components;

        #endregion Variables

		#region Constructor and Destructor

        public ctrlDisplayWizardStep3Save() : base(VAR.DisplayWizardStep3Save.ToString(), VAR.LabelStep3SaveInfo.ToString(), true)
        {
            // InitializeComponent creates lblBackupInfo, so it has to run before the lines below
            // set the label's ids.
            InitializeComponent();

            // init the ids
            this.lblBackupInfo.VariableName = VAR.LabelBackupInfo.ToString();
            this.lblBackupInfo.Scope = "CWSAVERESTOREMANAGER";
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
            this.panelContainer.SuspendLayout();
            // 
            // panelContainer
            // 
            this.panelContainer.Controls.Add( this.lblBackupInfo );
            this.panelContainer.Name = "panelContainer";
            // 
            // lblBackupInfo
            // 
            this.lblBackupInfo.AccessType = SDKTYPELIBLib.enumSDKAccessType.READANDWRITE;
            this.lblBackupInfo.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.NONE;
            this.lblBackupInfo.LabelUsage = CWGuiControls.enumSDKLabelUsage.NONE;
            this.lblBackupInfo.Location = new System.Drawing.Point( 28, 0 );
            this.lblBackupInfo.Name = "lblBackupInfo";
            this.lblBackupInfo.OnlyLabelObserver = true;
            this.lblBackupInfo.Size = new System.Drawing.Size( 392, 32 );
            this.lblBackupInfo.Supplement = "";
            this.lblBackupInfo.TabIndex = 1;
            this.lblBackupInfo.Text = "#Backup (contains all parameters to restore the device completely inc. sensor, calibration data, serial number)#";
            this.lblBackupInfo.UseValidity = true;
            this.lblBackupInfo.VariableName = "";
            this.lblBackupInfo.WriteValueMode = CWGuiControls.enumWriteValueMode.WRITEVALUE;
            // 
            // ctrlDisplayWizardStep3Save
            // 
            this.Name = "ctrlDisplayWizardStep3Save";
            this.panelContainer.ResumeLayout( false );
        }
        #endregion Component Designer generated code

        #region Inherited Members

        protected override void OnActivateControl()
        {
            // Nothing on this step needs input, so it reports the wizard ready as soon as it is
            // shown.
            SetWizardReadyFlag( true );
        }

        protected override void OnInactivateControl()
        {
            // Leaving the step records the backup text in the summary; the download mode and
            // dataset file entries are added with empty text.
            Dataset.AddSummaryEntry( Bo.Data.enumSummaryItemType.DatasetDtm, InfoText, this.lblBackupInfo.Text );
            Dataset.AddSummaryEntry( Bo.Data.enumSummaryItemType.DownloadMode, "", "" );
            Dataset.AddSummaryEntry( Bo.Data.enumSummaryItemType.DatasetFile, "", "" );
        }

        #endregion Inherited Members
    }
}
