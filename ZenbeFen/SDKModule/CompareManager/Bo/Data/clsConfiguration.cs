/*
 * Reads CWCompareManager.xml from the data folder given to the constructor and lets the first
 * Configuration element in it override the built-in variable names, which the properties then
 * expose read-only. A missing file, a read or parse failure, or no Configuration element leaves
 * every default in place. An absent attribute leaves only its own field at the default.
 */
using System;
using System.IO;

using System.Xml;

namespace ZenbeFen.SDKModule.CompareManager.Bo.Data
{
  /// <summary>
  /// Holds the device variable names the plug-in looks up. Each starts with a built-in default and
  /// may be replaced by an attribute of the first Configuration element in SyveTra.xml.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(false)] 
	public class clsConfiguration
	{

    /// <summary>
    /// These are the defaults used when the file gives no matching attribute; the constructor
    /// passes each field by ref to SetVariable.
    /// </summary>
    private string m_ParameterUnitEnumVariable = "UnitsIndex";
    private string m_ParameterUnitVariable = "ValueUnitsIndex";
    private string m_ParameterOfflineMenuVariable = "offline_root_menu";
    private string m_TagVariable = "phys_tag_desc";
    private string m_DeviceRevisionVariable = "PaPbBlockObjectDevRev";
    private string m_DeviceRevisionCompatibleVariable = "PaPbBlockObjectDevRevComp";

    public string ParameterOfflineMenuVariable
    {
      get
      {
        return m_ParameterOfflineMenuVariable;
      }
    }

    public string DeviceRevisionVariable
    {
      get
      {
        return m_DeviceRevisionVariable;
      }
    }

    public string DeviceRevisionCompatibleVariable
    {
      get
      {
        return m_DeviceRevisionCompatibleVariable;
      }
    }

    public string TagVariable
    {
      get
      {
        return m_TagVariable;
      }
    }

    public string ParameterUnitEnumVariable
    {
      get
      {
        return m_ParameterUnitEnumVariable;
      }
    }

    public string ParameterUnitVariable
    {
      get
      {
        return m_ParameterUnitVariable;
      }
    }

    /// <summary>
    /// Overwrites value only when the attribute exists, so an absent attribute keeps the default,
    /// while an empty attribute replaces it with an empty string.
    /// </summary>
    private void SetVariable(XmlElement element, string attribute, ref string value)
    {
      if (element.HasAttribute(attribute))
      {
        value = element.Attributes[attribute].Value;
      }
    }

    /// <summary>
    /// Only the text "1", after trimming, gives true; any other present value, such as "true" or
    /// "0", gives false.
    /// </summary>
    private void SetVariable(XmlElement element, string attribute, ref bool value)
    {
      if (element.HasAttribute(attribute))
      {
        value = (element.Attributes[attribute].Value.Trim()=="1");
      }
    }

    /// <summary>
    /// A value Convert.ToInt32 cannot parse, such as "abc" or one beyond the int range, is
    /// swallowed and leaves the previous value.
    /// </summary>
    private void SetVariable(XmlElement element, string attribute, ref int value)
    {
      if (element.HasAttribute(attribute))
      {
        try
        {
          value = Convert.ToInt32(element.Attributes[attribute].Value);
        }
        catch
        {
        }
      }
    }

    public clsConfiguration(string datapath)
    {
      // The name is appended after a backslash, so "D:\data" becomes
      // "D:\data\CWCompareManager.xml".
      string filename = datapath + @"\CWCompareManager.xml";
      if (File.Exists(filename))
      {
        XmlDocument xd = new XmlDocument();
        // Any exception from opening, reading or parsing sets xd to null, and the check below then
        // treats the file as missing.
        try
        {
          StreamReader sr = File.OpenText(filename);
          string scontent = "";
          scontent = sr.ReadToEnd();
          sr.Close();
          xd.LoadXml(scontent);
        }
        catch (Exception)
        {
          xd = null;
        }
        if (xd != null)
        {
          // GetElementsByTagName searches the whole document in document order, so a Configuration
          // element at any depth counts, and only the first one is used.
          XmlNodeList list = xd.GetElementsByTagName("Configuration");
          if ((list != null) && (list.Count > 0))
          {
            XmlElement configureelement = list[0] as XmlElement;
            if (configureelement != null)
            {
              SetVariable(configureelement, "tagVariable", ref m_TagVariable);
              SetVariable(configureelement, "deviceRevisionVariable", ref m_DeviceRevisionVariable);
              SetVariable(configureelement, "deviceRevisionCompatibleVariable", ref m_DeviceRevisionCompatibleVariable);
              SetVariable(configureelement, "parameterOfflineMenuVariable", ref m_ParameterOfflineMenuVariable);              
              SetVariable(configureelement, "parameterUnitEnumVariable", ref m_ParameterUnitEnumVariable);              
              SetVariable(configureelement, "parameterUnitVariable", ref m_ParameterUnitVariable);
            }

          }
        }

      }

    }
  }
}
