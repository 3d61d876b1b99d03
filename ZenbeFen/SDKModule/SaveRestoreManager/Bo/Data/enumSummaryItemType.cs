/*
 * Kinds of summary entry, numbered from 0, where DatasetDtm is 3 because DownloadMode sits before
 * it.
 */
using System.Runtime.InteropServices;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data
{
	[ComVisibleAttribute(false)]
	public enum enumSummaryItemType
	{
		Nothing,
		File,
		DownloadMode,
		DatasetDtm,
		DatasetFile,
		UpDownload,
	}
}
