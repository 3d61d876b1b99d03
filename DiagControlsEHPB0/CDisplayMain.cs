/*
 * Exposes a COM-visible control that adds nothing to its base class and, at COM registration,
 * writes the extra CLSID registry subkeys an ActiveX host reads. Registration opens the existing
 * CLSID key for the type's GUID and adds Control, MiscStatus, TypeLib and Version subkeys beneath
 * it; unregistration deletes that whole key tree.
 */
using System;
using System.Runtime.InteropServices;
using DiagControls;

namespace DiagControlsEHPB0
{
    [ComVisible(true)]
    [GuidAttribute(CDisplayMain.ClassId)]
    public class CDisplayMain : CDiagDisplayGeneric
    {
        public CDisplayMain()
            : base()
        {
        }

        // Nothing to put in the control. All in CDiagDisplayGeneric. This is an empty control

        public const string ClassId = "0765AB56-7112-457A-83B3-F7E0B3E36EEE";

        //========================================================================================
        #region COM Registration Functions - required for an Activex.

        [ComRegisterFunction()]
        static void ComRegister(Type t)
        {
            string slKeyName = "CLSID\\" + t.GUID.ToString("B");
            // Assumes the CLSID key already exists; OpenSubKey returns null if it does not, and
            // the next call would then throw.
            using (Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(slKeyName, true))
            {
                regKey.CreateSubKey("Control").Close();
                using (Microsoft.Win32.RegistryKey regSubKey = regKey.CreateSubKey("MiscStatus"))
                {
                    regSubKey.SetValue("", "131457");
                }
                using (Microsoft.Win32.RegistryKey regSubKey = regKey.CreateSubKey("TypeLib"))
                {
                    // The type library GUID comes from the assembly, so it matches the library
                    // exported for it.
                    Guid gidTemp = Marshal.GetTypeLibGuidForAssembly(t.Assembly);
                    regSubKey.SetValue("", gidTemp.ToString("B"));
                }
                using (Microsoft.Win32.RegistryKey regSubKey = regKey.CreateSubKey("Version"))
                {
                    Version vTemp = t.Assembly.GetName().Version;
                    string slVersion = string.Format("{0}.{1}", vTemp.Major, vTemp.Minor);
                    if (slVersion == "0.0")
                    {
                        // Activators need a valid version #
                        slVersion = "1.0";
                    }
                    regSubKey.SetValue("", slVersion);
                }
            }
        }

        [ComUnregisterFunction()]
        static void ComUnregister(Type t)
        {
            string slKeyName = "CLSID\\" + t.GUID.ToString("B");
            // Throws if the CLSID key is already gone.
            Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree(slKeyName);
        }
		#endregion
    }
}
