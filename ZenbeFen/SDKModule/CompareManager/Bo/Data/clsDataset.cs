/*
 * Holds the shared state of one compare session: the two dataset file names and their load
 * validation states, the compare mode, the variable item list, the user level, the language and
 * the identity of the connected device. The device values are read-only properties filled through
 * the Set methods, and SetDeviceInfo takes them from the SDK information object. Setting Progress
 * clamps the value to 0–100 and reports it through OnProgress. DefaultPath resolves and creates an
 * export folder on first use and caches it.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using ZenbeFen.SDKModule.CompareManager.Bo.General;
using ZenbeFen.SDKModule.CompareManager.Bo.Sdk;
using VelmeVel;
using System.IO;


namespace ZenbeFen.SDKModule.CompareManager.Bo.Data
{
	/// <summary>
	/// Summary description for clsDataset.
	/// </summary>
  [System.Runtime.InteropServices.ComVisible(false)] 
  public class clsDataset : clsBaseClass
	{
    /// <summary>
    /// Win32 shell call that writes the requested special folder into the buffer and returns 0 on
    /// success.
    /// </summary>
    [DllImport("shell32.dll")]
    static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, uint dwFlags, [Out] StringBuilder pszPath);
    private const int CSIDL_COMMON_DOCUMENTS = 0x002e; // All Users\Documents

    /// <summary>
    /// Raised on every Progress assignment with the clamped value, even when the value has not
    /// changed.
    /// </summary>
    internal event DelegateOnProgress OnProgress;

    private enumLoadFileValidationState m_Dataset1FileValidationState = enumLoadFileValidationState.NoFile;
    private enumLoadFileValidationState m_Dataset2FileValidationState = enumLoadFileValidationState.NoFile;
    private int m_Progress = 0;
    private string m_CurrentLanguageId = "en";
    private VelmeVel.CWBaseSDKControl.enUserLevel m_UserLevel = VelmeVel.CWBaseSDKControl.enUserLevel.enSimpleUser;
    private enumCompareMode m_CompareMode = enumCompareMode.OfflineOnline;  
    private string m_DeviceName = "";
    private int m_DeviceVersion = 0;
    private int m_DeviceManufacturerId = 0;
    private int m_DeviceId = 0;
    private string m_DeviceDDLVersion = "";
    private int m_DeviceRevision = 0;
    private int m_DeviceRevisionCompatible = 0;
    private string m_DeviceTag = "";

    private string m_Dataset1File = "";
    private string m_Dataset2File = "";
    private string m_DefaultPath = "";    

    private clsVariableItemArray m_VariableItemArray = null;

    /// <summary>
    /// Starts null and is set from outside; this class neither creates nor disposes the list.
    /// </summary>
    public clsVariableItemArray VariableItemArray
    {
      get
      {
        return m_VariableItemArray;
      }
      set
      {
        m_VariableItemArray = value;
      }
    }

    public enumLoadFileValidationState Dataset1FileValidationState
    {
      get
      {
        return m_Dataset1FileValidationState;
      }
      set
      {
        m_Dataset1FileValidationState = value;
      }
    }

    public enumLoadFileValidationState Dataset2FileValidationState
    {
      get
      {
        return m_Dataset2FileValidationState;
      }
      set
      {
        m_Dataset2FileValidationState = value;
      }
    }
    
    public int Progress
    {
      get
      {
        return m_Progress;
      }
      set
      {
        // Out-of-range values are clamped before they are stored: 150 becomes 100 and -5 becomes
        // 0.
        if(value>100) 
        {
          m_Progress=100;
        }
        else if(value<0) 
        {
          m_Progress=0;
        }
        else 
        {
          m_Progress=value;
        }
        if(this.OnProgress!=null) 
        {
          OnProgress(this,m_Progress);
        }
      }
    }

    public string CurrentLanguageId
    {
      get
      {
        return m_CurrentLanguageId;
      }
    }

    public VelmeVel.CWBaseSDKControl.enUserLevel UserLevel
    {
      get
      {
        return m_UserLevel;
      }
    }

    public enumCompareMode CompareMode
    {
      get
      {
        return m_CompareMode;
      }
      set
      {
        m_CompareMode=value;
      }
    }


    public string DefaultPath
    {
      get
      {
        // An empty cache means the folder has not been resolved yet; once it is set, later reads
        // return it without touching the disk.
        if(m_DefaultPath=="")
        {
          string filepath="";
          int hr = 0;
          // 260 characters is the Windows MAX_PATH size that SHGetFolderPath expects for its
          // output buffer.
          StringBuilder pszPathOut = new StringBuilder(260);
          try
          {
            hr=SHGetFolderPath(IntPtr.Zero, CSIDL_COMMON_DOCUMENTS, IntPtr.Zero, 0, pszPathOut);
          }
          catch
          {
            // If the native call itself throws, the result is treated like a failed HRESULT.
            hr=-1;
          }
          if(hr==0)
          {
            filepath = pszPathOut.ToString();
          }
          else
          {
            // Any failure falls back to the root of drive C, so the export folder is still created
            // somewhere.
            filepath="C:";
          }

          filepath += "\\Landezo+Dradalio\\DTM\\Export";


          // CreateDirectory also creates missing parent folders. If it throws, the exception
          // reaches the caller before the cache is set, so the next read tries again.
          if(!System.IO.Directory.Exists(filepath))
          {
            System.IO.Directory.CreateDirectory(filepath);
          }
          m_DefaultPath=filepath;
        }
        return m_DefaultPath;
      }
    }

    public string Dataset1FileName
    {
      get
      {
        return m_Dataset1File;
      }
      set
      {
        m_Dataset1File=value;
      }
    }

    public string Dataset2FileName
    {
      get
      {
        return m_Dataset2File;
      }
      set
      {
        m_Dataset2File=value;
      }
    }

    public string DeviceTag
    {
      get
      {
        return m_DeviceTag;
      }
    }
    
    public string DeviceName
    {
      get
      {
        return m_DeviceName;
      }
    }

    public int DeviceVersion
    {
      get
      {
        return m_DeviceVersion;
      }
    }

    public int DeviceManufacturerId
    {
      get
      {
        return m_DeviceManufacturerId;
      }
    }

    public int DeviceId
    {
      get
      {
        return m_DeviceId;
      }
    }

    public string DeviceDDLVersion
    {
      get
      {
        return m_DeviceDDLVersion;
      }
    }


    public int DeviceRevision
    {
      get
      {
        return m_DeviceRevision;
      }
    }

    public int DeviceRevisionCompatible
    {
      get
      {
        return m_DeviceRevisionCompatible;
      }
    }


    /// <summary>
    /// info must not be null. The name is replaced only when the object also implements
    /// ISDKDDInformation2; otherwise DeviceName keeps its earlier value.
    /// </summary>
    public void SetDeviceInfo(SDKTYPELIBLib.ISDKDDInformation info)
    {
      SDKTYPELIBLib.ISDKDDInformation2 info2 = info as SDKTYPELIBLib.ISDKDDInformation2;
      m_DeviceVersion=info.DeviceVersion;
      m_DeviceManufacturerId=info.ManufacturerID;
      m_DeviceId=info.DeviceID;
      m_DeviceDDLVersion=info.DDLVersion;
      if(info2!=null)
      {
        m_DeviceName=info2.DtmDescription;
      }
    }

    public void SetDeviceTag(string tag)
    {
      m_DeviceTag=tag;
    }

    public void SetDeviceRevision(int devicerevision)
    {
      m_DeviceRevision=devicerevision;
    }

    public void SetDeviceRevisionCompatible(int devicerevisioncompatible)
    {
      m_DeviceRevisionCompatible=devicerevisioncompatible;
    }

    public void SetUserLevel(VelmeVel.CWBaseSDKControl.enUserLevel userlevel)
    {
      m_UserLevel=userlevel;
    }

    public void SetCurrentLanguageId(string currentlanguageid)
    {
      m_CurrentLanguageId=currentlanguageid;
    }


		
		public clsDataset()
		{
		}


    /// <summary>
    /// There is nothing to release; returning true lets the base Dispose suppress finalization.
    /// </summary>
    protected override bool Dispose(bool disposing)
    {
		  return true;
    }
  }
}
