/*
 * Opens controls in the host's window through Host.CreateWindow, as the host's start command does,
 * and checks they come up visible and sized. For the Compare Manager it also checks the loaded
 * texts and modes, the menu tree's first rows, and how the control follows the host's connection
 * and language menu items. Collect and Find walk the window's control tree to reach nested
 * controls by type or name.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using CWGuiControls.GenericControl;
using DeviceStandIn;
using Xunit;
using ZenbeFen.SDKModule.CompareManager.Ui.Container;

namespace Tests
{
    /// <summary>
    /// The host program opens each control in its window, as its start command does.
    /// </summary>
    public class HostTests
    {
        /// <summary>
        /// Each row gives the window name and the control type expected as a direct child of the
        /// window.
        /// </summary>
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
    
        /// <summary>
        /// Walks the whole tree depth-first and records each visible control from the
        /// CWGuiControls.GenericControl namespace whose text still begins with "#".
        /// </summary>
        static void Collect(Control parent, ArrayList texts)
        {
            foreach (Control child in parent.Controls)
            {
                if (child.GetType().Namespace == "CWGuiControls.GenericControl" && child.Visible && child.Text.StartsWith("#"))
                    texts.Add(child.Name + "=" + child.Text);
                Collect(child, texts);
            }
        }

        static Control Find(Control parent, string strName)
        {
            // Searches all descendants and takes the first control with the name; a missing name
            // throws instead of returning null.
            return parent.Controls.Find(strName, true)[0];
        }

        [Fact]
        public void C1_CompareManagerOpensWithTextsModesTreeAndFollowsTheFrame()
        {
            Form form = Host.CreateWindow("compare", typeof(ctrlCompareManager), new SDKManager(null), false);
            form.Show();
            BaseComboBox modes = (BaseComboBox)Find(form, "cmbCompareMode");
            BaseButton compare = (BaseButton)Find(form, "btCompare");
            C1FlexGrid grid = (C1FlexGrid)Find(form, "gridData");
            Control warning = Find(form, "panelOnlineWarning");
            // Waits for the four modes, more than five grid rows and the loaded Compare text
            // before checking anything else.
            Assert.True(Support.Until(() => modes.Items.Count == 4 && grid.Rows.Count > 5 && compare.Text == "Compare"));

            ArrayList placeholders = new ArrayList();
            Collect(form, placeholders);
            // No visible generic control may still show a text beginning with "#".
            Assert.Equal(new ArrayList(), placeholders);
            Assert.Equal(new string[] { "Offline/Online", "Offline/File", "File/File", "Online/File" },
                new string[] { modes.Items[0].ToString(), modes.Items[1].ToString(), modes.Items[2].ToString(), modes.Items[3].ToString() });
            Assert.Equal("Parameters", grid[1, "MENU"]);
            Assert.Same(grid.Styles["BOLD"], grid.Rows[2].Style);
            Assert.Equal("Basic setup", grid[2, "MENU"]);
            Assert.Equal("Device tag", grid[3, "MENU"]);
            // Rows 1 to 3 sit at tree levels 0, 1 and 2, and row 2, a menu, uses the BOLD style.
            Assert.Equal(new int[] { 0, 1, 2 }, new int[] { grid.Rows[1].Node.Level, grid.Rows[2].Node.Level, grid.Rows[3].Node.Level });
            // The window starts offline: the online warning is shown and Compare is disabled.
            Assert.True(warning.Visible);
            Assert.False(compare.Enabled);

            // the frame's own menu: connection online, then language de
            ToolStripMenuItem connection = (ToolStripMenuItem)form.MainMenuStrip.Items[0];
            connection.DropDownItems[0].PerformClick();
            Assert.True(Support.Until(() => !warning.Visible && compare.Enabled));

            ((ToolStripMenuItem)form.MainMenuStrip.Items[1]).DropDownItems[1].PerformClick();
            // The grid captions and the button text must change to German once the language item
            // is clicked.
            Assert.True(Support.Until(() => grid.Rows.Count > 2 && "Parameter".Equals(grid[1, "MENU"]) && "Grundeinstellung".Equals(grid[2, "MENU"]) && compare.Text == "Vergleichen"));
            form.Close();
        }
    }
}
