/*
 * Summary entry kinds without DownloadMode, so DatasetDtm is 2 here but 3 in the Bo.Data enum of
 * the same name.
 */
using System.Runtime.InteropServices;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Xml
{
	[ComVisibleAttribute(false)]
	public enum enumSummaryItemType
	{
		Nothing,
		File,
		DatasetDtm,
		DatasetFile,
		UpDownload,
	}
}
