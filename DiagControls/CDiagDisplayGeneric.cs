using System.Windows.Forms;

namespace DiagControls
{
    /// <summary>
    /// Base of the diagnosis display controls: a plain user control.
    /// </summary>
    public class CDiagDisplayGeneric : UserControl
    {
        public CDiagDisplayGeneric()
        {
        }
    }
}
