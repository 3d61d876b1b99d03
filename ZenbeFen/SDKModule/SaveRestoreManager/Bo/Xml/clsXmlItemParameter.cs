/*
 * Builds the XML text for one device parameter: a Variable element whose attributes carry the
 * identifier, label, display text, validity and unit, and whose child element holds the raw value
 * under a tag named after an export type. The constructor maps the SDK variable type to that
 * export type. It then turns the value into an invariant-culture string for the typed child and,
 * separately, into display text. Finally it fills the template, escaping each inserted piece, and
 * hands the result to SetXmlFragment. Display text is either the supplied enum item or comes from
 * SingleSprintf, which emulates a single C printf conversion with String.Format.
 */
using System;
using System.Xml;
using SDKTYPELIBLib;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Security;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Xml
{
	[ComVisible(false)]
	public class clsXmlItemParameter : clsXmlItem
	{
		#region "Constant declaration"
		
		/// <summary>
		/// The placeholders are replaced by plain string substitution in the constructor;
		/// $TYPEDVALUE$ becomes a whole child element, such as
		/// &lt;val_U16Value&gt;42&lt;/val_U16Value&gt;.
		/// </summary>
		private const string CVARIABLETEMPLATE	= "<Variable \n" + 
												  "\tIdentifier=\"$IDENT$\" \n" + 
												  "\tLabel=\"$LABEL$\" \n" + 
												  "\tDisplayValue=\"$DISPLAYVALUE$\" \n" + 
												  "\tValidity=\"$VALIDITY$\" \n" +
												  "\tUnit=\"$UNIT$\">\n" +
												  "\t$TYPEDVALUE$ \n" +
												  "</Variable>";
		#endregion

		/// <summary>
		/// value must not be null, because value.GetType() and value.ToString() are called on it. A
		/// non-empty formatstring is also used directly, so formatstring must not be null unless
		/// enumitem is given.
		/// </summary>
		public clsXmlItemParameter(string id, string label, string formatstring, object value, bool valid, 
								   string unit, SDKTYPELIBLib.enumSDKVariableType variabletype,
								   string currentlanguageid, string enumitem)
		{
			string		sXmLContent = CVARIABLETEMPLATE;
			string		sValid = "";
			Int64		i64Day = 0;
			Int64		i64Month = 0;
			Int64		i64Year = 0;
			Int64		i64Datetime = 0;
			TypeConverter	conv = null;
			enumExportType	exporttype = enumExportType.val_Unknown;
			string		sVal = "";
			string		sDisplayValue = "";

			// The Boolean converter's invariant form gives "True" or "False", which is the text
			// the Validity attribute receives.
			conv = TypeDescriptor.GetConverter(valid.GetType());
			sValid = conv.ConvertToInvariantString(valid);
			
			// Several SDK types share one element name. Each W variant uses the same element as
			// its plain kind, and the S64 and U64 kinds are written under val_I32Value and
			// val_U32Value.
			switch (variabletype)
			{
				case enumSDKVariableType.SDK_VARIABLE_TYPE_ANALOG_SIGNAL:
				{
					exporttype = enumExportType.val_U16Value;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_ASCII: 
				{
					exporttype = enumExportType.val_U32Value;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_BIT_ENUMERATED: 
				{
					exporttype = enumExportType.val_U32Value;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_BOOLEAN_T: 
				{
					exporttype = enumExportType.val_U8Value;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_DATA_AND_TIME: 
				{
					exporttype = enumExportType.val_StringValue;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_EDD_DATE:
				{
					exporttype = enumExportType.val_EDDDate;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_EDD_DATE_AND_TIME:
				{
					exporttype = enumExportType.val_EDDDateAndTime;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_EDD_FLOAT:
				{
					exporttype = enumExportType.val_DoubleValue;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_ENUMERATED: 
				{
					exporttype = enumExportType.val_U16Value;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_ENUMERATED_BIT: 
				{
					exporttype = enumExportType.val_U32Value;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_ERROR: 
				{
					exporttype = enumExportType.val_U32Value;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_EVENT: 
				{
					exporttype = enumExportType.val_U8Value;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_FLOAT: 
				{
					exporttype = enumExportType.val_FloatValue;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_INDEX: 
				{
					exporttype = enumExportType.val_U32Value;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_INTEGER_S16: 
				{
					exporttype = enumExportType.val_I16Value;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_INTEGER_S16W: 
				{
					exporttype = enumExportType.val_I16Value;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_INTEGER_S32: 
				{
					exporttype = enumExportType.val_I32Value;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_INTEGER_S32W: 
				{
					exporttype = enumExportType.val_I32Value;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_INTEGER_S64: 
				{
					exporttype = enumExportType.val_I32Value;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_INTEGER_S64W: 
				{
					exporttype = enumExportType.val_I32Value;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_INTEGER_S8: 
				{
					exporttype = enumExportType.val_I8Value;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_INTEGER_S8W: 
				{
					exporttype = enumExportType.val_I8Value;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_OCTET_STRING: 
				{
					exporttype = enumExportType.val_StringValue;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_TIME:
				{
					exporttype = enumExportType.val_EDDTime;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_TIME_VALUE:
				{
					exporttype = enumExportType.val_EDDTimeValue;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_UNSIGNED_U16:
				{
					exporttype = enumExportType.val_U16Value;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_UNSIGNED_U16W: 
				{
					exporttype = enumExportType.val_U16Value;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_UNSIGNED_U32: 
				{
					exporttype = enumExportType.val_U32Value;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_UNSIGNED_U32W: 
				{
					exporttype = enumExportType.val_U32Value;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_UNSIGNED_U64:				
				{
					exporttype = enumExportType.val_U32Value;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_UNSIGNED_U64W: 				
				{
					exporttype = enumExportType.val_U32Value;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_UNSIGNED_U8: 
				{
					exporttype = enumExportType.val_U8Value;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_UNSIGNED_U8W: 
				{
					exporttype = enumExportType.val_U8Value;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_UNSIGNED_UX: 				
				{
					exporttype = enumExportType.val_U32Value;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_VISIBLE_STRING: 
				{
					exporttype = enumExportType.val_StringValue;
					break;
				}
				case enumSDKVariableType.SDK_VARIABLE_TYPE_UNKNOWN:
				default:
				{
					exporttype = enumExportType.val_Unknown;
					break;
				}
			}

			// For a known export type, the invariant-culture converter keeps the stored text
			// independent of the machine's culture, so a double is written with '.'. For an
			// unknown type, plain ToString is used instead.
			if (exporttype != enumExportType.val_Unknown)
			{
				conv = TypeDescriptor.GetConverter(value.GetType());
				sVal = conv.ConvertToInvariantString(value);
			}
			else
			{
				sVal = value.ToString();
			}

			
			// A non-null enum item text wins outright. It is used verbatim, the format string and
			// language are ignored, and the leading-whitespace trim below is skipped.
			if (enumitem != null)
			{
				sDisplayValue = enumitem;
			}
			else
			{				
				// SingleSprintf only accepts formats containing '%'. A bare specifier is therefore
				// completed here, for example "5.2f" becomes "%5.2f".
				if (formatstring != "")
				{
					if (formatstring.IndexOf("%") < 0)
					{
						formatstring = "%" + formatstring;
					}
				}

				switch (variabletype)
				{
					// These kinds are formatted without any change to the decimal separator.
					case enumSDKVariableType.SDK_VARIABLE_TYPE_INTEGER_S16:
					case enumSDKVariableType.SDK_VARIABLE_TYPE_INTEGER_S32:
					case enumSDKVariableType.SDK_VARIABLE_TYPE_INTEGER_S64:
					case enumSDKVariableType.SDK_VARIABLE_TYPE_INTEGER_S8:
					case enumSDKVariableType.SDK_VARIABLE_TYPE_UNSIGNED_U16:
					case enumSDKVariableType.SDK_VARIABLE_TYPE_UNSIGNED_U32:
					case enumSDKVariableType.SDK_VARIABLE_TYPE_UNSIGNED_U64:
					case enumSDKVariableType.SDK_VARIABLE_TYPE_UNSIGNED_U8:
					case enumSDKVariableType.SDK_VARIABLE_TYPE_UNSIGNED_UX:
					case enumSDKVariableType.SDK_VARIABLE_TYPE_INDEX:
					case enumSDKVariableType.SDK_VARIABLE_TYPE_DATA_AND_TIME:
					case enumSDKVariableType.SDK_VARIABLE_TYPE_VISIBLE_STRING:
					{
						if (formatstring != "")
						{
							sDisplayValue = SingleSprintf(formatstring, value);
						}
						else
						{
							sDisplayValue = value.ToString();
						}
						break;
					}
					// The float kinds and all W kinds share this path. For any language id other
					// than exactly "en", every '.' in the result becomes ','. For example, "3.14"
					// is shown as "3,14".
					case enumSDKVariableType.SDK_VARIABLE_TYPE_EDD_FLOAT:
					case enumSDKVariableType.SDK_VARIABLE_TYPE_FLOAT:
					case enumSDKVariableType.SDK_VARIABLE_TYPE_INTEGER_S16W:
					case enumSDKVariableType.SDK_VARIABLE_TYPE_INTEGER_S32W:
					case enumSDKVariableType.SDK_VARIABLE_TYPE_INTEGER_S64W:
					case enumSDKVariableType.SDK_VARIABLE_TYPE_INTEGER_S8W:
					case enumSDKVariableType.SDK_VARIABLE_TYPE_UNSIGNED_U16W:
					case enumSDKVariableType.SDK_VARIABLE_TYPE_UNSIGNED_U32W:
					case enumSDKVariableType.SDK_VARIABLE_TYPE_UNSIGNED_U64W:
					case enumSDKVariableType.SDK_VARIABLE_TYPE_UNSIGNED_U8W:
					{
						if (formatstring != "")
						{
							sDisplayValue = SingleSprintf(formatstring, value);
						}
						else
						{
							sDisplayValue = value.ToString();
						}
						if (currentlanguageid != "en")
						{
							sDisplayValue= sDisplayValue.Replace(".", ",");
						}
						break;
					}
					// The value packs a date into its low three bytes: byte 0 is the year offset
					// from 1900, byte 1 the month and byte 2 the day. The result is printed as
					// DD.MM.YYYY, with "%02d" turning a day of 5 into "05".
					case enumSDKVariableType.SDK_VARIABLE_TYPE_EDD_DATE:
					{
						i64Datetime = Convert.ToInt64(value);
						i64Year = i64Datetime & 0xFF;
						i64Year += 1900;
						i64Month = (i64Datetime >> 8) & 0xFF;
						i64Day = (i64Datetime >> 16) & 0xFF;
						sDisplayValue = SingleSprintf("%02d", i64Day) + "." + SingleSprintf("%02d", i64Month) + "." + SingleSprintf("%04d", i64Year);
						break;
					}
					// Octet strings are masked with one '*' per character of the value's text, so
					// "abc" shows as "***". The unmasked text is still written into the typed
					// child element.
					case enumSDKVariableType.SDK_VARIABLE_TYPE_OCTET_STRING:
					{
						int iLen = value.ToString().Length;

						string sAsterisks = "";

						while(iLen-- > 0)
						{
							sAsterisks += "*";
						}
						sDisplayValue = sAsterisks;
						break;
					}
					case enumSDKVariableType.SDK_VARIABLE_TYPE_UNKNOWN:
					default:
					{
						sDisplayValue = value.ToString();
						break;
					}
				}
				// TrimStart with an empty character array removes leading white space.
				// Right-aligned padding is therefore dropped again, and "%5d" of 42 ends up as
				// "42" rather than "   42".
				sDisplayValue = sDisplayValue.TrimStart(new char[]{});
			}

			// Each inserted piece goes through SecurityElement.Escape, so characters such as <, &,
			// and quotes in a label cannot break the attribute or element markup.
			sXmLContent = sXmLContent.Replace("$IDENT$", SecurityElement.Escape(id));
			sXmLContent = sXmLContent.Replace("$LABEL$", SecurityElement.Escape(label));
			sXmLContent = sXmLContent.Replace("$DISPLAYVALUE$", SecurityElement.Escape(sDisplayValue));
			sXmLContent = sXmLContent.Replace("$VALIDITY$", SecurityElement.Escape(sValid));
			sXmLContent = sXmLContent.Replace("$UNIT$", SecurityElement.Escape(unit));
			sXmLContent = sXmLContent.Replace("$TYPEDVALUE$", "<" + exporttype.ToString() + ">" +
															SecurityElement.Escape(sVal) +
															"</" + exporttype.ToString() + ">");

			this.SetXmlFragment(sXmLContent);
		}

		/// <summary>
		/// Formats one value with one printf-style conversion by translating width, flags and
		/// precision into a String.Format composite format. The regex must match the whole format:
		/// optional spaces, '%', flags, width, dots, precision, length modifiers, conversion
		/// letters and optional spaces. On a match, Split returns an empty string, the eight groups
		/// and another empty string, ten entries in all. Without a match it returns the input
		/// alone, and the failure text is produced. Length modifiers and the dot group are read but
		/// not used.
		/// </summary>
		private string SingleSprintf(string format, object val)
		{
			bool	bSuccess = false;
			string	outStr = "";

			string[] tokens= Regex.Split(format,
				"^( *)%([ \\-+0#]*)(\\d*)(\\.*)(\\d*)([lhI64]*)(\\w\\w*)( *)$");					  
			if(tokens!=null && tokens.Length==10)
			{
				// bSuccess is set to true here; the default case below turns it
				// back to false for an unknown conversion letter.
				bSuccess=true;
				string beforeFormat = tokens[1];
				string flags        = tokens[2];
				string width        = tokens[3];
				string digit        = tokens[5];
				string type         = tokens[7];
				string afterFormat  = tokens[8];
				// The letter is lowercased only for case selection. The original case is kept for
				// the .NET specifiers, so 'X' yields upper-case hex digits.
				switch(type.ToLower())
				{
					// Only a flags group of exactly "-" survives, giving left alignment. For
					// example, "%-8s" becomes "{0,-8}", and all other flags are dropped.
					case "s":   
					{
						string outArg = Convert.ToString(val);
						if(flags!="-") flags="";
						if(width.Length > 0)
						{
							outStr = String.Format("{0,"+flags+width+"}",outArg);
						}
						else
						{
							outStr = String.Format("{0}",outArg);
						}
						break;
					}
					// Negative values are wrapped as 32-bit unsigned before the %d path runs. For
					// example, -1 becomes 0xFFFFFFFF - 1 + 1 = 4294967295.
					case "u":   
					{
						long outArg = Convert.ToInt64(val);
						if(outArg<0) 
						{
							outArg = 0xFFFFFFFF + outArg + 1;
						}
						val = outArg;
						goto case "d";
					}
					// Width maps to String.Format alignment, with '-' giving left alignment. The
					// space flag adds a space only when there is no width and the value is not
					// negative. The '0' flag without '-' turns padding into zeros and moves a
					// minus sign to the front: "%05d" of -42 gives "  -42", then "00-42", then
					// "-0042".
					case "i":
					case "d":   
					{
						long outArg = Convert.ToInt64(val);
						if(width.Length>0)
						{
							string sign = "";
							if(flags.IndexOf("-")>=0) sign="-";
							outStr = String.Format("{0,"+sign+width+"}", outArg);
						}
						else
						{
							outStr = String.Format("{0}", outArg);
						}
						if(width.Length==0 && flags.IndexOf(" ")>=0 && outArg>=0)
						{
							outStr = " " + outStr;
						}
						if(flags.IndexOf("0")>=0 && flags.IndexOf("-")<0)
						{
							outStr = outStr.Replace(" ", "0");
							if(outStr.IndexOf("-")>0)
							{
								outStr = "-" + outStr.Remove(outStr.IndexOf("-"),1);
							}
						}
						break;
					}
					// With '#' and a positive value, "0x" replaces one or two leading zeros or is
					// put in front. With a width, the padding is rebuilt so the total width is
					// kept: "%#6x" of 255 gives "    ff", then "0xff", then "  0xff". For 'X', the
					// whole result, prefix included, is uppercased to "0X...".
					case "x":   
					{
						long outArg = Convert.ToInt64(val);
						if(width.Length>0)
						{
							string sign = "";
							if(flags.IndexOf("-")>=0) sign="-";
							outStr = String.Format("{0,"+sign+width+":"+type+"}", outArg);
						}
						else
						{
							outStr = String.Format("{0:"+type+"}", outArg);
						}
						if(flags.IndexOf("#")>=0 && outArg>0 )
						{
							if(outStr.StartsWith("00"))
							{
								outStr = "0x" + outStr.Remove(0,2);
							}
							else if(outStr.StartsWith("0"))
							{
								outStr = "0x" + outStr.Remove(0,1);
							}
							else if(!outStr.StartsWith(" "))
							{
								outStr = "0x" + outStr;
							}
							int pos = outStr.LastIndexOf(" ");
							if(pos>=0)
							{
								outStr = outStr.Remove(0,pos+1);
								outStr = "0x" + outStr;
							}
							while(pos-- > 1)
							{
								outStr=" "+outStr;
							}
							if(type=="X")
							{
								outStr = outStr.ToUpper();
							}
						}
						if(flags.IndexOf("0")>=0 && flags.IndexOf("-")<0)
						{
							outStr = outStr.Replace(" ", "0");
						}
						break;
					}
					// Precision is appended to the .NET specifier, so "%8.3f" becomes "{0,8:f3}".
					// The .NET 'e' format writes a three-digit exponent, as in "1.23e+003".
					case "e":
					case "f":
					{
						double outArg = Convert.ToDouble(val);
						if(width.Length>0)
						{
							width = "," + width;
						}
						// always treat 'e' type as double
						outStr = String.Format("{0"+width+":"+type+digit+"}", outArg);
						// String.Format only pads on the left, so the padding is moved to the
						// right by hand. For example, "%-8.2f" of 3.5 yields "    3.50", and then
						// "3.50" followed by four spaces.
						if(flags.IndexOf("-")>=0)
						{
							int pos = outStr.LastIndexOf(" ");
							if(pos<0) break;
							outStr = outStr.Substring(pos+1);
							while(pos-- >= 0) outStr += " ";
							break;
						}
						if(flags.IndexOf("0")>=0)
						{
							outStr = outStr.Replace(" ", "0");
							if(outArg<0 && outStr.IndexOf("-")>0)
							{
								outStr = "-" + outStr.Remove(outStr.IndexOf("-"),1);
							}
						}
						break;
					}
					// .NET not support "%g" -> "%f" + "%e", choose good result
					case "g":   
					{
						string formatF = format.Replace("g", "f");
						formatF = formatF.Replace("G", "F");
						string outStrF = SingleSprintf( formatF, val);
						
						string formatE = format.Replace("g", "e");
						formatE = formatE.Replace("G", "E");
						outStr = SingleSprintf( formatE, val );
						if(outStr.Length>outStrF.Length)
						{
							outStr = outStrF;
						}
						break;
					}
					// Any other conversion letter counts as a failure.
					default:
						bSuccess=false;
						break;
				}
				// Spaces that surrounded the specifier in the format are put back around the
				// result.
				if(bSuccess)
				{
					outStr = beforeFormat + outStr + afterFormat;
				}
			}
			// On failure, the value's text is returned with the format appended, for example "42
			// (format?(%q)".
			if(!bSuccess)
			{
				outStr = val.ToString() + " (format?(" + format + ")";
			}
			return outStr;
		}

	}
}
