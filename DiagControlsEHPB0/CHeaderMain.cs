/*
 * Adds the ActiveX control entries (Control marker, MiscStatus flags, type library GUID and
 * version) under this class's CLSID key when the type is registered for COM, and deletes that key
 * tree when it is unregistered.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace DiagControlsEHPB0
{
  [Guid(CHeaderMain.ClassId), ComVisible(true)]
  public class CHeaderMain : DiagControls.CDiagHeaderGeneric
  {
    public const string ClassId = "BF77EF67-5D40-4428-B401-FAFC58C8687A";

    [ComRegisterFunction]
    static void ComRegister(Type t)
    {
      string classKey = "CLSID\\" + t.GUID.ToString("B");

      // Opens the existing CLSID key with write access so the subkeys below are created under it.
      using (RegistryKey ctrl = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(classKey, true))
      {
        ctrl.CreateSubKey("Control").Close();

        using (RegistryKey key = ctrl.CreateSubKey("MiscStatus"))
        {
          key.SetValue("", "131457"); //OLEMISC_SETCLIENTSITEFIRST | OLEMISC_ACTIVATEWHENVISIBLE | OLEMISC_INSIDEOUT | OLEMISC_RECOMPOSEONRESIZE
        }

        using (RegistryKey key = ctrl.CreateSubKey("TypeLib"))
        {
          Guid guid = Marshal.GetTypeLibGuidForAssembly(t.Assembly);
          key.SetValue("", guid.ToString("B"));
        }

        using (RegistryKey key = ctrl.CreateSubKey("Version"))
        {
          Version version = t.Assembly.GetName().Version;
          var versionText = String.Format("{0}.{1}", version.Major, version.Minor);
          // An assembly versioned 0.0 is registered as "1.0" instead.
          if (versionText == "0.0")
            versionText = "1.0";
          key.SetValue("", versionText);
        }
      }
    }

    [ComUnregisterFunction]
    static void ComUnregister(Type t)
    {
      string classKey = "CLSID\\" + t.GUID.ToString("B");
      // Deletes the CLSID key together with every subkey that ComRegister wrote.
      Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree(classKey);
    }

  }
}
