/*
 * Holds the names of device variables and menus, and the enumeration values they are compared
 * with, that the save/restore logic looks up. Built-in defaults apply unless an optional XML file
 * in the data folder overrides them. The constructor reads that file once, and each attribute
 * found on the first Configuration element replaces the matching field through the SetVariable
 * overload for that field's type. A missing attribute keeps its field's default, and a missing,
 * unreadable or unparsable file keeps all of them. After construction the values are only readable
 * through the properties, so one instance can be shared by every caller.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data
{
  [ComVisible(false)]
	public class clsConfiguration
	{

    /// <summary>
    /// Each string field names a device variable or menu, and each int field is an enumeration
    /// value that variable is compared with; the constructor may replace any of the fields it
    /// passes to SetVariable.
    /// </summary>
    string   m_UpDownloadActivateVariable              = "UpDownloadActivate";
    string   m_DownloadActivateVariable                = "DownloadActivate";

    string   m_ParameterOfflineMenuVariable            = "offline_root_menu";
    string   m_DownloadModeVariable                    = "DownloadMode";
    /// <summary>
    /// Enumeration values of the variable named by m_DownloadModeVariable; the attributes
    /// downloadModeEnumIdSmooth and downloadModeEnumIdStrict override them independently of each
    /// other.
    /// </summary>
    int      m_DownloadModeEnumIdSmooth                = 0;
    int      m_DownloadModeEnumIdStrict                = 1;

    string   m_TagVariable                             = "phys_tag_desc";            

    string   m_StatusLockingVariable                   = "StatusLocking";
    int      m_StatusLockingEnumIdUnlocked             = 3;
    int      m_StatusLockingEnumIdUnlockedService      = 4;
    
    string   m_LastUdlStatusVariable                   = "LAST_UDL_STATUS";           
    int      m_LastUdlStatusEnumIdUploadActive         = 129;                          
    int      m_LastUdlStatusEnumIdDownloadActive       = 1;                           
    int      m_LastUdlStatusEnumIdWarning              = 5;                 
    
    string   m_RestoreActiveVariable                   = "RestoringActive";
    string   m_UploadHappenedVariable                  = "UploadHappened";

    string   m_DeviceRevisionVariable                  = "PaPbBlockObjectDevRev";
    string   m_DeviceRevisionCompatibleVariable        = "PaPbBlockObjectDevRevComp";
    /// <summary>
    /// The constructor reads no attribute for this field, so this fixed value is the only one
    /// DataSetSelectionVariable ever returns.
    /// </summary>
    string   m_DataSetSelectionVariable                = "DataSetSelection";
    
    string   m_UdlOpCodeVariable                       = "PaPbPtaOpCode";
    int      m_UdlOpCodeEnumIdConfirm                  = 5;
    
    string   m_ParameterExportMenuVariable             = "upload_to_device_root_menu";
    string   m_ParameterImportMenuVariable             = "download_to_device_root_menu";
    /// <summary>
    /// Read through the bool overload, so only an attribute value of "1" (after trimming) turns
    /// this on.
    /// </summary>
    bool     m_GenerateAdditionalUncompressedXml       = false;

    /// <summary>
    /// Like m_DataSetSelectionVariable, these three fields are never read from the configuration
    /// file, so the values here are the only ones the properties return.
    /// </summary>
    string   m_InvokeFunctionVariable                  = "__DDC__INVOKEFUNCTIONID";
    int      m_InvokeFunctionUploadId                  = 31425;
    int      m_InvokeFunctionDownloadId                = 31426;


    public clsConfiguration(string datapath)
    {
      // The file name is joined with a literal backslash, e.g. datapath "D:\data" gives
      // "D:\data\CWSaveRestoreManager.xml".
      string cfgfile = datapath + "\\CWSaveRestoreManager.xml";
      
      if (File.Exists(cfgfile))
      {
        XmlDocument doc = new XmlDocument();
          
        // Any exception while opening, reading or parsing lands in the catch below, which drops
        // the document so every field keeps its default.
        try
        {
          StreamReader sr = File.OpenText(cfgfile);
          string xmlstring = "";
                
          // The whole file is read into a string and parsed with LoadXml, so the text is decoded
          // by File.OpenText (UTF-8 unless a byte order mark says otherwise), not by the XML
          // declaration.
          xmlstring = sr.ReadToEnd();
                    
                sr.Close();

          doc.LoadXml(xmlstring);
        }
            catch(Exception ex)
            {                                              	
              // Null marks the failure for the check below; the exception itself is discarded.
              doc = null;
            }
                
        if (doc != null)
        {
          // GetElementsByTagName searches the whole document, so Configuration need not be the
          // root element; only the first match in document order is used.
          XmlNodeList nodelist = doc.GetElementsByTagName("Configuration");
                    
          if (nodelist != null)
          {
            if (nodelist.Count > 0)
            {
              XmlElement element = nodelist[0] as XmlElement;
                        
              if (element != null)
              {       
                // Each call changes its field only when the attribute is present, and XML
                // attribute names are case-sensitive, so an attribute written "TagVariable" would
                // be ignored.
                this.SetVariable(element, "tagVariable",                   ref this.m_TagVariable);
                
                this.SetVariable(element, "lastUdlStatusVariable",         ref this.m_LastUdlStatusVariable);
                this.SetVariable(element, "restoreActiveVariable",         ref this.m_RestoreActiveVariable);
                
                this.SetVariable(element, "uploadHappenedVariable",        ref this.m_UploadHappenedVariable);
                this.SetVariable(element, "deviceRevisionVariable",        ref this.m_DeviceRevisionVariable);
                this.SetVariable(element, "deviceRevisionCompatibleVariable", ref this.m_DeviceRevisionCompatibleVariable);
                this.SetVariable(element, "parameterImportMenuVariable",   ref this.m_ParameterImportMenuVariable);
                this.SetVariable(element, "parameterExportMenuVariable",   ref this.m_ParameterExportMenuVariable);
                this.SetVariable(element, "generateAdditionalUncompressedXml", ref m_GenerateAdditionalUncompressedXml);
                
                // The attribute for the download mode variable is named "downloadMode", without
                // the "Variable" suffix that the other variable-name attributes carry.
                this.SetVariable(element, "downloadMode",                  ref this.m_DownloadModeVariable);
                // Integer attributes go through the int overload, so a value that is not a valid
                // Int32, such as "abc" or "99999999999", leaves the default in place.
                this.SetVariable(element, "downloadModeEnumIdSmooth",      ref this.m_DownloadModeEnumIdSmooth);
                this.SetVariable(element, "downloadModeEnumIdStrict",      ref this.m_DownloadModeEnumIdStrict);
                this.SetVariable(element, "parameterOfflineMenuVariable",  ref this.m_ParameterOfflineMenuVariable);
                
                this.SetVariable(element, "udlOpCodeVariable",             ref this.m_UdlOpCodeVariable);
                this.SetVariable(element, "udlOpCodeEnumIdConfirm",        ref this.m_UdlOpCodeEnumIdConfirm);
                
                this.SetVariable(element, "lastUdlStatusEnumIdWarning",    ref this.m_LastUdlStatusEnumIdWarning);
                this.SetVariable(element, "lastUdlStatusEnumIdDownloadActive", ref this.m_LastUdlStatusEnumIdDownloadActive);
                this.SetVariable(element, "lastUdlStatusEnumIdUploadActive", ref this.m_LastUdlStatusEnumIdUploadActive);
                
                this.SetVariable(element, "statusLockingVariable",         ref this.m_StatusLockingVariable);
                this.SetVariable(element, "statusLockingEnumIdUnlocked",   ref this.m_StatusLockingEnumIdUnlocked);
                this.SetVariable(element, "statusLockingEnumIdUnlockedService", ref this.m_StatusLockingEnumIdUnlockedService);

                this.SetVariable(element, "upDownloadActivateVariable",    ref this.m_UpDownloadActivateVariable);
                this.SetVariable(element, "downloadActivateVariable",      ref this.m_DownloadActivateVariable);
              }
            }
          }
        }
      }
    }


    /// <summary>
    /// Copies the attribute text as it is, without trimming, so an attribute that is present but
    /// empty sets the field to "".
    /// </summary>
    void SetVariable(XmlElement element, string attribute, ref string value)
    {
      if (element.HasAttribute(attribute))
      {
        value = element.Attributes[attribute].Value;
      }
    }


    /// <summary>
    /// Only "1" after trimming gives true; any other value that is present, including "true" or
    /// "yes", sets the field to false rather than leaving the default.
    /// </summary>
    void SetVariable(XmlElement element, string attribute, ref bool value)
    {
      if (element.HasAttribute(attribute))
      {
        value = element.Attributes[attribute].Value.Trim() == "1";
      }
    }


    /// <summary>
    /// Parses with Convert.ToInt32, and the empty catch swallows format and overflow errors so the
    /// field keeps its previous value; e.g. "12" sets 12, but "1.5" keeps the default.
    /// </summary>
    void SetVariable(XmlElement element, string attribute, ref int value)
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


    /// <summary>
    /// These properties only expose the fields; nothing changes the fields after the constructor.
    /// </summary>
    public string    ParameterOfflineMenuVariable                { get { return m_ParameterOfflineMenuVariable; } }
    public string    DownloadModeVariable                        { get { return m_DownloadModeVariable; } }
    public int       DownloadModeEnumIdSmooth                    { get { return m_DownloadModeEnumIdSmooth; } }
    public int       DownloadModeEnumIdStrict                    { get { return m_DownloadModeEnumIdStrict; } }
    public string    DeviceRevisionVariable                      { get { return m_DeviceRevisionVariable; } }
    public string    DeviceRevisionCompatibleVariable            { get { return m_DeviceRevisionCompatibleVariable; } }
    public string    LastUdlStatusVariable                       { get { return m_LastUdlStatusVariable; } }
    public string    UploadHappenedVariable                      { get { return m_UploadHappenedVariable; } }
    public string    DataSetSelectionVariable                    { get { return m_DataSetSelectionVariable; } }
    public string    InvokeFunctionVariable                      { get { return m_InvokeFunctionVariable; } }
    public int       InvokeFunctionUploadId                      { get { return m_InvokeFunctionUploadId; } }
    public int       InvokeFunctionDownloadId                    { get { return m_InvokeFunctionDownloadId; } }
    public string    RestoreActiveVariable                       { get { return m_RestoreActiveVariable; } }
    public string    TagVariable                                 { get { return m_TagVariable; } }
    public string    ParameterExportMenuVariable                 { get { return m_ParameterExportMenuVariable; } }
    public string    ParameterImportMenuVariable                 { get { return m_ParameterImportMenuVariable; } }
    public bool      GenerateAdditionalUncompressedXml           { get { return m_GenerateAdditionalUncompressedXml; } }
    public string    UdlOpCodeVariable                           { get { return m_UdlOpCodeVariable; } }
    public int       UdlOpCodeEnumIdConfirm                      { get { return m_UdlOpCodeEnumIdConfirm; } }
    public int       LastUdlStatusEnumIdWarning                  { get { return m_LastUdlStatusEnumIdWarning; } }
    public int       LastUdlStatusEnumIdUploadActive             { get { return m_LastUdlStatusEnumIdUploadActive; } }
    public int       LastUdlStatusEnumIdDownloadActive           { get { return m_LastUdlStatusEnumIdDownloadActive; } }
    public string    StatusLockingVariable                       { get { return m_StatusLockingVariable; } }
    public int       StatusLockingEnumIdUnlocked                 { get { return m_StatusLockingEnumIdUnlocked; } }
    public int       StatusLockingEnumIdUnlockedService          { get { return m_StatusLockingEnumIdUnlockedService; } }
    public string    UpDownloadActivateVariable                  { get { return m_UpDownloadActivateVariable; } }
    public string    DownloadActivateVariable                    { get { return m_DownloadActivateVariable; } }
  }
}
