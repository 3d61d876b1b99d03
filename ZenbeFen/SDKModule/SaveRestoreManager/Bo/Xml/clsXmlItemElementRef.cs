using System.Security;


namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Xml
{
	/// <summary>
	/// Summary description for clsXmlItemElementRef.
	/// </summary>
	/// 
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class clsXmlItemElementRef : clsXmlItem
	{
		// Constructors
        #region Constructors
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="id"></param>
		public clsXmlItemElementRef(string id)
		{
			// Escape turns &, <, >, quote and apostrophe into entities, so an id like a"b cannot
			// end the attribute early.
			SetXmlFragment("<ElementRef IdentifierRef=\"" + SecurityElement.Escape(id) + "\"/>");
		}
        #endregion
	}
}
