/*
 * Reads a device-identity element into read-only values. The attributes it reads, Manufacturer,
 * DeviceID, DDRev, DeviceRev and DeviceRevComp, match the names that clsXmlItemHeader writes on
 * its Device element. Each numeric attribute goes through Convert.ToInt32, and a failed conversion
 * is swallowed and replaced by a fallback, so the constructor does not throw on bad attribute
 * text.
 */
using System;
using System.Xml;


namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Xml
{
	/// <summary>
	/// Summary description for clsXmlDeviceValue.
	/// </summary>
    /// 
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class clsXmlDeviceValue
	{
		// Member-Variablen
		#region Member-Variablen
		private int m_ManufacturerId=0;
		private int m_DeviceId = 0;
		private string m_DDRev="";
		private int m_DeviceRevision = 0;
		/// <summary>
		/// Starts at 0. It becomes 1 only when a non-null element lacks DeviceRevComp or holds an
		/// unparsable value, so a null element leaves it at 0.
		/// </summary>
		private int m_DeviceRevisionCompatible=0;
		#endregion

		// Konstruktoren
		#region Konstruktoren
		public clsXmlDeviceValue(XmlElement element)
		{
			// With a null element, every field keeps its initializer: 0 for the numbers and an
			// empty string for DDRev.
			if (null != element)
			{
				if (element.HasAttribute("Manufacturer"))
				{
					try
					{
						// For example, "42" yields 42, while "abc" or an out-of-range value
						// throws. The catch then stores 0.
						m_ManufacturerId=Convert.ToInt32(element.Attributes["Manufacturer"].Value);
					}
					catch
					{
						m_ManufacturerId=0;
					}
				}
				if (element.HasAttribute("DeviceID"))
				{
					try
					{
						m_DeviceId=Convert.ToInt32(element.Attributes["DeviceID"].Value);
					}
					catch
					{
						m_DeviceId=0;
					}
				}
				if (element.HasAttribute("DDRev"))
				{
					// DDRev is kept as raw text with no conversion, so any value is accepted.
					m_DDRev=element.Attributes["DDRev"].Value;
				}
				if (element.HasAttribute("DeviceRev"))
				{
					try
					{
						m_DeviceRevision=Convert.ToInt32(element.Attributes["DeviceRev"].Value);
					}
					catch
					{
						m_DeviceRevision=0;
					}
				}
				if (element.HasAttribute("DeviceRevComp"))
				{
					try
					{
						m_DeviceRevisionCompatible=Convert.ToInt32(element.Attributes["DeviceRevComp"].Value);
					}
					catch
					{
						// An unparsable DeviceRevComp falls back to 1, unlike the other numbers,
						// which fall back to 0.
						m_DeviceRevisionCompatible=1;
					}
				}
				else
				{
					m_DeviceRevisionCompatible=1;
				}
			}
		}
		#endregion

		// Properties
        #region Properties

        /// <summary>
        /// properties in clsXmlDeviceValue
        /// </summary>
		public int ManufacturerId
		{
			get
			{
				return m_ManufacturerId;
			}
		}
        /// <summary>
        /// properties in clsXmlDeviceValue
        /// </summary>
		public int DeviceId
		{
			get
			{
				return m_DeviceId;
			}
		}
        /// <summary>
        /// properties in clsXmlDeviceValue
        /// </summary>
		public string DDRev
		{
			get
			{
				return m_DDRev;
			}
		}
        /// <summary>
        /// properties in clsXmlDeviceValue
        /// </summary>
		public int DeviceRevision
		{
			get
			{
				return m_DeviceRevision;
			}
		}
        /// <summary>
        /// properties in clsXmlDeviceValue
        /// </summary>
		public int DeviceRevisionCompatible
		{
			get
			{
				return m_DeviceRevisionCompatible;
			}
		}
        #endregion
	}
}
