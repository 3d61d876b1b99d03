using System.Windows.Forms;

namespace DiagControls
{
    /// <summary>
    /// Base of the diagnosis header controls: a plain user control.
    /// </summary>
    public class CDiagHeaderGeneric : UserControl
    {
        public CDiagHeaderGeneric()
        {
        }
    }
}
