/*
 * Wizard page for choosing the .deh file to save to. No dataset events are used: the page reads
 * Dataset.SaveFileName on activation and after the dialog. It sets the wizard ready flag without
 * checking the name. On leaving, it adds the file caption and path to the summary.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Ui.Display
{
	[ComVisible(false)]
	public class ctrlDisplayWizardStep2Save : ctrlDisplayWizardStep
	{
		private System.ComponentModel.Container components;
		private System.Windows.Forms.Label lblPath;
		private CWGuiControls.GenericControl.BaseLabel lblFileFilter;
		private CWGuiControls.GenericControl.BaseLabel lblFileAndPath;
		private CWGuiControls.GenericControl.BaseButton btSaveAs;

		public ctrlDisplayWizardStep2Save() : base(VAR.DisplayWizardStep2Save.ToString(),VAR.LabelStep2SaveInfo.ToString(),true)
		{
			InitializeComponent();

			lblFileFilter.VariableName = VAR.LabelFileFilter.ToString();
			lblFileFilter.Scope = "CWSAVERESTOREMANAGER";
			lblFileAndPath.VariableName = VAR.LabelFileAndPath.ToString();
			lblFileAndPath.Scope = "CWSAVERESTOREMANAGER";
			btSaveAs.VariableName = VAR.ButtonSaveAs.ToString();
			btSaveAs.Scope = "CWSAVERESTOREMANAGER";
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Vom Komponenten-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.btSaveAs = new CWGuiControls.GenericControl.BaseButton();
			this.lblPath = new System.Windows.Forms.Label();
			this.lblFileFilter = new CWGuiControls.GenericControl.BaseLabel();
			this.lblFileAndPath = new CWGuiControls.GenericControl.BaseLabel();
			this.panelContainer.SuspendLayout();
			// 
			// panelContainer
			// 
			this.panelContainer.Controls.Add(this.lblFileAndPath);
			this.panelContainer.Controls.Add(this.lblFileFilter);
			this.panelContainer.Controls.Add(this.lblPath);
			this.panelContainer.Controls.Add(this.btSaveAs);
			this.panelContainer.Name = "panelContainer";
			// 
			// btSaveAs
			// 
			this.btSaveAs.AccessType = SDKTYPELIBLib.enumSDKAccessType.SDKAccessType_AlwaysWriteable;
			this.btSaveAs.LabelUsage = CWGuiControls.enumSDKLabelUsage.NONE;
			this.btSaveAs.Location = new System.Drawing.Point(316, 16);
			this.btSaveAs.Name = "btSaveAs";
			this.btSaveAs.OnlyLabelObserver = true;
			this.btSaveAs.Size = new System.Drawing.Size(132, 23);
			this.btSaveAs.TabIndex = 1;
			this.btSaveAs.Text = "#Save As#";
			this.btSaveAs.UseValidity = true;
			this.btSaveAs.UseValueColor = false;
			this.btSaveAs.ValueColor = System.Drawing.Color.Empty;
			this.btSaveAs.VariableName = "";
			this.btSaveAs.Click += new System.EventHandler(this.btSaveAs_Click);
			// 
			// lblPath
			// 
			this.lblPath.Location = new System.Drawing.Point(16, 12);
			this.lblPath.Name = "lblPath";
			this.lblPath.Size = new System.Drawing.Size(292, 104);
			this.lblPath.TabIndex = 2;
			this.lblPath.Text = "#PATH#";
			// 
			// lblFileFilter
			// 
			this.lblFileFilter.AccessType = SDKTYPELIBLib.enumSDKAccessType.SDKAccessType_AlwaysWriteable;
			this.lblFileFilter.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.NONE;
			this.lblFileFilter.LabelUsage = CWGuiControls.enumSDKLabelUsage.NONE;
			this.lblFileFilter.Location = new System.Drawing.Point(12, 224);
			this.lblFileFilter.Name = "lblFileFilter";
			this.lblFileFilter.OnlyLabelObserver = true;
			this.lblFileFilter.Size = new System.Drawing.Size(392, 16);
			this.lblFileFilter.Supplement = "";
			this.lblFileFilter.TabIndex = 3;
			this.lblFileFilter.Text = "#FileFilter#";
			this.lblFileFilter.UseMnemonic = false;
			this.lblFileFilter.UseValidity = false;
			this.lblFileFilter.VariableName = "";
			this.lblFileFilter.Visible = false;
			this.lblFileFilter.WriteValueMode = CWGuiControls.enumWriteValueMode.WRITEVALUE;
			// 
			// lblFileAndPath
			// 
			this.lblFileAndPath.AccessType = SDKTYPELIBLib.enumSDKAccessType.SDKAccessType_AlwaysWriteable;
			this.lblFileAndPath.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.NONE;
			this.lblFileAndPath.LabelUsage = CWGuiControls.enumSDKLabelUsage.NONE;
			this.lblFileAndPath.Location = new System.Drawing.Point(12, 240);
			this.lblFileAndPath.Name = "lblFileAndPath";
			this.lblFileAndPath.OnlyLabelObserver = true;
			this.lblFileAndPath.Size = new System.Drawing.Size(392, 16);
			this.lblFileAndPath.Supplement = "";
			this.lblFileAndPath.TabIndex = 4;
			this.lblFileAndPath.Text = "#File and Path#";
			this.lblFileAndPath.UseValidity = true;
			this.lblFileAndPath.VariableName = "";
			this.lblFileAndPath.Visible = false;
			this.lblFileAndPath.WriteValueMode = CWGuiControls.enumWriteValueMode.WRITEVALUE;
			// 
			// ctrlDisplayWizardStep2Save
			// 
			this.Name = "ctrlDisplayWizardStep2Save";
			this.panelContainer.ResumeLayout(false);
		}
		#endregion

		// Control events
		//---------------

		protected override void OnActivateControl()
		{
			lblPath.Text = Dataset.SaveFileName;
			// Ready is set unconditionally, even when SaveFileName is empty.
			SetWizardReadyFlag(true);
		}
		
		protected override void OnInactivateControl()
		{
			Dataset.AddSummaryEntry(enumSummaryItemType.File,lblFileAndPath.Text,lblPath.Text);	
		}

		private void btSaveAs_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
			// Same single-entry filter format as the restore page, built from the localized
			// caption.
			dlg.Filter = lblFileFilter.Text + "(*.deh)|*.deh";
			dlg.DefaultExt = "deh";
			dlg.InitialDirectory = Dataset.DefaultPath;
			dlg.RestoreDirectory = true;
			dlg.FileName = Dataset.SaveFileName;
			// Cancel leaves SaveFileName and the label unchanged.
			if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				Dataset.SaveFileName = dlg.FileName;
				// The label is refreshed here because this page registers no filename-change
				// handler.
				lblPath.Text = Dataset.SaveFileName;
			}
			dlg.Dispose();
		}

	}
}
