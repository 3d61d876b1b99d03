/*
 * Holds the device identity read from the attributes of a Device element: Manufacturer, DeviceID
 * and DeviceRev as integers, and DDRev as text. A null element or a missing attribute leaves the
 * defaults of 0 and "". An integer attribute that fails to parse, or is out of range for int, also
 * gives 0, so construction never fails on bad attribute text.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;

namespace ZenbeFen.SDKModule.CompareManager.Bo.Xml {
    [ComVisible(false)]
    public class clsXmlDeviceValue {
        public int ManufacturerId {
            get {
                return m_ManufacturerId;
            }
        }

        public int DeviceId {
            get {
                return m_DeviceId;
            }
        }

        public string DDRev {
            get {
                return m_DDRev;
            }
        }

        public int DeviceRevision {
            get {
                return m_DeviceRevision;
            }
        }

        private int m_ManufacturerId = 0;
        private int m_DeviceId = 0;
        private string m_DDRev = "";
        private int m_DeviceRevision = 0;

        /// <summary>
        /// A null element is allowed; clsDataReader passes null when the file has no Device
        /// element.
        /// </summary>
        public clsXmlDeviceValue(XmlElement element) {
            if (element != null) {
                if (element.HasAttribute("Manufacturer")) {
                    try {
                        m_ManufacturerId = Convert.ToInt32(element.Attributes["Manufacturer"].Value);
                    } catch {
                        m_ManufacturerId = 0;
                    }
                }
                if (element.HasAttribute("DeviceID")) {
                    try {
                        m_DeviceId = Convert.ToInt32(element.Attributes["DeviceID"].Value);
                    } catch {
                        m_DeviceId = 0;
                    }
                }
                if (element.HasAttribute("DDRev")) {
                    m_DDRev = element.Attributes["DDRev"].Value;
                }
                if (element.HasAttribute("DeviceRev")) {
                    try {
                        m_DeviceRevision = Convert.ToInt32(element.Attributes["DeviceRev"].Value);
                    } catch {
                        m_DeviceRevision = 0;
                    }
                }
            }
        }

    }
}
