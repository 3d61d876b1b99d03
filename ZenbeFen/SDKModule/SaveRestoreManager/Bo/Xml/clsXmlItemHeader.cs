/*
 * Builds the Header fragment by replacing each $Name$ placeholder in a fixed template with a value
 * from the clsDataset or a constant, then stores the result once through SetXmlFragment. The
 * inherited XmlFragment property therefore returns this text unchanged. Free-text values such as
 * the device tag and device name go through SecurityElement.Escape, so quotes, ampersands and
 * angle brackets cannot break the attribute syntax.
 */
using System;
using System.Security;
using ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data;
using System.Security.Principal;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Xml
{
	/// <summary>
	/// Summary description for clsXmlItemHeader.
	/// </summary>
	/// 
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class clsXmlItemHeader : clsXmlItem
	{
		/// <summary>
		/// Each placeholder appears once, so each Replace call fills exactly one attribute value. A
		/// placeholder with no matching Replace would stay in the output as literal $Name$ text.
		/// </summary>
		private const string CSTRHEADERTEMPLATE = "<Header CompMode=\"$CompMode$\" \n" +
												  "\tDateTime=\"$DateTime$\" \n" + 
												  "\tDataSetIdent=\"$DataSetIdent$\" \n" +
												  "\tUserComment=\"$UserComment$\" \n" +
												  "\tSystemTag=\"$SystemTag$\"> \n" +
												  "<User\n" + 
												  "\tAdminRights=\"$AdminRights$\" \n" + 
												  "\tLoginLocation=\"$LoginLocation$\" \n" +
												  "\tLoginTime=\"$LoginTime$\" \n" +
												  "\tOEMService=\"$OEMService$\" \n" +
												  "\tProjectName=\"$ProjectName$\" \n" +
												  "\tSessionDescription=\"$SessionDescription$\" \n" +
												  "\tUserLevel=\"$UserLevel$\" \n" +
												  "\tUserName=\"$UserName$\" \n" +
												  "/>\n" +
												  "<DeviceTypeInformation\n" +
												  "\tDeviceName=\"$DeviceName$\" \n" + 
												  "\tVendor=\"$Vendor$\" \n" + 
												  "\tVersion=\"$Version$\" \n" + 
												  "/> \n" +
												  "<Device\n" + 
												  "\tManufacturer=\"$Manufacturer$\" \n" + 
												  "\tDeviceID=\"$DeviceID$\" \n" + 
												  "\tDeviceRev=\"$DeviceRev$\" \n" + 
												  "\tDeviceRevComp=\"$DeviceRevComp$\" \n" + 
												  "\tDDRev=\"$DDRev$\" \n" + 
												  "/>\n" +
												  "</Header>";
        /// <summary>
        /// constructor 
        /// </summary>
        /// <param name="dataset"></param>
		public clsXmlItemHeader(clsDataset dataset)
		{
			string strTemplate = CSTRHEADERTEMPLATE;

			strTemplate = strTemplate.Replace("$CompMode$", SecurityElement.Escape(Consts.CSTRCOMPMODE));
			// DateTime.Now.ToString() uses the current culture's format, so the stamp's layout
			// depends on the machine's locale settings.
			strTemplate = strTemplate.Replace("$DateTime$", SecurityElement.Escape(DateTime.Now.ToString()));
			strTemplate = strTemplate.Replace("$DataSetIdent$", "0");
			strTemplate = strTemplate.Replace("$UserComment$", "");
			strTemplate = strTemplate.Replace("$SystemTag$", SecurityElement.Escape(dataset.DeviceTag));
			// AdminRights is "1" only for enAdministrator. Every other user level writes "0".
			if (VelmeVel.CWBaseSDKControl.enUserLevel.enAdministrator==dataset.UserLevel)
			{
				strTemplate = strTemplate.Replace("$AdminRights$", "1");
			}
			else
			{
				strTemplate = strTemplate.Replace("$AdminRights$", "0");
			}
			strTemplate = strTemplate.Replace("$LoginLocation$", "");
			strTemplate = strTemplate.Replace("$LoginTime$", "");
			strTemplate = strTemplate.Replace("$OEMService$", "0");
			strTemplate = strTemplate.Replace("$ProjectName$", "");
			strTemplate = strTemplate.Replace("$SessionDescription$", "");
			// UserLevel is an enum, so ToString writes the member name, for example
			// "enAdministrator", not its number.
			strTemplate = strTemplate.Replace("$UserLevel$", dataset.UserLevel.ToString());
			strTemplate = strTemplate.Replace("$UserName$", "");
			strTemplate = strTemplate.Replace("$DeviceName$", SecurityElement.Escape(dataset.DeviceName));
			// The vendor is a fixed literal rather than a value from the dataset.
			strTemplate = strTemplate.Replace("$Vendor$", "Sample Vendor");
			strTemplate = strTemplate.Replace("$Version$", dataset.DeviceVersion.ToString());
			// These Device attribute names are the ones clsXmlDeviceValue parses back, where a
			// non-numeric value would fall back to its default.
			strTemplate = strTemplate.Replace("$Manufacturer$", dataset.DeviceManufacturerId.ToString());
			strTemplate = strTemplate.Replace("$DeviceID$", dataset.DeviceId.ToString());
			strTemplate = strTemplate.Replace("$DeviceRev$", dataset.DeviceRevision.ToString());
			strTemplate = strTemplate.Replace("$DeviceRevComp$", dataset.DeviceRevisionCompatible.ToString());
			strTemplate = strTemplate.Replace("$DDRev$", dataset.DeviceDDLVersion);
			SetXmlFragment(strTemplate);
		}
	}
}
