using System;
using System.Collections;
using System.Text;
using System.Security;
using System.Security.Cryptography;
using ComponentAce.Compression.Libs.zlib;
using ZenbeFen.SDKModule.SaveRestoreManager.Bo.General;
using System.IO;


namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Xml
{
	/// <summary>
	/// Summary description for clsDataWriter.
	/// </summary>
    /// 
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class clsDataWriter: clsBaseClass
	{
		// Members
		#region Members
		private string m_FileName = "";
		private string m_WriteData = "";
		private ArrayList m_MenuList = null;
		private string m_ParameterData = "";
		private bool m_GenerateAdditionalUncompressedXml = false;
		private string m_LastError = "";
		private const string CXMLSTART="<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<UDLRoot xmlns:dn=\"http://www.udl-schema.example/2008/UDL\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"http://www.udl-schema.example/2008/UDL/UDLschema.xsd\" UDLRevision=\"1\">\n";
		private const string CXMLEND="</UDLRoot>\n";
		#endregion

		// Constructors
		#region Constructors
		public clsDataWriter(string filename, bool generateadditionaluncompressedxml)
		{
			m_GenerateAdditionalUncompressedXml = generateadditionaluncompressedxml;
			m_FileName = filename;
			m_MenuList = new ArrayList();
		}
		#endregion

		// Destructor
		#region Destructor
        /// <summary>
        /// disposes this class
        /// </summary>
        /// <param name="disposing"></param>
        /// <returns></returns>
		protected override bool Dispose(bool disposing)
		{
			m_MenuList = null;
			return base.Dispose(disposing);
		}
		#endregion

		// Properties
		#region Properties
        /// <summary>
        /// message of the last error while writing the file
        /// </summary>
		public string LastError
		{
			get
			{
				return m_LastError;
			}
		}
		#endregion

		// ÖFFENTLICHE Funktionen und Prozeduren
		#region ÖFFENTLICHE Funktionen und Prozeduren

        /// <summary>
        /// starts the writing process
        /// </summary>
        /// <returns></returns>
		public bool StartXml()
		{
			bool bReturn=false;
			m_WriteData = CXMLSTART;
			bReturn=true;
			return bReturn;
		}

        /// <summary>
        /// stops the writing process
        /// </summary>
        /// <returns></returns>
		public bool StopXml()
		{
			bool bReturn=false;
            for (int i = 0; i < m_MenuList.Count; ++i)
            {
                clsXmlItem xitem = (clsXmlItem)m_MenuList[i];
                m_WriteData += xitem.XmlFragment + "\n";
            }
			m_WriteData += m_ParameterData;
			m_WriteData += CXMLEND;
			if (true == m_GenerateAdditionalUncompressedXml)
			{
				UTF8Encoding encoding = new UTF8Encoding();
				byte[] byOut = null;
				byOut = encoding.GetBytes(m_WriteData);
				try
				{
					using (FileStream fs = File.Create(m_FileName + ".xml"))
					{
						fs.Write(byOut, 0, byOut.Length);
					}
				}
				catch
				{
				}
			}
			m_WriteData += this.ComputeFileHash(m_WriteData);
			bReturn=true;
			return bReturn;
		}

        /// <summary>
        /// writer of the xml file
        /// </summary>
        /// <param name="item"></param>
		public void AddXmlMain(clsXmlItem item)
		{
			m_WriteData += item.XmlFragment + "\n";
		}
        /// <summary>
        /// writer of the xml file
        /// </summary>
        /// <param name="item"></param>
		public void AddXmlMenu(clsXmlItem item)
		{
			m_MenuList.Add(item);
		}
        /// <summary>
        /// writer of the xml file
        /// </summary>
        /// <param name="item"></param>
		public void AddXmlParameter(clsXmlItem item)
		{
			m_ParameterData += item.XmlFragment + "\n";
		}

        /// <summary>
        /// compressor of the xml file
        /// </summary>
        /// <returns></returns>
		public bool WriteToFile()
		{
			bool bReturn=false;
			UTF8Encoding encoding = new UTF8Encoding();
			byte[] byOut = null;
			byte[] byTarget = null;
			byOut = encoding.GetBytes(m_WriteData);
			this.m_LastError = "";
			try
			{
				Zip(byOut, ref byTarget);
				using (FileStream fs = File.Create(m_FileName))
				{
					fs.Write(byTarget, 0, byTarget.Length);
				}
				bReturn=true;
			}
			catch(Exception exc)
			{
				m_LastError = exc.Message;
			}

			return bReturn;
		}
		#endregion

		// LOKALE Funktionen und Prozeduren
		#region LOKALE Funktionen und Prozeduren

        /// <summary>
        /// zips the given data
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
		private void Zip(byte[] source, ref byte[] target)
		{
			ZOutputStream sin = null;
			MemoryStream sout = new MemoryStream();

			sin = new ZOutputStream(sout, zlibConst.Z_DEFAULT_COMPRESSION);
			sin.Write(source, 0, source.Length);

			sin.finish();

			sout.Flush();
			sout.Position = 0;
			target = new byte[sout.Length];
			sout.Read(target, 0, (int)sout.Length);
			sin.Close();
			sout.Close();
		}

        /// <summary>
        /// computes the hashsum for the file protection
        /// </summary>
        /// <param name="strFileContent"></param>
        /// <returns></returns>
		private string ComputeFileHash(string strFileContent)
		{
			string strReturn="";
			StringBuilder hexString = new StringBuilder();
			MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
			byte[] sData = new byte[strFileContent.Length];
			char[] sChars = strFileContent.ToCharArray();
			// Each char is narrowed to its low byte, as clsDataReader checks it: a char above code
			// point 255 does not throw, and text without one hashes as before.
			for (int i=0;i<sChars.Length;i++)
			{
				sData[i]=(byte)strFileContent[i];
			}
			byte[] hashedDataBytes = md5Hasher.ComputeHash(sData);
			for (int i=0;i<hashedDataBytes.Length;i++)
			{
				hexString.Append(Convert.ToString(hashedDataBytes[i],16).PadLeft(2,'0'));
			}
			strReturn=hexString.ToString();
			return strReturn;
		}
		#endregion
	}

}
