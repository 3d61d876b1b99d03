/*
 * Holds the module's shared string constants and the VAR enum of wizard display, label, button and
 * message keys. Consts has only const fields and a private constructor, so it is never
 * instantiated. Const values are copied into the code that uses them at compile time, so a change
 * takes effect only after those users are rebuilt.
 */
using System.Runtime.InteropServices;


namespace ZenbeFen.SDKModule.SaveRestoreManager
{
	/// <summary>
	/// Zusammenfassende Beschreibung für Consts.
	/// </summary>
	[ComVisibleAttribute(false)]
	internal class Consts
	{
		public const string CPROGID							= "TorveBex";
		public const string CGUI_PROGID_SAVERESTOREMANAGER	= "TorveBex.WizardControl";
		/// <summary>
		/// The class ID is written without surrounding braces.
		/// </summary>
		public const string CGUI_CLASSID_SAVERESTOREMANAGER	= "BA1E0EED-EE3D-45EA-9DEB-62F7754C57BD";
		public const string CSCOPE							= "TORVEBEX";
		public const string CMANUFACTURER					= "Landezo+Dradalio";
		public const string CDEFAULTDIR						= @"\Endress+Dradalio\DTM\Export";
		/// <summary>
		/// Registry subkey path without a hive; CREG_DEFPATH names a value under it.
		/// </summary>
		public const string CREGPATH						= @"SOFTWARE\Landezo+Dradalio\SDKModule\TorveBex";
		public const string CREG_DEFPATH					= @"DefaultPath";
		/// <summary>
		/// The time pattern uses hyphens, not colons, so 14:05:09 formats as 14-05-09, and the date
		/// pattern gives a four-digit year, then month and day.
		/// </summary>
		public const string CDATEFORMATSTRING				= @"yyyy-MM-dd";
		public const string CTIMEFORMATSTRING				= @"HH-mm-ss";
		/// <summary>
		/// The extension has no leading dot.
		/// </summary>
		public const string CSAVERESTOREFILEEXTENSION		= @"deh";
		public const string CDEFAULTLANGUAGEID				= "en";
		/// <summary>
		/// Element and attribute name strings; renaming one changes every place that uses it.
		/// </summary>
		public const string CELEMENT_VARIABLE				= "Variable";
		public const string CELEMENT_DEVICE					= "Device";
		public const string CATTR_VARID						= "Identifier";
		public const string CATTR_VARVALID					= "Validity";
		public const string CATTR_MANUFACTURERID	 		= "Manufacturer";
		public const string CATTR_DEVICEID			 		= "DeviceID";
		public const string CATTR_DEVICEREF		 			= "DeviceRev";
		public const string CATTR_DEVICEREFCOMP		 		= "DeviceRevComp";
		public const string CATTR_DDREV			 			= "DDRev";

		/// <summary>
		/// Held as the string "1", not as a number.
		/// </summary>
		public const string CSTRCOMPMODE		 			= "1";

		private Consts(){}
	}
	#region enum Declarations
	/// <summary>
	/// Keys are numbered from DisplayWizardStep1 = 0, so LabelStep1Info is 4, and inserting a
	/// member shifts every later value.
	/// </summary>
	[ComVisibleAttribute(false)]
	internal enum VAR
	{
		DisplayWizardStep1,
		DisplayWizardStep2,
		DisplayWizardStep3,
		DisplayWizardStep4,

		LabelStep1Info,

		LabelSave,
		LabelRestore,

		LabelCheckboxSave,
		LabelCheckboxSaveUpload,
		LabelCheckboxRestore,
		LabelCheckboxRestoreUpload,

		DisplayWizardStep1Restore,
		DisplayWizardStep1Save,

		DisplayWizardStep2Save,
		LabelStep2SaveInfo,
		ButtonSaveAs,

		DisplayWizardStep2Restore,
		LabelStep2RestoreInfo,
		LabelRestoreHint,
		ButtonLoad,

		DisplayWizardStep3Save,
		LabelStep3SaveInfo,
		LabelBackupInfo,

		DisplayWizardStep3Restore,
		LabelStep3RestoreInfo,
		LabelRestoreFileInfo,
		LabelRestoreInfo,

		DisplayWizardStep4Restore,
		DisplayWizardStep4Save,
		LabelStep4Info,

		LabelInformation,
		LabelActionInformation,
		LabelProgress,
		LabelStatus,

		LabelFileFilter,

		LabelFileAndPath,

		LabelYes,
		LabelNo,

		ButtonClose,
		ButtonNext,
		ButtonBack,
		ButtonSave,
		ButtonRestore,
		ButtonConfirm,

		MsgTitle,
		MsgStartDownload,
		MsgDownloadFinished,
		MsgUploadFinished,
		MsgSaveFailed,
	}

	#endregion
}
