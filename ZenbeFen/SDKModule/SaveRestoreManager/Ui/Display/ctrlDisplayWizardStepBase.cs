using ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data;
using CWGuiControls.GenericControl;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Ui.Display {
	/// <summary>
	/// Defines a base-control which childs have to inherit from in order to have some
	/// functionalities and to be used in wizard.<br></br>
	/// </summary>
	[ComVisible(false)]
	public class ctrlDisplayWizardStepBase : BaseDisplayControl {
		#region ***** Event definitions *****
		/// <summary>
		/// Occurs when this page is ready to be left for next page
		/// </summary>
		internal event DelegateOnWizardPageReady OnWizardPageReady;
		#endregion

		#region ***** controls *****
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion

		#region ***** property variables *****
		/// <summary>
		/// Starts as true, so a page that never calls SetWizardReadyFlag counts as ready.
		/// </summary>
		private bool m_ReadyFlag = true;
		#endregion

		#region ***** local variables *****

		/// <summary>
		/// Null until InitializeDataset runs; derived pages that read Dataset before that call
		/// would get null.
		/// </summary>
		private clsDataset m_Dataset = null;
		private clsConfiguration m_Configuration = null;
		private bool m_ControlActive = false;

		#endregion

		#region ***** Constructors *****
		/// <summary>
		/// Initializes the object
		/// </summary>
		private ctrlDisplayWizardStepBase() 
			: this(string.Empty) {
		}
		/// <summary>
		/// Initializes the object
		/// </summary>
		public ctrlDisplayWizardStepBase(string wizardvariable) 
			: base(wizardvariable, false) {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		#endregion

		#region ***** Form-inherited methods / overwrites *****

		/// <summary>
		/// Disposes the instance
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing ) {
			// Designer components are disposed only on an explicit Dispose, never from a
			// finalizer.
			if ( disposing ) {
				if ( components != null ) {
					components.Dispose();
				}
			}

			base.Dispose( disposing );
			// Drops the dataset reference after base disposal; the dataset itself is not disposed
			// because this page does not own it.
			m_Dataset = null;
		}
		#endregion

		#region ***** Initialization *****
		/// <summary>
		/// Initializes the control
		/// </summary>
		private void InitializeComponent() {
			// 
			// ctrlDisplayWizardStepBase
			// 
			this.AutoScroll = true;
			this.Name = "ctrlDisplayWizardStepBase";
			this.Size = new System.Drawing.Size(460, 325);

		}
		#endregion

		#region ***** properties *****
		/// <summary>
		/// This property indicates whether this display control is active
		/// </summary>
		protected bool ControlActive {
			get { return m_ControlActive; }
		}
		/// <summary>
		/// This dataset is used by inheriting classes
		/// </summary>
		protected clsDataset Dataset {
			get { return m_Dataset; }
		}
		/// <summary>
		/// This configuration is used by inheriting classes
		/// </summary>
		protected clsConfiguration Configuration {
			get { return m_Configuration; }
		}

		#endregion

		#region ***** public utilities methods *****

		/// <summary>
		/// This method sets the Ready-flag for next page
		/// </summary>
		/// <param name="readyflag"></param>
		protected void SetWizardReadyFlag(bool readyflag) {
			// The flag is stored even when nobody listens, and the event repeats the value on
			// every call, changed or not.
			m_ReadyFlag = readyflag;
			if(OnWizardPageReady != null) {
				OnWizardPageReady(this, m_ReadyFlag);
			}
		}

		/// <summary>
		/// Overwrite to get noticed when dataset was initialized
		/// </summary>
		protected virtual void OnInitializeDataset() {
		}
		/// <summary>
		/// Overwrite to get noticed when configuration was initialized
		/// </summary>
		protected virtual void OnInitializeConfiguration() {
		}

		/// <summary>
		/// Initializes the dataset and prepares it to be used in this wizard child
		/// </summary>
		/// <param name="dataset"></param>
		public void InitializeDataset(clsDataset dataset) {
			// Stores first so that an OnInitializeDataset override can already read Dataset.
			m_Dataset = dataset;
			OnInitializeDataset();
		}
		/// <summary>
		/// Initializes the configuration and prepares it to be used in this wizard child
		/// </summary>
		/// <param name="configuration"></param>
		public void InitializeConfiguration(clsConfiguration configuration) {
			// Stores first so that an OnInitializeConfiguration override can already read
			// Configuration.
			m_Configuration = configuration;
			OnInitializeConfiguration();
		}
		#endregion

		#region ***** public Display-Control methods *****

		/// <summary>
		/// This method activates the control and has to be called if the control is visible.<br></br>
		/// After this call the derived class has to use the passed Dataset object for intialization.
		/// </summary>
		public void ActivateControl() {
			// Set before the hook so that OnActivateControl and anything it calls see
			// ControlActive as true.
			m_ControlActive = true;
			OnActivateControl();
		}
		/// <summary>
		/// Overwrite this method to do anything if control is shown
		/// </summary>
		protected virtual void OnActivateControl() {
		}
		/// <summary>
		/// This method inactivates the control and has to be called if the control is no more visible.
		/// </summary>
		public void InactivateControl() {
			// Cleared before the hook, so OnInactivateControl already runs with ControlActive
			// false.
			m_ControlActive = false;
			OnInactivateControl();
		}
		/// <summary>
		/// Overwrite this method to do anything if control is hidden
		/// </summary>
		protected virtual void OnInactivateControl() {
		}
		#endregion
	}
}
