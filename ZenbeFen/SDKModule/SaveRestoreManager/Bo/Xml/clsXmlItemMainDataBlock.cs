/*
 * Emits a self-closing MainDataBlock element whose IdentifierRef holds the escaped id, fixed once
 * at construction.
 */
using System.Security;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Xml
{
	/// <summary>
	/// Summary description for clsXmlItemMainDataBlock.
	/// </summary>
    /// 
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class clsXmlItemMainDataBlock : clsXmlItem
	{
		public clsXmlItemMainDataBlock(string id)
		{
			SetXmlFragment("<MainDataBlock IdentifierRef=\"" + SecurityElement.Escape(id) + "\"/>");
		}
	}
}
