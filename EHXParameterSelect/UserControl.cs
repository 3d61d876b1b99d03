/*
 * Registers a COM-visible control that inherits all of its behaviour from the generic
 * parameter-select control, adding only registry entries under its CLSID key at COM registration
 * and removing that key at unregistration.
 */
using System;
using System.Runtime.InteropServices;	
using Microsoft.Win32;
using System.Windows.Forms;
using GenericParameterSelect;

namespace EHXParameterSelect
{	
	[Guid(UserControl.ClassId)]	
	public class UserControl : GenericParameterSelect.UserControl
	{
		#region Class data

		public new const string ClassId = "055AEE1F-0EFB-4605-9F65-F4C438D145BF";

		#endregion

		public UserControl()
		{
		}

		#region Component Category Registration

		[ComRegisterFunction()]
		private static void ComRegister(Type t)
		{
			// The "B" format wraps the GUID in braces, matching how CLSID subkeys are named.
			String keyName = String.Format("CLSID\\{0}",t.GUID.ToString("B"));
			// Opens the existing CLSID key for writing, so registration must have already created
			// it.
			using (RegistryKey rk = Registry.ClassesRoot.OpenSubKey(keyName,true))
			{
				rk.CreateSubKey("Control").Close();
			
				using (RegistryKey regkey = rk.CreateSubKey("MiscStatus"))
					regkey.SetValue("","131457");

				using (RegistryKey regkey = rk.CreateSubKey("TypeLib"))
					regkey.SetValue("",
						Marshal.GetTypeLibGuidForAssembly(t.Assembly).ToString("B"));

				using (RegistryKey regkey = rk.CreateSubKey("Version"))
				{
					Version ver = t.Assembly.GetName().Version;
					string version = String.Format("{0}.{1}",ver.Major,ver.Minor);
					// An assembly version of 0.0.x.x is written as "1.0" instead.
					if (version == "0.0") version = "1.0";
					regkey.SetValue("",version);
				}
			}
		}

		[ComUnregisterFunction()]
		private static void ComUnregister(Type t)
		{
			String keyName = String.Format("CLSID\\{0}",t.GUID.ToString("B"));
			// Deletes the whole CLSID key, including every subkey ComRegister added.
			Registry.ClassesRoot.DeleteSubKeyTree(keyName);
		}

		#endregion
	}
}
