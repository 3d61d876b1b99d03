/*
 * Lists keys, one named for the compare mode and the rest prefixed Label or Button; their values
 * run from 0 to 11 in declaration order.
 */
using System.Runtime.InteropServices;

namespace ZenbeFen.SDKModule.CompareManager
{
    [ComVisible(false)]	
	enum VAR
	{
		VarCompareMode,
		LabelDataset1,
		LabelDataset2,
		LabelOfflineData,
		LabelOnlineData,
        LabelNoFileSelected,
        LabelFile,
        LabelFileFilter,
        LabelCompareActive,
        LabelGoOnline,
        LabelFileHint,
        ButtonCompare
	}
}
