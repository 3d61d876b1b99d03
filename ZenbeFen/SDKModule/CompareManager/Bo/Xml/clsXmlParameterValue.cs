/*
 * Builds one parameter value from a Variable element: the identifier, unit and validity
 * attributes, and a value taken from the child elements. A child element whose name matches an
 * enumExportType member, ignoring case, is converted with a TypeConverter chosen by that member,
 * and unmatched names are skipped. The entry ends up valid only when the Validity attribute reads
 * true, the identifier is not empty and a value was found. clsDataReader keeps only valid entries.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using System.ComponentModel;

namespace ZenbeFen.SDKModule.CompareManager.Bo.Xml {
    [ComVisible(false)]
    public class clsXmlParameterValue {
        #region constructor, properties & private members

        /// <summary>
        /// Defaults are set again in the constructor: an empty id and unit, a null value and false
        /// validity.
        /// </summary>
        private string m_Id;
        private object m_Value;
        private bool m_Valid;
        private string m_Unit;

        public string Id {
            get {
                return m_Id;
            }
        }

        public object Value {
            get {
                return m_Value;
            }
        }

        public bool Valid {
            get {
                return m_Valid;
            }
        }

        public string Unit {
            get {
                return m_Unit;
            }
        }

        /// <summary>
        /// The element must not be null, since HasAttribute is called on it directly.
        /// </summary>
        public clsXmlParameterValue(XmlElement parameterelement) {
            m_Id = "";
            m_Value = null;
            m_Valid = false;
            m_Unit = "";
            TypeConverter converter = null;
            if (parameterelement.HasAttribute("Identifier")) {
                m_Id = parameterelement.Attributes["Identifier"].Value;
            }
            if (parameterelement.HasAttribute("Unit")) {
                m_Unit = parameterelement.Attributes["Unit"].Value;
            }
            if (parameterelement.HasAttribute("Validity")) {
                // BooleanConverter accepts "true" or "false" in any case; any other Validity text
                // makes the constructor throw.
                converter = TypeDescriptor.GetConverter(m_Valid.GetType());
                m_Valid = (bool)converter.ConvertFromInvariantString(parameterelement.Attributes["Validity"].Value);
            }
            XmlElement xe;
            bool known;
            enumExportType exporttype;
            // When several recognised child elements are present, each overwrites m_Value, so the
            // last one wins.
            foreach (XmlNode n in parameterelement.ChildNodes) {
                xe = null;
                xe = n as XmlElement;
                if (xe != null) {
                    known = true;
                    exporttype = enumExportType.val_Unknown;
                    try {
                        // The element name must be an enumExportType member name, e.g.
                        // "val_doublevalue" matches val_DoubleValue; a name that does not parse is
                        // skipped.
                        exporttype = (enumExportType)Enum.Parse(typeof(enumExportType), xe.Name, true);
                    } catch {
                        known = false;
                    }
                    if (known) {
                        switch (exporttype) {
                            case enumExportType.val_EDDDate:
                                // Date, time, date-and-time and time values are all converted as
                                // double.
                                converter = TypeDescriptor.GetConverter(typeof(double));
                                break;
                            case enumExportType.val_EDDTime:
                                converter = TypeDescriptor.GetConverter(typeof(double));
                                break;
                            case enumExportType.val_EDDDateAndTime:
                                converter = TypeDescriptor.GetConverter(typeof(double));
                                break;
                            case enumExportType.val_EDDDuration:
                                // Duration and the integer widths up to I32 are parsed as int; U32
                                // as long, so that values above int.MaxValue fit.
                                converter = TypeDescriptor.GetConverter(typeof(int));
                                break;
                            case enumExportType.val_EDDTimeValue:
                                converter = TypeDescriptor.GetConverter(typeof(double));
                                break;
                            case enumExportType.val_ByteArrayValue:
                                // Byte-array content is kept as its text form, with no conversion.
                                converter = TypeDescriptor.GetConverter(typeof(string));
                                break;
                            case enumExportType.val_DoubleValue:
                                converter = TypeDescriptor.GetConverter(typeof(double));
                                break;
                            case enumExportType.val_FloatValue:
                                // Float values are parsed as float, not double, so they keep only
                                // float precision.
                                converter = TypeDescriptor.GetConverter(typeof(float));
                                break;
                            case enumExportType.val_I8Value:
                                converter = TypeDescriptor.GetConverter(typeof(int));
                                break;
                            case enumExportType.val_I16Value:
                                converter = TypeDescriptor.GetConverter(typeof(int));
                                break;
                            case enumExportType.val_I32Value:
                                converter = TypeDescriptor.GetConverter(typeof(int));
                                break;
                            case enumExportType.val_StringValue:
                                converter = TypeDescriptor.GetConverter(typeof(string));
                                break;
                            case enumExportType.val_U8Value:
                                converter = TypeDescriptor.GetConverter(typeof(int));
                                break;
                            case enumExportType.val_U16Value:
                                converter = TypeDescriptor.GetConverter(typeof(int));
                                break;
                            case enumExportType.val_U32Value:
                                converter = TypeDescriptor.GetConverter(typeof(long));
                                break;
                            case enumExportType.val_Unknown:
                                // With no converter the raw inner text is stored as a string.
                                converter = null;
                                break;
                            default:
                                converter = null;
                                break;
                        }
                        if (converter == null) {
                            m_Value = xe.InnerText;
                        } else {
                            // Conversion uses the invariant culture, so "1.5" reads as 1.5
                            // whatever the system locale. For example,
                            // <val_I16Value>-12</val_I16Value> gives a boxed int of -12. Text that
                            // does not parse for the chosen type throws out of the constructor.
                            m_Value = converter.ConvertFromInvariantString(xe.InnerText);
                        }
                    }
                }
            }
            // Validity can only be withdrawn here, never granted: a missing identifier or value
            // overrides a Validity of true.
            if (m_Valid) {
                if ((m_Id == "") || (m_Value == null)) {
                    m_Valid = false;
                }
            }
        }

        #endregion
    }
}
