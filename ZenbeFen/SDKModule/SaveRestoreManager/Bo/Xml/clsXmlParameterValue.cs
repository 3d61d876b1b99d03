/*
 * Reads one parameter element back into an identifier, a typed value and a validity flag, which
 * are exposed read-only. The identifier comes from the Identifier attribute, and validity comes
 * from the Validity attribute parsed as a Boolean. The value comes from a child element whose name
 * matches an enumExportType member. That member picks the TypeConverter that parses the element's
 * text, and elements with any other name are ignored. A parameter read as valid is downgraded when
 * it lacks an identifier or a value.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Xml
{
	#region "Class clsXmlParameterValue"

	[ComVisible(false)]
	public class clsXmlParameterValue
	{
		#region "Attributes declaration"

		private string m_Id;
		private object m_Value;
		private bool m_Valid;

		public string Id
		{
			get
			{
				return m_Id;
			}
		}

		public object Value
		{
			get
			{
				return m_Value;
			}
		}

		public bool Valid
		{
			get
			{
				return m_Valid;
			}
		}

		#endregion

		#region "Constructor"

		/// <summary>
		/// Missing attributes leave the defaults: an empty identifier, a null value and false
		/// validity.
		/// </summary>
		public clsXmlParameterValue(XmlElement parameterelement)
		{
			m_Id = "";
			m_Value = null;
			m_Valid = false;

			TypeConverter conv = null;

			if (parameterelement.HasAttribute("Identifier"))
			{
				m_Id = parameterelement.Attributes["Identifier"].Value;
			}

			// The invariant Boolean converter accepts "True" or "False" in any case. Any other
			// text makes the conversion throw out of the constructor.
			if (parameterelement.HasAttribute("Validity"))
			{
				conv = TypeDescriptor.GetConverter(m_Valid.GetType());
				m_Valid = (bool)conv.ConvertFromInvariantString(parameterelement.Attributes["Validity"].Value);
			}

			// Only element children are examined. Each one whose name parses as an enumExportType
			// member, ignoring case, overwrites m_Value, so when there are several the last one
			// wins.
			foreach (XmlNode node in parameterelement.ChildNodes)
			{
				XmlElement element = null;
				element = node as XmlElement;
				if (element != null)
				{
					bool bRet=true;
					enumExportType etype = enumExportType.val_Unknown;
					try
					{
						etype = (enumExportType)Enum.Parse(typeof(enumExportType), element.Name, true);
					}
					catch
					{
						bRet=false;
					}
					if (bRet)
					{
						switch(etype)
						{
							case enumExportType.val_EDDDate: 
							{
								conv = TypeDescriptor.GetConverter(typeof(System.Double));
								break;
							}
							case enumExportType.val_EDDTime: 
							{
								conv = TypeDescriptor.GetConverter(typeof(System.Double));
								break;
							}
							case enumExportType.val_EDDDateAndTime: 
							{
								conv = TypeDescriptor.GetConverter(typeof(System.Double));
								break;
							}
							case enumExportType.val_EDDDuration: 
							{
								conv = TypeDescriptor.GetConverter(typeof(System.Int32));
								break;
							}
							case enumExportType.val_EDDTimeValue: 
							{
								conv = TypeDescriptor.GetConverter(typeof(System.Double));
								break;
							}
							// The text is kept as it stands, as octet strings are; there is no
							// converter from a string to a byte array.
							case enumExportType.val_ByteArrayValue: 
							{
								conv = TypeDescriptor.GetConverter(typeof(System.String));
								break;
							}
							case enumExportType.val_DoubleValue: 
							{
								conv = TypeDescriptor.GetConverter(typeof(System.Double));
								break;
							}
							case enumExportType.val_FloatValue: 
							{
								conv = TypeDescriptor.GetConverter(typeof(System.Single));
								break;
							}
							// The integer kinds are read as Int32, except U32, which is read as
							// Int64 so that values above Int32.MaxValue fit.
							case enumExportType.val_I8Value: 
							{
								conv = TypeDescriptor.GetConverter(typeof(System.Int32));
								break;
							}
							case enumExportType.val_I16Value: 
							{
								conv = TypeDescriptor.GetConverter(typeof(System.Int32));
								break;
							}
							case enumExportType.val_I32Value: 
							{
								conv = TypeDescriptor.GetConverter(typeof(System.Int32));
								break;
							}
							case enumExportType.val_StringValue: 
							{
								conv = TypeDescriptor.GetConverter(typeof(System.String));
								break;
							}
							case enumExportType.val_U8Value: 
							{
								conv = TypeDescriptor.GetConverter(typeof(System.Int32));
								break;
							}
							case enumExportType.val_U16Value: 
							{
								conv = TypeDescriptor.GetConverter(typeof(System.Int32));
								break;
							}
							case enumExportType.val_U32Value: 
							{
								conv = TypeDescriptor.GetConverter(typeof(System.Int64));
								break;
							}
							case enumExportType.val_Unknown: 
							default:
							{
								conv = null;
								break;
							}
						}

						// An unknown type keeps the raw text as a string. Otherwise the invariant
						// conversion applies, and malformed text throws, since the try above
						// covers only Enum.Parse.
						if (conv == null)
						{
							m_Value = element.InnerText;
						}
						else
						{
							m_Value = conv.ConvertFromInvariantString(element.InnerText);
						}
					}
				}
			}
			// A parameter flagged valid loses that flag when the identifier is empty or no typed
			// child element was found. For example, Validity="True" with no typed child reads as
			// not valid.
			if (m_Valid)
			{
				if ((m_Id == "") || (m_Value == null))
				{
					m_Valid = false;
				}
			}
		}

		#endregion
	}

	#endregion
}
