/*
 * Holds the state of one save/restore session: the device identity, mode and flags, progress and
 * status values, the chosen load and save files, and summary entries keyed by item type. Setters
 * for status-like values store the value and then raise the matching internal event, so listeners
 * follow the data object; the language id is the exception and raises its event before storing.
 * File names fall back to a default folder, taken from the registry or else from the shared
 * documents folder. Choosing a file writes its folder back to the registry, where the next
 * instance picks it up.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Text;

using ZenbeFen.SDKModule.SaveRestoreManager.Bo.General;
using SDKTYPELIBLib;
using static VelmeVel.CWBaseSDKControl;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data
{
	[ComVisible(false)]
  public class clsDataset 
    : clsBaseClass
  {      
    enumSaveRestoreStatus                 m_SaveRestoreStatus               = enumSaveRestoreStatus.Idle;
    bool                                  m_UpdownloadActive                = false;
    enumSaveRestoreActiveState            m_SaveRestoreActiveState          = enumSaveRestoreActiveState.Inactive;
    enumLoadFileValidationState           m_LoadFileValidationState         = enumLoadFileValidationState.NoFile;
    int                                   m_Progress                        = 0;
    string                                m_CurrentLanguageId               = "en";
    enUserLevel                           m_UserLevel                       = default(enUserLevel);
    enumSaveRestoreMode                   m_SaveRestoreMode                 = enumSaveRestoreMode.Save;
    bool                                  m_SaveUploadFlag                  = true;
    bool                                  m_RestoreDownloadFlag             = true;

    string                                m_DeviceName                      = "";
    int                                   m_DeviceVersion                   = 0;
    int                                   m_DeviceManufacturerId            = 0;
    int                                   m_DeviceId                        = 0;
    string                                m_DeviceDDLVersion                = "";
    int                                   m_DeviceRevision                  = 0;   
    int                                   m_DeviceRevisionCompatible        = 0;         
    string                                m_DeviceTag                       = "";  
    string                                m_SaveFile                        = "";
    string                                m_LoadFile                        = "";
    string                                m_DefaultPath                     = "";
                
    /// <summary>
    /// Keyed by enumSummaryItemType with at most one clsSummaryItem per key; it is created in the
    /// constructor and dropped in Dispose.
    /// </summary>
    Hashtable                             m_SummaryList                     = null;
   
    /// <summary>
    /// Stays -1 until SetDeviceLockState supplies a value.
    /// </summary>
    int                                   m_DeviceLockState                 = -1;            
                
    const int CSIDL_COMMON_DOCUMENTS = 0x2e; // all users


    [DllImport("shell32.dll")]
    static extern int SHGetFolderPath(
      IntPtr hwndOwner,
      int nFolder, 
      IntPtr hToken, 
      uint dwFlags, 
      [Out] StringBuilder pszPath);

    


    public clsDataset()    
    { 
      m_SummaryList = new Hashtable();
    }


    protected override bool Dispose(bool disposing)
    {
      // After this, AddSummaryEntry and GetSummaryItem must not be called, since both dereference
      // the list.
      m_SummaryList = null;

      return base.Dispose(disposing);
    }


    #region events

    internal event DelegateOnSaveRestoreStatus OnSaveRestoreStatus;
    internal event DelegateOnSaveRestoreActiveState OnSaveRestoreActiveState;
    internal event DelegateOnProgress OnProgress;
    internal event DelegateOnDeviceLockState OnDeviceLockState;
    internal event DelegateOnFileNameChange OnLoadFileNameChange;
    internal event DelegateOnLoadFileValidationState OnLoadFileValidationState;    
    internal event DelegateOnCurrentLanguageId OnCurrentLanguageId;
    #endregion



    public int DeviceLockState              
    { 
      get { return m_DeviceLockState; }                
    }


    
    public bool UpdownloadActive            
    { 
      get { return m_UpdownloadActive; }                
      set { m_UpdownloadActive = value; }
    }


    
    public enumLoadFileValidationState LoadFileValidationState          
    {
      get { return m_LoadFileValidationState; }

      set 
      { 
        m_LoadFileValidationState = value;

        // The field is stored before the event fires, so handlers that read the property see the
        // new value; the event also fires when the value did not change.
        if(OnLoadFileValidationState != null)
          OnLoadFileValidationState(this, value);
      }
    }



    public enumSaveRestoreStatus SaveRestoreStatus          
    {
      get { return m_SaveRestoreStatus; }

      set 
      { 
        m_SaveRestoreStatus = value;

        if(OnSaveRestoreStatus != null)
          OnSaveRestoreStatus(this, value);
      }
    }

    

    public enumSaveRestoreActiveState SaveRestoreActiveState          
    {
      get { return m_SaveRestoreActiveState; }

      set 
      { 
        m_SaveRestoreActiveState = value;

        if(OnSaveRestoreActiveState != null)
          OnSaveRestoreActiveState(this, value);
      }
    }
    

    public int Progress          
    {
      get { return m_Progress; }

      set 
      { 
        // Values are clamped to 0..100, and the event carries the clamped value; e.g. 150 is
        // stored and reported as 100, and -5 as 0.
        if (value > 100) m_Progress = 100;            
        else if (value < 0) m_Progress = 0;
        else m_Progress = value;

        if(OnProgress != null)
          OnProgress(this, m_Progress);
      }
    }


    public string CurrentLanguageId
    {
      get { return m_CurrentLanguageId; }
    }


  	public enUserLevel UserLevel
    {
      get { return m_UserLevel; }
    }


    

    public enumSaveRestoreMode SaveRestoreMode          
    {
      get { return m_SaveRestoreMode; }
      set { m_SaveRestoreMode = value; }
    }

    

    public bool SaveUploadFlag          
    {
      get { return m_SaveUploadFlag; }
      set { m_SaveUploadFlag = value; }
    }

    

    public bool RestoreDownloadFlag          
    {
      get { return m_RestoreDownloadFlag; }
      set { m_RestoreDownloadFlag = value; }
    }


    
    public string DefaultPath
    {
      get 
      { 
          
        // The folder is resolved once and then cached, so later reads ignore registry changes,
        // including those the file name setters below make.
        if (m_DefaultPath=="")
        {
          // The key is opened read-only. A missing key gives null, and a stored empty value gives
          // "", and both fall through to the shared documents folder.
          RegistryKey regkey = Registry.CurrentUser.OpenSubKey( @"SOFTWARE\Landezo+Dradalio\SDKModule\CWSaveRestoreManager", false );

          if (regkey != null)
          {
            m_DefaultPath = (string)regkey.GetValue("DefaultPath", "");
            regkey.Close();
          }
          
          
          if (m_DefaultPath == "")
          {
            string path = ""; 
            int hr = 0;
          
            // Get the shared documents folder path; the call writes up to MAX_PATH (260) characters.
            StringBuilder sb = new StringBuilder(260);
            try
            {
              // SHGetFolderPath returns an HRESULT where 0 means success; the catch turns a failed
              // native call into a nonzero code as well.
              hr = SHGetFolderPath(IntPtr.Zero, CSIDL_COMMON_DOCUMENTS, IntPtr.Zero, 0, sb);
            }
            catch
            {
              hr = -1;
            }
            // On failure, the export folder is built from the C: drive root instead.
            if (hr != 0)
              path = @"C:";            
            else 
              path = sb.ToString();

            // add the export subdirectory
            path += @"\Endress+Dradalio\DTM\Export";
            
            // Reading DefaultPath can therefore create folders on disk, since CreateDirectory also
            // creates any missing parent folders.
            if (!Directory.Exists(path))
            {
              Directory.CreateDirectory(path);
            }

            m_DefaultPath = path;
                                  
          }

          // Strips one trailing backslash so callers can append @"\" plus a name; e.g. a registry
          // value "D:\Export\" becomes "D:\Export". This runs only when the value is first
          // resolved.
          if ((m_DefaultPath.Length > 0) && (m_DefaultPath.Substring(m_DefaultPath.Length-1) == @"\"))
          {
            m_DefaultPath = m_DefaultPath.Substring(0, m_DefaultPath.Length-1);
          }
        }

        return m_DefaultPath;
      }
    }

      
    
    public string SaveFileName
    {
      get 
      { 
        // The generated name is cached, so repeated reads return the same timestamp until the
        // setter stores "" again.
        if (m_SaveFile == "")
        {
          // Date and time come from one DateTime.Now read, so a call right at midnight does not
          // mix two days.
          DateTime now = DateTime.Now;
          // The device tag is "" until SetDeviceTag runs, and in that case the name starts with
          // the underscore.
          m_SaveFile = m_DeviceTag 
            + @"_" 
            + now.ToString("yyyy-MM-dd") 
            + "_" 
            + now.ToString("HH-mm-ss") 
            + ".deh";
          
          // cut out all invalid file characters
          m_SaveFile = m_SaveFile.Replace("\\", "-");
          // The replacements act on the name alone, before the folder is prepended, so backslashes
          // in DefaultPath survive; e.g. tag "TT/101:A" yields "TT-101-A_", followed by the date
          // and time, which contain only digits and dashes.
          m_SaveFile = m_SaveFile.Replace("/", "-");
          m_SaveFile = m_SaveFile.Replace(":", "-");
          m_SaveFile = m_SaveFile.Replace("?", " ");                    
          m_SaveFile = m_SaveFile.Replace("*", " ");                    
          m_SaveFile = m_SaveFile.Replace("\"", "'"); 
          m_SaveFile = m_SaveFile.Replace("<", "-"); 
          m_SaveFile = m_SaveFile.Replace(">", "-"); 
          m_SaveFile = m_SaveFile.Replace("|", "-"); 
            
            
          m_SaveFile = DefaultPath + @"\" + m_SaveFile;
        }
                
        return m_SaveFile;
      }

      set 
      { 
        // Storing "" makes the next read generate a fresh name.
        m_SaveFile = value;

        if (m_SaveFile != "")
        {
          // The chosen file's folder becomes the registry default for later sessions, and a root
          // folder "C:\" is trimmed to "C:". The cached m_DefaultPath of this instance stays
          // unchanged.
          string path = Directory.GetParent(m_SaveFile).FullName;

          if ((path.Length > 0) && (path.Substring(path.Length-1) == @"\"))
          {
            path = path.Substring(0, path.Length-1);
          }
                        
          try
          {
            // CreateSubKey opens the key or creates it, and any registry error is swallowed by the
            // empty catch.
            RegistryKey regkey = Registry.CurrentUser.CreateSubKey( @"SOFTWARE\Landezo+Dradalio\SDKModule\CWSaveRestoreManager");

            if (regkey != null)
            {
              regkey.SetValue("DefaultPath", path);
              regkey.Close();
            }                                     
          }
          catch
          {
          }
        }
      }
    }



    public string LoadFileName
    {

      get 
      { 
        return m_LoadFile; 
      }

      set 
      { 
        // Assigning the current value again does nothing: no event and no registry write.
        if (m_LoadFile != value)
        {
          m_LoadFile = value;
            
          // The event fires before the registry update, and also when the new name is "".
          if (OnLoadFileNameChange != null)
            OnLoadFileNameChange(this, m_LoadFile);
                 
          if (m_LoadFile != "")
          {
            string path = Directory.GetParent(m_LoadFile).FullName;
                        
            try
            {
              // Here the key is opened rather than created, so while it does not exist OpenSubKey
              // returns null and no default is stored. The folder is stored without trimming a
              // trailing backslash.
              RegistryKey regkey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Landezo+Dradalio\SDKModule\CWSaveRestoreManager", true);
              
              if (regkey != null)
              {
                regkey.SetValue("DefaultPath", path);
                regkey.Close();
              }                                     
            }
            catch
            {
            }                        
          }
        }
      }
    }


    
    public string DeviceTag
    { 
      get { return m_DeviceTag; }
    }

    
    
    public string DeviceName
    { 
      get { return m_DeviceName; }
    }


    
    public int DeviceVersion
    { 
      get { return m_DeviceVersion; }
    }

      

    public int DeviceManufacturerId
    { 
      get { return m_DeviceManufacturerId; }
    }

    

    public int DeviceId
    { 
      get { return m_DeviceId; }
    }

    

    public string DeviceDDLVersion
    { 
      get { return m_DeviceDDLVersion; }
    }

    

    public int DeviceRevision
    { 
      get { return m_DeviceRevision; }
    }


    
    public int DeviceRevisionCompatible
    { 
      get { return m_DeviceRevisionCompatible; }
    }

    

    /// <summary>
    /// Copies the identity fields. The as cast checks whether the object also offers
    /// ISDKDDInformation2; only then is DeviceName taken from DtmDescription, otherwise the
    /// previous name stays.
    /// </summary>
    public void SetDeviceInfo(SDKTYPELIBLib.ISDKDDInformation info)
    {
      ISDKDDInformation2 info2 = info as ISDKDDInformation2;

      m_DeviceVersion = info.DeviceVersion;
      m_DeviceManufacturerId = info.ManufacturerID;
      m_DeviceId = info.DeviceID;
      m_DeviceDDLVersion = info.DDLVersion;

      if (info2 != null)
        m_DeviceName = info2.DtmDescription;
    }


    public void SetDeviceTag(string tag)
    {
      m_DeviceTag = tag;
    }

    
    public void SetDeviceRevision(int devicerevision)
    {
      m_DeviceRevision = devicerevision;
    }


    public void SetDeviceRevisionCompatible(int devicerevisioncompatible)
    {
      m_DeviceRevisionCompatible = devicerevisioncompatible;
    }


    /// <summary>
    /// Replaces any entry of the same type. Passing "" for both texts only deletes it; e.g. ("",
    /// "") after ("Device", "X") leaves no entry for that type. A null text counts as non-empty.
    /// </summary>
    public void AddSummaryEntry(enumSummaryItemType summaryitemtype, string headline, string entry)
    {
      if (m_SummaryList.ContainsKey(summaryitemtype))
        m_SummaryList.Remove(summaryitemtype);

      if ((headline != "") || (entry != ""))
      {
        clsSummaryItem summaryitem = new clsSummaryItem(summaryitemtype, headline, entry);
        m_SummaryList.Add(summaryitemtype, summaryitem);
      }      
    }


    /// <summary>
    /// Returns null when no entry of that type exists.
    /// </summary>
    public clsSummaryItem GetSummaryItem(enumSummaryItemType summaryitemtype)
    {
      clsSummaryItem summaryitem = null;

      if (m_SummaryList.ContainsKey(summaryitemtype))
        summaryitem = m_SummaryList[summaryitemtype] as clsSummaryItem;

      return summaryitem;
    }

    
    public void SetUserLevel(enUserLevel userlevel)
    {
      m_UserLevel = userlevel;
    }

    
    /// <summary>
    /// The event fires before the field is updated, so a handler that reads CurrentLanguageId still
    /// sees the previous id and should use the argument instead.
    /// </summary>
    public void SetCurrentLanguageId(string currentlanguageid)
    {
      if (OnCurrentLanguageId != null)
        OnCurrentLanguageId(this, currentlanguageid);

      m_CurrentLanguageId = currentlanguageid;
    }


    public void SetDeviceLockState(int lockstate)
    {
      // Here the state is stored first, so handlers that read DeviceLockState see the new value;
      // the event fires on every call, whether or not the state changed.
      m_DeviceLockState = lockstate;

      if (OnDeviceLockState != null)
        OnDeviceLockState(this, lockstate);
    }
  }
}
