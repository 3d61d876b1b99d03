using System;
using System.Windows.Forms;
using DeviceStandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The host program opens each control in its window, as its start command does.
    /// </summary>
    public class HostTests
    {
        [Theory]
        [InlineData("header", typeof(DiagControlsEHPB0.CHeaderMain))]
        [InlineData("display", typeof(DiagControlsEHPB0.CDisplayMain))]
        [InlineData("paramselect", typeof(EHXParameterSelect.UserControl))]
        public void D1_HostOpensTheControlInItsWindow(string strName, Type controlType)
        {
            Form form = Host.CreateWindow(strName, controlType, new SDKManager(null), false);
            form.Show();
            Support.Pump(100);

            Control control = null;
            foreach (Control child in form.Controls)
                if (child.GetType() == controlType)
                    control = child;
            Assert.NotNull(control);
            Assert.True(control.Visible);
            Assert.True(control.Width > 0 && control.Height > 0);
            form.Close();
        }
    }
}
