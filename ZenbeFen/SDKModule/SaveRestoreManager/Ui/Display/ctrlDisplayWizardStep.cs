/*
 * Builds a wizard step frame: a group box holding an info label above a public panel that derived
 * steps fill with their own controls. The public constructor names the SDK variables for the label
 * text and, only when setsteplabel is true, for the frame caption. Without that, the caption keeps
 * its designer text until SetHeaderText replaces it.
 */
using CWGuiControls.GenericControl;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Ui.Display {
	/// <summary>
	/// This display defines a display which consists of a label with text and a panel for conent container
	/// </summary>
	[ComVisible(false)]
	public class ctrlDisplayWizardStep : ctrlDisplayWizardStepBase {
		#region ***** controls *****
		private CWGuiControls.GenericControl.BaseGroupBox frameStep;
		private CWGuiControls.GenericControl.BaseLabel lblInfo;
		/// <summary>
		/// Public so derived steps can add their own controls; it sits at (4,48) inside frameStep,
		/// just below lblInfo.
		/// </summary>
		public Panel panelContainer;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion

		#region ***** Constructors *****

		/// <summary>
		/// Initializes the control
		/// </summary>
		private ctrlDisplayWizardStep() 
			: base(string.Empty) {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		/// <summary>
		/// Initializes the control
		/// </summary>
		public ctrlDisplayWizardStep(string wizardvariable, string infovariable, bool setsteplabel) 
			: base(wizardvariable) {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// When false, frameStep's VariableName stays empty as set in InitializeComponent, so a
			// derived step can drive the caption itself through SetHeaderText, as
			// ctrlDisplayWizardStep1 does.
			if(setsteplabel) {
				frameStep.VariableName = wizardvariable;
				frameStep.Scope = "CWSAVERESTOREMANAGER";
			}
			lblInfo.VariableName = infovariable;
			lblInfo.LabelType = EnumBaseLabelType.Text;
			lblInfo.Scope = "CWSAVERESTOREMANAGER";
		}

		/// <summary>
		/// Disposes this instance
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null ) {
					components.Dispose();
				}
			}
			
			// Called after the local components are released, so the base class is torn down last.
			base.Dispose( disposing );
		}

		#endregion

		#region ***** Initialization *****
		/// <summary>
		/// Initializes this control
		/// </summary>
		private void InitializeComponent() {
			this.frameStep = new CWGuiControls.GenericControl.BaseGroupBox();
			this.panelContainer = new System.Windows.Forms.Panel();
			this.lblInfo = new CWGuiControls.GenericControl.BaseLabel();

			this.frameStep.SuspendLayout();
			this.SuspendLayout();
			// 
			// frameStep
			// 
			this.frameStep.AccessType = SDKTYPELIBLib.enumSDKAccessType.SDK_ACCESS_SDKVARIABLE;
			this.frameStep.Controls.Add(this.panelContainer);
			this.frameStep.Controls.Add(this.lblInfo);
			this.frameStep.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.Text;
			this.frameStep.LabelUsage = CWGuiControls.enumSDKLabelUsage.DefaultFromSDK;
			this.frameStep.Location = new System.Drawing.Point(0, 0);
			this.frameStep.Name = "frameStep";
			this.frameStep.OnlyLabelObserver = true;
			this.frameStep.Size = new System.Drawing.Size(460, 325);
			this.frameStep.TabIndex = 0;
			this.frameStep.TabStop = false;
			this.frameStep.Text = "#Save/Resore#";
			this.frameStep.UseValidity = true;
			this.frameStep.VariableName = "";
			this.frameStep.WriteValueMode = CWGuiControls.enumWriteValueMode.Stop;
			// 
			// panelContainer
			// 
			this.panelContainer.Location = new System.Drawing.Point(4, 48);
			this.panelContainer.Name = "panelContainer";
			this.panelContainer.Size = new System.Drawing.Size(452, 272);
			this.panelContainer.TabIndex = 1;
			// 
			// lblInfo
			// 
			this.lblInfo.AccessType = SDKTYPELIBLib.enumSDKAccessType.SDK_ACCESS_SDKVARIABLE;
			this.lblInfo.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.Text;
			this.lblInfo.LabelUsage = CWGuiControls.enumSDKLabelUsage.DefaultFromSDK;
			this.lblInfo.Location = new System.Drawing.Point(16, 28);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.OnlyLabelObserver = true;
			this.lblInfo.Size = new System.Drawing.Size(392, 16);
			this.lblInfo.Supplement = "";
			this.lblInfo.TabIndex = 0;
			this.lblInfo.Text = "#Please select if you want ot save or load a file:#";
			this.lblInfo.UseValidity = true;
			this.lblInfo.VariableName = "";
			this.lblInfo.WriteValueMode = CWGuiControls.enumWriteValueMode.Stop;
			// 
			// ctrlDisplayWizardStep
			// 
			this.Controls.Add(this.frameStep);
			this.Name = "ctrlDisplayWizardStep";
			this.frameStep.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion


		#region propertoies *****
		/// <summary>
		/// Gets the info-text
		/// </summary>
		protected string InfoText {
			get { return lblInfo.Text; }
		}

		#endregion

		#region ***** public utilities methods *****
		/// <summary>
		/// Sets the text for the wizard-display
		/// </summary>
		/// <param name="text"></param>
		protected void SetHeaderText(string text) {
			// Overwrites whatever caption the frame had, including the designer placeholder.
			frameStep.Text = text;
		}
		#endregion
	}
}
