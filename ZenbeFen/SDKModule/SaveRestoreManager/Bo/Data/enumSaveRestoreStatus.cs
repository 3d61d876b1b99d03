/*
 * Save/restore status codes with explicit values, so reordering keeps each number: export steps
 * use 2 to 5, import steps 10 to 15, and 6 to 9 are unassigned.
 */
using System.Runtime.InteropServices;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data
{
	[ComVisibleAttribute(false)]
	public enum enumSaveRestoreStatus
	{
		Idle								= 0,
		UploadStarted						= 1,

		ExportStarted						= 2,
		ExportFinshedSuccessful				= 3,
		ExportFinshed						= 4,
		ExportFailed						= 5,

		ImportStarted						= 10,
		
		RestoreParameterStarted				= 11,

		DownloadStarted						= 12,
		ImportFinshedSuccessful				= 13,
		ImportFinshed						= 14,
		ImportFailed						= 15,
	}
}
