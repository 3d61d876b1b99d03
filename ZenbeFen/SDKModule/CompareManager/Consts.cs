/*
 * Gathers string constants for the compare manager: COM identifiers, defaults for scope,
 * manufacturer, export folder, file extension and language, XML element and attribute names, and a
 * mode string. The class has no instances, so every member is reached through the type name.
 */
using System.Runtime.InteropServices;


namespace ZenbeFen.SDKModule.CompareManager
{
    [ComVisible(false)]
    class Consts
    {
        /// <summary>
        /// The private constructor stops callers from creating instances, which const members never
        /// need.
        /// </summary>
        private Consts(){}

        // Vars used for connection to Control
        public const string CPROGID = "SyveTra";
        public const string CGUI_PROGID_COMPAREMANAGER = "SyveTra.CompareControl";
        /// <summary>
        /// Class identifier kept as a bare GUID string without braces.
        /// </summary>
        public const string CGUI_CLASSID_COMPAREMANAGER = "599B2A5E-C43C-4652-AC8E-F36F1677202C";
		
		// Vars used for I_Action
		public const string CSCOPE = "SYVETRA";
		public const string CMANUFACTURER = "Landezo+Dradalio";
		/// <summary>
		/// Verbatim string, so the leading backslash is literal; the path carries no drive letter.
		/// </summary>
		public const string CDEFAULTDIR = @"\Endress+Dradalio\DTM\Export";
        /// <summary>
        /// Extension is stored without a leading dot.
        /// </summary>
        public const string CSAVERESTOREFILEEXTENSION = "deh";
        public const string CDEFAULTLANGUAGEID = "en";


        // Xml-Consts
        public const string CELEMENT_VARIABLE = "Variable";    	
        public const string CELEMENT_DEVICE = "Device";
        public const string CATTR_UNIT = "Unit";
        public const string CATTR_VARID = "Identifier";
        public const string CATTR_VARVALID = "Validity";
        public const string CATTR_MANUFACTURERID = "Manufacturer";
        public const string CATTR_DEVICEID = "DeviceID";
        public const string CATTR_DEVICEREF = "DeviceRev";
        public const string CATTR_DDREV = "DDRev";


        // Other consts
        public const string CSTRCOMPMODE = "1";
    }

}
