namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Xml
{
	/// <summary>
	/// Summary description for clsXmlItem.
	/// </summary>
	/// 
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class clsXmlItem
	{
		// Members
		#region Members
		private string m_XmlFragment = "";
		#endregion

		// Constructors
		#region Constructors
        /// <summary>
        /// constructor
        /// </summary>
		public clsXmlItem()
		{
		}
		#endregion

		// Properties
		#region Properties
        /// <summary>
        /// gets the xmlfragment
        /// </summary>
		virtual public string XmlFragment
		{
			// Returns an empty string until a subclass sets a fragment.
			get
			{
				return m_XmlFragment;
			}
		}
		#endregion
	
		// Functions
		#region Functions
        /// <summary>
        /// sets the xml fragment
        /// </summary>
        /// <param name="fragment"></param>
		protected void SetXmlFragment(string fragment)
		{
			// Replaces any fragment built so far.
			m_XmlFragment = fragment;
		}

        /// <summary>
        /// adds data to the xml fragment
        /// </summary>
        /// <param name="data"></param>
		protected void AddToXmlFragment(string data)
		{
			// Appended verbatim with no escaping or check, so the text passed in must already be
			// valid XML.
			m_XmlFragment += data;
		}
		#endregion
	}
}
