/*
 * Abstract base for an import or export run. It holds the dataset, configuration and wizard
 * control passed at construction and exposes them read-only. Subclasses perform the actual work in
 * ImportExport and report success as a Boolean.
 */
using ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data;
using ZenbeFen.SDKModule.SaveRestoreManager.Bo.General;
using ZenbeFen.SDKModule.SaveRestoreManager.Ui.Container;
using System.Runtime.InteropServices;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo
{
	#region "Class clsImportExportBase"
	
	[ComVisible(false)]
	public abstract class clsImportExportBase : clsBaseClass
	{
		#region "Attributes declaration"

		private clsDataset m_Dataset = null;
		private clsConfiguration m_Configuration = null;
		private ctrlSaveRestoreManagerWizard m_SaveRestoreWizard = null;

		public clsDataset Dataset
		{
			get
			{
				return m_Dataset;
			}
		}
		
		public clsConfiguration Configuration
		{
			get
			{
				return m_Configuration;
			}
		}

		public ctrlSaveRestoreManagerWizard SaveRestoreWizard
		{
			get
			{
				return m_SaveRestoreWizard;
			}
		}

		#endregion

		#region "Methods declaration"

		/// <summary>
		/// Do the real import or export of datas from or to xml.
		/// </summary>
		public abstract bool ImportExport();
	
		#endregion
		
		#region "Constructor/Destructor"
		/// <summary>
		/// Constructor.
		/// </summary>
		public clsImportExportBase(clsDataset dataset, clsConfiguration configuration
			, ctrlSaveRestoreManagerWizard saverestorewizard)
		{
			m_Dataset = dataset;
			m_Configuration = configuration;
			m_SaveRestoreWizard = saverestorewizard;
		}

		/// <summary>
		/// Dispose only drops the three references and reports success. The objects themselves are
		/// not disposed here, and afterwards each property returns null.
		/// </summary>
		protected override bool Dispose(bool disposing)
		{
			m_Dataset = null;
			m_Configuration = null;
			m_SaveRestoreWizard = null;
			return true;
		}
		#endregion
	}
	#endregion
}
