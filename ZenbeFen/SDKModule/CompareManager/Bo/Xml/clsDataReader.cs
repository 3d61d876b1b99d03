/*
 * Loads a compressed export file and gives access to its parameter and device values. LoadFile
 * reads the whole file, decompresses it, decodes it as UTF-8 and splits off a trailing
 * 32-character checksum from the XML text. InterpretXml parses that text. LoadVariableList then
 * builds a table of clsXmlParameterValue keyed by identifier and reads the device element, and
 * GetParameter looks entries up. CheckFileHash needs only LoadFile; it compares an MD5 hex string
 * of the XML text with the stored checksum. The order of calls must be LoadFile, then
 * InterpretXml, then LoadVariableList.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using ComponentAce.Compression.Libs.zlib;

using ZenbeFen.SDKModule.CompareManager.Bo.General;

namespace ZenbeFen.SDKModule.CompareManager.Bo.Xml {
    [ComVisible(false)]
    public class clsDataReader : clsBaseClass {
        #region constructor, properties & private members

        public clsDataReader(string filename) {
            m_FileName = filename;
        }

        public clsXmlDeviceValue DeviceValue {
            get {
                return m_DeviceValue;
            }
        }

        private string m_FileName = "";
        private string m_XmlData = "";
        /// <summary>
        /// Compared case-sensitively with a lowercase hex string built in CheckFileHash, so an
        /// uppercase checksum in the file does not match.
        /// </summary>
        private string m_Checksum = "";

        /// <summary>
        /// 32 is the length of an MD5 hash written as hex: 16 bytes at two characters each.
        /// </summary>
        private const int CCHECKSUMLENGTH = 32;

        private XmlDocument m_XmlDoc = null;
        private Hashtable m_Variables = null;
        private clsXmlDeviceValue m_DeviceValue = null;

        #endregion

        #region Proxies
        #endregion

        #region Methods
        protected override bool Dispose(bool disposing) {
            return base.Dispose(disposing);
        }

        /// <summary>
        /// Returns null before LoadVariableList has run, or when no valid variable has this
        /// identifier.
        /// </summary>
        public clsXmlParameterValue GetParameter(string id) {
            clsXmlParameterValue param = null;
            if (m_Variables != null && m_Variables.ContainsKey(id)) {
                param = m_Variables[id] as clsXmlParameterValue;
            }
            return param;
        }


        /// <summary>
        /// Writes the compressed bytes through a ZOutputStream wrapped around a memory stream.
        /// finish flushes the remaining output, and then the result is copied into a new array that
        /// is assigned to target. Exceptions are left to the caller; LoadFile turns them into
        /// failure.
        /// </summary>
        private void UnZip(byte[] source, ref byte[] target) {
            ZOutputStream outStream = null;
            MemoryStream msout = new MemoryStream();
            outStream = new ZOutputStream(msout);

            outStream.Write(source, 0, source.Length);
            outStream.finish();

            msout.Flush();
            // Rewinding is needed because writing leaves the position at the end, where Read would
            // copy nothing.
            msout.Position = 0;

            target = new byte[msout.Length];
            msout.Read(target, 0, (int)msout.Length);

            outStream.Close();
            msout.Close();
        }

        /// <summary>
        /// Only decompression errors are caught; a missing or unreadable file throws out of this
        /// method. The decoded text must be longer than 32 characters. For example, 1032 characters
        /// give characters 1000 to 1031 as the checksum and the first 1000 as the XML. Text of 32
        /// characters or fewer returns false.
        /// </summary>
        public bool LoadFile() {
            bool bSuccess = false;

            byte[] zippeddata = null;
            byte[] unzippeddata = null;
            string unzippeddatastring = "";

            // Cleared first, so after a failed load InterpretXml and CheckFileHash both return
            // false.
            m_XmlData = "";
            FileInfo fi = new FileInfo(m_FileName);
            zippeddata = new byte[fi.Length];
            FileStream fs = File.OpenRead(m_FileName);
            fs.Read(zippeddata, 0, zippeddata.Length);
            fs.Close();
            bSuccess = true;
            try {
                UnZip(zippeddata, ref unzippeddata);
            } catch (Exception) {
                bSuccess = false;
            }
            if (bSuccess) {
                UTF8Encoding utf8 = new UTF8Encoding();
                char[] unzippeddatachar = utf8.GetChars(unzippeddata);
                unzippeddatastring = new string(unzippeddatachar);
            }
            if ((bSuccess) && (unzippeddatastring.Length > CCHECKSUMLENGTH)) {
                m_Checksum = unzippeddatastring.Substring(unzippeddatastring.Length - CCHECKSUMLENGTH, CCHECKSUMLENGTH);
                m_XmlData = unzippeddatastring.Substring(0, unzippeddatastring.Length - CCHECKSUMLENGTH);
            } else {
                bSuccess = false;
            }
            return bSuccess;
        }

        /// <summary>
        /// Returns false when LoadFile has left no text, or when the text is not well-formed XML.
        /// </summary>
        public bool InterpretXml() {
            bool bSuccess = false;
            if (m_XmlData != "") {
                m_XmlDoc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched.
                m_XmlDoc.XmlResolver = null;
                try {
                    m_XmlDoc.LoadXml(m_XmlData);
                    bSuccess = true;
                } catch (Exception) {
                    
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Collects every element named Variable anywhere in the document and keeps only valid
        /// ones. For a duplicate identifier the first one wins. The device values fall back to
        /// defaults when there is no Device element, and the method returns true whenever a parsed
        /// document exists.
        /// </summary>
        public bool LoadVariableList() {
            bool bSuccess = false;
            if (m_XmlDoc != null) {
                XmlNodeList xnl = m_XmlDoc.GetElementsByTagName("Variable");
                m_Variables = new Hashtable();
                if (xnl != null) {
                    XmlElement xe = null;
                    clsXmlParameterValue pv;
                    foreach (XmlNode n in xnl) {
                        xe = n as XmlElement;
                        if (xe != null) {
                            pv = new clsXmlParameterValue(xe);
                            if (pv.Valid) {
                                if (m_Variables.ContainsKey(pv.Id) == false) {
                                    m_Variables.Add(pv.Id, pv);
                                }
                            }
                        }
                    }
                    bSuccess = true;
                }
                xnl = m_XmlDoc.GetElementsByTagName("Device");
                if ((xnl != null) && (xnl.Count > 0)) {
                    m_DeviceValue = new clsXmlDeviceValue(xnl[0] as XmlElement);
                } else {
                    m_DeviceValue = new clsXmlDeviceValue(null);
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Each hash byte becomes two lowercase hex digits, e.g. byte 0x0A gives "0a". The method
        /// returns true only when that 32-character string equals the stored checksum exactly.
        /// </summary>
        public bool CheckFileHash() {
            bool bSuccess = false;
            if (m_XmlData != "") {
                // Each char is narrowed to one byte; a char above 255 keeps its low byte.
                // The hash is computed over these bytes, not over UTF-8.
                byte[] data = new byte[m_XmlData.Length];
                int iStrCount;
                for (iStrCount = 0; iStrCount < m_XmlData.Length; iStrCount++) {
                    data[iStrCount] = (byte)m_XmlData[iStrCount];
                }
                StringBuilder sb = new StringBuilder();
                MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
                byte[] hash = md5.ComputeHash(data);
                for (iStrCount = 0; iStrCount < hash.Length; iStrCount++) {
                    sb.Append(Convert.ToString(hash[iStrCount], 16).PadLeft(2, '0'));
                }
                string dataHash = sb.ToString();
                if (m_Checksum.Equals(dataHash)) {
                    bSuccess = true;
                }
            }
            return bSuccess;
        }

        #endregion
    }
}
