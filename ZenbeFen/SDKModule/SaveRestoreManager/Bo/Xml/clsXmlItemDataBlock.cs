using System.Collections;
using System.Security;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Xml
{
	/// <summary>
	/// Summary description for clsXmlItemDataBlock.
	/// </summary>
    /// 
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class clsXmlItemDataBlock : clsXmlItem
	{
		// Members
		#region Members
		private ArrayList m_ParameterList = null;
		#endregion

		// Constructors
        #region Constructors
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="id"></param>
        /// <param name="label"></param>
		public clsXmlItemDataBlock(string id, string label)
		{
			m_ParameterList = new ArrayList();
			SetXmlFragment("<DataBlock Identifier=\"" + SecurityElement.Escape(id) + "\" Label=\"" + SecurityElement.Escape(label) + "\">\n");
		}
		#endregion

		// additional functions
		#region additional functions
        /// <summary>
        /// additional xml structure
        /// </summary>
        /// <param name="item"></param>
		public void AddXmlItem(clsXmlItem item)
		{
			m_ParameterList.Add(item);
		}
        #endregion

		// Properties
		#region Properties
        /// <summary>
        /// properties of clsXmlItemDataBlock 
        /// </summary>
		override public string XmlFragment
		{
			get
			{
				string fragment = base.XmlFragment;
				for (int i=0;i<m_ParameterList.Count;i++)
				{
					fragment += ((clsXmlItem)m_ParameterList[i]).XmlFragment + "\n";
				}
				return fragment + "</DataBlock>";
			}
		}
        #endregion
	}
}
