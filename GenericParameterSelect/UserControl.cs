using System;
using System.Runtime.InteropServices;

namespace GenericParameterSelect
{
    /// <summary>
    /// Base of the parameter-select controls: a plain user control. Derived controls hide
    /// ClassId with their own class id.
    /// </summary>
    [Guid(UserControl.ClassId)]
    public class UserControl : System.Windows.Forms.UserControl
    {
        public const string ClassId = "028DF0A2-7E2C-478D-9137-298DECAD1B42";

        public UserControl()
        {
        }
    }
}
