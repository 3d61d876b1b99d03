/*
 * Reads a saved backup file, inflates it with zlib, splits off the trailing MD5 checksum and turns
 * the remaining XML into parameter values looked up by identifier. LoadFile must run first, since
 * it fills the XML text and checksum that InterpretXml and CheckFileHash read. InterpretXml then
 * builds the document that LoadVariableList walks to fill the variable table and the device value.
 * GetParameter and DeviceValue only return data after LoadVariableList has run; before that they
 * give null.
 */
using System;
using System.Collections;
using System.Text;
using System.Security;
using System.Security.Cryptography;
using ComponentAce.Compression.Libs.zlib;
using System.Xml;
using System.IO;
using ZenbeFen.SDKModule.SaveRestoreManager.Bo.General;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Xml
{
	/// <summary>
	/// Summary description for clsDataReader.
	/// </summary>
	/// 
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class clsDataReader : clsBaseClass
	{
		// Member-Variablen
		#region Member-Variablen
		private string m_FileName = "";
		/// <summary>
		/// Decompressed text without its checksum; while it is empty, InterpretXml and
		/// CheckFileHash return false.
		/// </summary>
		private string m_XmlData = "";
		/// <summary>
		/// Last 32 characters of the decompressed text, compared with the hex MD5 that
		/// CheckFileHash computes.
		/// </summary>
		private string m_Checksum = "";
		private XmlDocument m_XmlDoc = null;
		/// <summary>
		/// Stays null until LoadVariableList runs.
		/// </summary>
		private Hashtable m_Variables = null;
		private clsXmlDeviceValue m_DeviceValue = null;
		/// <summary>
		/// MD5 yields 16 bytes, and each byte is written as 2 hex digits, giving 32 characters.
		/// </summary>
		private const int CCHECKSUMLENGTH=32;
		#endregion

		// Konstruktoren
		#region Konstruktoren
		public clsDataReader(string filename)
		{
			m_FileName = filename;
		}
		#endregion

		// Destruktoren
		#region Destruktoren

        /// <summary>
        /// disposes the instance of this class
        /// </summary>
        /// <param name="disposing"></param>
        /// <returns></returns>
		protected override bool Dispose(bool disposing)
		{
		    return base.Dispose(disposing);
		}
		#endregion

		// Properties
		#region Properties
		public clsXmlDeviceValue DeviceValue
		{
			get
			{
				return m_DeviceValue;
			}
		}
		#endregion

		// OEFFENTLICHE Funktionen und Prozeduren
		#region OEFFENTLICHE Funktionen und Prozeduren

        /// <summary>
        /// reader for clsXmlParameterValue
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public clsXmlParameterValue GetParameter(string id)
        {
            clsXmlParameterValue pvalue = null;
            // Returns null for an unknown identifier, before loading, or when the stored entry is
            // not a clsXmlParameterValue.
            if ((null != m_Variables) && m_Variables.ContainsKey(id))
            {
                pvalue = m_Variables[id] as clsXmlParameterValue;
            }
            return pvalue;
        }

        /// <summary>
        /// loads the file requested and starts the process
        /// </summary>
        /// <returns></returns>
        public bool LoadFile()
        {
            bool bReturn = false;

            byte[] byInhalt = null;
            byte[] byExpanded = null;
            string strTemp = "";

            m_XmlData = "";

            // Datei komplett einlesen
            FileInfo fi = new FileInfo(m_FileName);
            // Errors while opening or reading the file propagate to the caller; only decompression
            // errors are turned into a false result.
            byInhalt = new byte[fi.Length];
            using (FileStream fs = File.OpenRead(m_FileName))
            {
                fs.Read(byInhalt, 0, byInhalt.Length);
            }
            bReturn = true;

            // entzippen
            try
            {
                // Any exception from decompression makes the method return false instead of
                // throwing.
                this.UnZip(byInhalt, ref byExpanded);
            }
            catch (Exception)
            {
                bReturn = false;
            }

            // XML-String extrahieren
            if (true == bReturn)
            {
                UTF8Encoding encoding = new UTF8Encoding();
                char[] chars = (encoding.GetChars(byExpanded));
                strTemp = new string(chars);
            }

            // Prüffsumme extrahieren
            if (true == bReturn)
            {
                // The text must be longer than 32 characters so the XML part is not empty. With
                // 100 characters, indices 68 to 99 are the checksum and 0 to 67 the XML; exactly
                // 32 characters fails.
                if (strTemp.Length > CCHECKSUMLENGTH)
                {
                    m_Checksum = strTemp.Substring(strTemp.Length - CCHECKSUMLENGTH, CCHECKSUMLENGTH);
                    m_XmlData = strTemp.Substring(0, strTemp.Length - CCHECKSUMLENGTH);
                }
                else
                {
                    bReturn = false;
                }
            }
            return bReturn;
        }

        /// <summary>
        /// creates the xml interpretation of the given data
        /// </summary>
        /// <returns></returns>
        public bool InterpretXml()
        {
            bool bReturn = false;
            if ("" != m_XmlData)
            {
                m_XmlDoc = new XmlDocument();
                try
                {
                    // If parsing fails, m_XmlDoc is left as a new empty document rather than null.
                    m_XmlDoc.LoadXml(m_XmlData);
                    bReturn = true;
                }
                catch (Exception)
                {
                }
            }
            return bReturn;
        }

        /// <summary>
        /// loads the variables from xml
        /// </summary>
        /// <returns></returns>
        public bool LoadVariableList()
        {
            bool bReturn = false;
            if (null != m_XmlDoc)
            {
                // Finds Variable elements at any depth, in document order.
                XmlNodeList xmllist = m_XmlDoc.GetElementsByTagName("Variable");
                m_Variables = new Hashtable();
                if (null != xmllist)
                {
                    foreach (XmlNode xmlnode in xmllist)
                    {
                        XmlElement xmlel  = xmlnode as XmlElement;
                        if (null != xmlel)
                        {
                            clsXmlParameterValue pvalue = new clsXmlParameterValue(xmlel);
                            // For duplicate identifiers the first entry is kept. Elements without
                            // an Identifier share the key "", so only the first of them is stored.
                            if (false == m_Variables.ContainsKey(pvalue.Id))
                            {
                                m_Variables.Add(pvalue.Id, pvalue);
                            }
                        }
                    }
                    bReturn = true;
                }
                // Only the first Device element is used; without one, the device value is built
                // from null.
                xmllist = m_XmlDoc.GetElementsByTagName("Device");
                if ((null != xmllist) && (xmllist.Count > 0))
                {
                    m_DeviceValue = new clsXmlDeviceValue(xmllist[0] as XmlElement);
                }
                else
                {
                    m_DeviceValue = new clsXmlDeviceValue(null);
                }
            }
            return bReturn;
        }

        /// <summary>
        /// checks the file hash if all calculations done right
        /// </summary>
        /// <returns></returns>
        public bool CheckFileHash()
        {
            bool bReturn = false;
            if ("" != m_XmlData)
            {
                // Each char is narrowed to its low byte, as clsDataWriter hashes it.
                byte[] sData = new byte[m_XmlData.Length];
                for (int i = 0; i < m_XmlData.Length; i++)
                {
                    // For example 'é' (U+00E9) becomes byte 0xE9, while a character above U+00FF
                    // keeps only its low byte.
                    sData[i] = (byte)m_XmlData[i];
                }

                StringBuilder hexString = new StringBuilder();
                MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
                byte[] hashedDataBytes = md5Hasher.ComputeHash(sData);
                for (int i = 0; i < hashedDataBytes.Length; i++)
                {
                    // Each byte becomes two lowercase hex digits, so 0x0A gives "a", padded to
                    // "0a".
                    hexString.Append(Convert.ToString(hashedDataBytes[i], 16).PadLeft(2, '0'));
                }

                string strHash = hexString.ToString();
                // The comparison is case-sensitive, so a checksum stored in uppercase hex does not
                // match.
                if (m_Checksum.Equals(strHash))
                {
                    bReturn = true;
                }
            }

            return bReturn;
        }
		#endregion

		// LOKALE Funktionen und Prozeduren
		#region LOKALE Funktionen und Prozeduren

        /// <summary>
        /// unzips the given data
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        private void UnZip(byte[] source, ref byte[] target)
        {
            ZOutputStream sin = null;
            MemoryStream sout = new MemoryStream();

            // The one-argument constructor puts the stream in inflate mode, so bytes written into
            // it come out decompressed in sout.
            sin = new ZOutputStream(sout);
            sin.Write(source, 0, source.Length);
            // Writes any remaining inflated bytes into sout before it is read.
            sin.finish();

            sout.Flush();
            // Writing leaves the position at the end, so the stream is rewound before the whole
            // buffer is read back.
            sout.Position = 0;
            target = new byte[sout.Length];
            sout.Read(target, 0, (int)sout.Length);
            sin.Close();
            sout.Close();
        }
		#endregion
	}
}
