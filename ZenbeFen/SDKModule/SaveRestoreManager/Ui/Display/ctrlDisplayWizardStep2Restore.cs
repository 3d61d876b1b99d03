/*
 * Wizard page for choosing the .deh file to restore from. OnInitializeDataset subscribes two
 * handlers to the dataset and keeps them in fields so Dispose can remove them. The select button
 * writes the chosen name into Dataset.LoadFileName. The dataset events then update the path label,
 * the red hint and the wizard ready flag. On leaving, the page adds the file caption and the shown
 * path to the dataset summary.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Ui.Display
{
	[ComVisible(false)]
	public class ctrlDisplayWizardStep2Restore : ctrlDisplayWizardStep
	{
		private System.ComponentModel.Container components;
		private System.Windows.Forms.Label lblPath;
		private CWGuiControls.GenericControl.BaseLabel lblFileFilter;
		private CWGuiControls.GenericControl.BaseButton btSelect;
		private CWGuiControls.GenericControl.BaseLabel lblFileAndPath;
		private CWGuiControls.GenericControl.BaseLabel lblHint;

		/// <summary>
		/// Kept so Dispose can remove the same delegate instances; a null field means the handler
		/// is not registered.
		/// </summary>
		private DelegateOnLoadFileValidationState m_DelegateOnLoadFileValidationState;
		private DelegateOnFileNameChange m_DelegateOnFileNameChange;

		public ctrlDisplayWizardStep2Restore() : base(VAR.DisplayWizardStep2Restore.ToString(),VAR.LabelStep2RestoreInfo.ToString(),true)
		{
			InitializeComponent();
			lblHint.VariableName = VAR.LabelRestoreHint.ToString();
			lblHint.Scope = "CWSAVERESTOREMANAGER";
			lblHint.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.Multistate;
			// Multistate label: the integer picks which text is shown. It starts at 0 until
			// OnInitializeDataset applies the dataset's validation state.
			lblHint.SetValue(0);
			lblFileAndPath.VariableName = VAR.LabelFileAndPath.ToString();
			lblFileAndPath.Scope = "CWSAVERESTOREMANAGER";
			lblFileFilter.VariableName = VAR.LabelFileFilter.ToString();
			lblFileFilter.Scope = "CWSAVERESTOREMANAGER";
			btSelect.VariableName = VAR.ButtonLoad.ToString();
			btSelect.Scope = "CWSAVERESTOREMANAGER";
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

				// Unregister registered delegates
				if(m_DelegateOnLoadFileValidationState != null)
				{
					// Removing the handler keeps the dataset from calling into this control after
					// it is disposed.
					if(Dataset != null)Dataset.OnLoadFileValidationState -= m_DelegateOnLoadFileValidationState;
					m_DelegateOnLoadFileValidationState = null;
				}
				if(m_DelegateOnFileNameChange != null)
				{
					if(Dataset != null)Dataset.OnLoadFileNameChange -= m_DelegateOnFileNameChange;
					m_DelegateOnFileNameChange = null;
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
			this.btSelect = new CWGuiControls.GenericControl.BaseButton();
			this.lblPath = new System.Windows.Forms.Label();
			this.lblFileFilter = new CWGuiControls.GenericControl.BaseLabel();
			this.lblHint = new CWGuiControls.GenericControl.BaseLabel();
			this.lblFileAndPath = new CWGuiControls.GenericControl.BaseLabel();
			this.panelContainer.SuspendLayout();
			// 
			// panelContainer
			// 
			this.panelContainer.Controls.Add(this.lblFileAndPath);
			this.panelContainer.Controls.Add(this.lblFileFilter);
			this.panelContainer.Controls.Add(this.btSelect);
			this.panelContainer.Controls.Add(this.lblPath);
			this.panelContainer.Controls.Add(this.lblHint);
			this.panelContainer.Name = "panelContainer";
			// 
			// btSelect
			// 
			this.btSelect.AccessType = SDKTYPELIBLib.enumSDKAccessType.SDKAccessType_AlwaysWriteable;
			this.btSelect.LabelUsage = CWGuiControls.enumSDKLabelUsage.NONE;
			this.btSelect.Location = new System.Drawing.Point(316, 16);
			this.btSelect.Name = "btSelect";
			this.btSelect.OnlyLabelObserver = true;
			this.btSelect.Size = new System.Drawing.Size(132, 23);
			this.btSelect.TabIndex = 1;
			this.btSelect.Text = "#Select#";
			this.btSelect.UseValidity = true;
			this.btSelect.UseValueColor = false;
			this.btSelect.ValueColor = System.Drawing.Color.Empty;
			this.btSelect.VariableName = "";
			this.btSelect.Click += new System.EventHandler(this.btSelect_Click);
			// 
			// lblPath
			// 
			this.lblPath.Location = new System.Drawing.Point(16, 12);
			this.lblPath.Name = "lblPath";
			this.lblPath.Size = new System.Drawing.Size(292, 104);
			this.lblPath.TabIndex = 2;
			this.lblPath.Text = "#PATH#";
			this.lblPath.Visible = false;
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
			// lblHint
			// 
			this.lblHint.AccessType = SDKTYPELIBLib.enumSDKAccessType.SDKAccessType_AlwaysWriteable;
			this.lblHint.ForeColor = System.Drawing.Color.Red;
			this.lblHint.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.NONE;
			this.lblHint.LabelUsage = CWGuiControls.enumSDKLabelUsage.NONE;
			this.lblHint.Location = new System.Drawing.Point(16, 12);
			this.lblHint.Name = "lblHint";
			this.lblHint.OnlyLabelObserver = true;
			this.lblHint.Size = new System.Drawing.Size(296, 100);
			this.lblHint.Supplement = "";
			this.lblHint.TabIndex = 4;
			this.lblHint.Text = "#Please choose a file#";
			this.lblHint.UseMnemonic = false;
			this.lblHint.UseValidity = false;
			this.lblHint.VariableName = "";
			this.lblHint.WriteValueMode = CWGuiControls.enumWriteValueMode.WRITEVALUE;
			// 
			// lblFileAndPath
			// 
			this.lblFileAndPath.AccessType = SDKTYPELIBLib.enumSDKAccessType.SDKAccessType_AlwaysWriteable;
			this.lblFileAndPath.LabelType = CWGuiControls.GenericControl.EnumBaseLabelType.NONE;
			this.lblFileAndPath.LabelUsage = CWGuiControls.enumSDKLabelUsage.NONE;
			this.lblFileAndPath.Location = new System.Drawing.Point(12, 244);
			this.lblFileAndPath.Name = "lblFileAndPath";
			this.lblFileAndPath.OnlyLabelObserver = true;
			this.lblFileAndPath.Size = new System.Drawing.Size(392, 16);
			this.lblFileAndPath.Supplement = "";
			this.lblFileAndPath.TabIndex = 5;
			this.lblFileAndPath.Text = "#File and Path#";
			this.lblFileAndPath.UseValidity = true;
			this.lblFileAndPath.VariableName = "";
			this.lblFileAndPath.Visible = false;
			this.lblFileAndPath.WriteValueMode = CWGuiControls.enumWriteValueMode.WRITEVALUE;
			// 
			// ctrlDisplayWizardStep2Restore
			// 
			this.Name = "ctrlDisplayWizardStep2Restore";
			this.panelContainer.ResumeLayout(false);
		}
		#endregion

		// Control events
		//---------------
		
		protected override void OnInitializeDataset()
		{
			base.OnInitializeDataset ();

			// Register dataset events
			m_DelegateOnLoadFileValidationState = new DelegateOnLoadFileValidationState(OnLoadFileValidationState);
			Dataset.OnLoadFileValidationState += m_DelegateOnLoadFileValidationState;
			m_DelegateOnFileNameChange = new DelegateOnFileNameChange(OnLoadFileNameChange);
			Dataset.OnLoadFileNameChange += m_DelegateOnFileNameChange;

			// Initialize view
			lblPath.Text = Dataset.LoadFileName;
			// The validation enum is cast to int to pick the hint text, the same mapping
			// OnLoadFileValidationState uses.
			lblHint.SetValue((int)Dataset.LoadFileValidationState);

		}

		protected override void OnActivateControl()
		{
			// Ready needs a file that passed the checks; no validation event comes on reactivation.
			SetWizardReadyFlag(Dataset.LoadFileName!="" && Dataset.LoadFileValidationState == enumLoadFileValidationState.ValidFile);		
		}

		protected override void OnInactivateControl()
		{
			// lblPath.Text holds the last name taken from the dataset, even when that file failed
			// validation.
			Dataset.AddSummaryEntry(enumSummaryItemType.File,lblFileAndPath.Text,lblPath.Text);	
		}

		private void btSelect_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
			// The caption is prefixed to a single filter entry. A caption "Backup " gives "Backup
			// (*.deh)|*.deh".
			dlg.Filter = lblFileFilter.Text + "(*.deh)|*.deh";
			dlg.DefaultExt = "deh";
			dlg.InitialDirectory = Dataset.DefaultPath;
			// Puts the process's current directory back after the dialog closes.
			dlg.RestoreDirectory = true;
			dlg.FileName = Dataset.LoadFileName;
			// On Cancel the dataset keeps its previous name.
			if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// dataset will update the filename and updates the view
				Dataset.LoadFileName = dlg.FileName;
			}
			dlg.Dispose();
		}

		private void OnLoadFileValidationState(object source, enumLoadFileValidationState newstate)
		{
			// Only ValidFile shows the path and sets the page ready; every other state hides the
			// path and shows the hint.
			if(newstate == enumLoadFileValidationState.ValidFile)
			{
				lblPath.Visible = true;
				lblHint.Visible = false;
				SetWizardReadyFlag(true);
			}
			else
			{
				lblPath.Visible = false;
				lblHint.Visible = true;
				SetWizardReadyFlag(false);
			}

			// The hint text is set even while hidden, so it is current when another state shows
			// it.
			lblHint.SetValue((int)newstate);
		}

		private void OnLoadFileNameChange(object source,string filename)
		{
			// Reads the dataset property rather than the filename argument, so the label matches
			// what the dataset holds.
			lblPath.Text = Dataset.LoadFileName;
		}
	}
}
