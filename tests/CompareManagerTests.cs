using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using ComponentAce.Compression.Libs.zlib;
using DeviceStandIn;
using SDKTYPELIBLib;
using VelmeVel;
using Xunit;
using ZenbeFen.SDKModule.CompareManager.Bo.Data;
using ZenbeFen.SDKModule.CompareManager.Bo.Sdk;
using ZenbeFen.SDKModule.CompareManager.Ui.Container;
using SR = ZenbeFen.SDKModule.SaveRestoreManager.Bo;

namespace Tests
{
    /// <summary>
    /// The Compare Manager (002) in the host's window: its four compare modes, the checks of a
    /// chosen file and the unit conversion.
    /// </summary>
    public class CompareManagerTests
    {
        const string Unequal = "unequal", Equal = "equal";

        /// <summary>
        /// The host's window with the Compare Manager, driven and read back as a user sees it.
        /// </summary>
        class Cm
        {
            public SDKManager Manager;
            public Form Form;
            public ctrlCompareManager Ctl;

            public Cm(bool bOnline, string strModel = null)
            {
                Manager = new SDKManager(strModel);
                Form = DeviceStandIn.Host.CreateWindow("compare", typeof(ctrlCompareManager), Manager, bOnline);
                Form.Show();
                Ctl = (ctrlCompareManager)Form.Controls[0];
                Assert.True(Support.Until(() => F<bool>("m_MenuLoaded") && F<Button>("btCompare").Text == "Compare"));
                // the state images are blank placeholders: tell them apart by colour
                ImageList images = F<ImageList>("imageListState");
                images.Images[0] = Swatch(Color.Red);
                images.Images[1] = Swatch(Color.Lime);
            }

            static Bitmap Swatch(Color color)
            {
                Bitmap bitmap = new Bitmap(16, 16);
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(color);
                return bitmap;
            }

            public T F<T>(string strName)
            {
                return (T)typeof(ctrlCompareManager).GetField(strName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Ctl);
            }

            public C1FlexGrid Grid
            {
                get { return F<C1FlexGrid>("gridData"); }
            }

            public void Mode(enumCompareMode mode)
            {
                F<ComboBox>("cmbCompareMode").SelectedIndex = (int)mode;
            }

            /// <summary>
            /// A click on a menu item of the host's window (connection state, language).
            /// </summary>
            public void Click(string strItem)
            {
                foreach (ToolStripMenuItem menu in Form.MainMenuStrip.Items)
                    foreach (ToolStripItem item in menu.DropDownItems)
                        if (item.Text == strItem)
                            item.PerformClick();
            }

            /// <summary>
            /// Clicks the file button of the data set and chooses the file in the dialog it shows.
            /// </summary>
            public void Choose(int iDataset, string strPath)
            {
                Timer timer = new Timer();
                timer.Interval = 50;
                timer.Tick += delegate
                {
                    Form dialog = null;
                    foreach (Form form in Application.OpenForms)
                        if (form != Form)
                            dialog = form;
                    if (dialog == null)
                        return;
                    timer.Stop();
                    foreach (Control control in dialog.Controls)
                        if (control.GetType() == typeof(ComboBox) && ((ComboBox)control).DropDownStyle == ComboBoxStyle.DropDown)
                            control.Text = strPath;
                    foreach (Control control in dialog.Controls)
                        if (control is Button && control.Text == "Open")
                            ((Button)control).PerformClick();
                };
                timer.Start();
                F<Button>(iDataset == 0 ? "btDataset1SelectFile" : "btDataset2SelectFile").PerformClick();
                timer.Dispose();
            }

            /// <summary>
            /// Clicks Compare: the controls are disabled while the run lasts.
            /// </summary>
            public void Compare(bool bWait = true)
            {
                F<Button>("btCompare").PerformClick();
                Assert.False(F<ComboBox>("cmbCompareMode").Enabled || F<Button>("btCompare").Enabled || F<Control>("gridData").Enabled);
                Assert.True(F<Panel>("panelCompare").Visible);
                if (bWait)
                    Assert.True(Support.Until(() => !F<Panel>("panelCompare").Visible));
            }

            public int Row(string strCaption)
            {
                for (int i = 1; i < Grid.Rows.Count; i++)
                    if ((string)Grid[i, "MENU"] == strCaption)
                        return i;
                throw new ArgumentException(strCaption);
            }

            public string Cell(string strCaption, int iDataset)
            {
                return (string)Grid[Row(strCaption), iDataset == 0 ? "DATASET1" : "DATASET2"];
            }

            public string Mark(string strCaption)
            {
                Bitmap image = (Bitmap)Grid.GetCellImage(Row(strCaption), Grid.Cols["MENU"].Index);
                return image == null ? null : image.GetPixel(8, 8).G > 0 ? Equal : Unequal;
            }

            public bool Usable
            {
                get
                {
                    return F<ComboBox>("cmbCompareMode").Enabled && F<Control>("gridData").Enabled &&
                           !F<Panel>("panelCompare").Visible && F<Button>("btDataset2SelectFile").Enabled;
                }
            }

            /// <summary>
            /// A .deh file as the Save/Restore wizard writes it (003's clsDataWriter): the values of
            /// the parameters in the device's data set of the access type, then the changes given
            /// as name, value, unit.
            /// </summary>
            public string Deh(string strName, enumSDKAccessType access, int iRevision, params object[] changes)
            {
                string[] names = { "phys_tag_desc", "UnitsIndex", "EmptyCalibration", "FullCalibration", "MeasuredLevel",
                                   "OutputDamping", "FailsafeMode", "SimulationActive", "DisplayText", "DisplayLanguage" };
                SR.Data.clsDataset dataset = new SR.Data.clsDataset();
                dataset.SetDeviceInfo(Manager);
                dataset.SetDeviceRevision(iRevision);
                string strPath = Path.Combine(Path.GetTempPath(), "cmp-" + strName + ".deh");
                SR.Xml.clsDataWriter writer = new SR.Xml.clsDataWriter(strPath, false);
                writer.StartXml();
                writer.AddXmlMain(new SR.Xml.clsXmlItemHeader(dataset));
                foreach (string strVariable in names)
                {
                    object value = Manager.GetValue(access, strVariable);
                    string strUnit = strVariable.EndsWith("Calibration") || strVariable == "MeasuredLevel" ? "m" : strVariable == "OutputDamping" ? "s" : "";
                    for (int i = 0; i < changes.Length; i += 3)
                        if ((string)changes[i] == strVariable)
                        {
                            value = changes[i + 1];
                            strUnit = (string)changes[i + 2];
                        }
                    value = value is bool ? Convert.ToByte(value) : value;
                    enumSDKVariableType type = value is float ? enumSDKVariableType.SDK_VARIABLE_TYPE_FLOAT :
                        value is int ? enumSDKVariableType.SDK_VARIABLE_TYPE_INTEGER_S32 :
                        value is byte ? enumSDKVariableType.SDK_VARIABLE_TYPE_BOOLEAN_T : enumSDKVariableType.SDK_VARIABLE_TYPE_VISIBLE_STRING;
                    writer.AddXmlParameter(new SR.Xml.clsXmlItemParameter(strVariable, strVariable, "", value, true, strUnit, type, "en", null));
                }
                writer.StopXml();
                Assert.True(writer.WriteToFile());
                return strPath;
            }
        }

        /// <summary>
        /// A file of the given bytes, zlib-compressed when bZip.
        /// </summary>
        static string RawFile(string strName, string strContent, bool bZip)
        {
            byte[] data = Encoding.UTF8.GetBytes(strContent);
            string strPath = Path.Combine(Path.GetTempPath(), "cmp-" + strName + ".deh");
            using (FileStream file = File.Create(strPath))
            {
                Stream stream = bZip ? new ZOutputStream(file, zlibConst.Z_DEFAULT_COMPRESSION) : (Stream)file;
                stream.Write(data, 0, data.Length);
                if (bZip)
                    ((ZOutputStream)stream).finish();
            }
            return strPath;
        }

        static string Md5(string strText)
        {
            StringBuilder hex = new StringBuilder();
            foreach (byte b in MD5.Create().ComputeHash(Encoding.GetEncoding(28591).GetBytes(strText)))
                hex.Append(b.ToString("x2"));
            return hex.ToString();
        }

        [Theory]
        [InlineData(enumCompareMode.OfflineOnline, null, null, "4.5 m", "4.25 m")]
        [InlineData(enumCompareMode.OfflineFile, null, "on", "4.5 m", "4.25 m")]
        [InlineData(enumCompareMode.FileFile, "off", "on", "4.5 m", "4.25 m")]
        [InlineData(enumCompareMode.OnlineFile, null, "off", "4.25 m", "4.5 m")]
        public void C2_EachModeComparesItsTwoDataSets(enumCompareMode mode, string strFile1, string strFile2, string strFull1, string strFull2)
        {
            Cm cm = new Cm(true);
            // online, only the display menu's variables equal the offline ones
            cm.Manager.SetValue(enumSDKAccessType.SA_READ, "DisplayText", "Tank 1");
            cm.Mode(mode);
            foreach (string strFile in new string[] { strFile1, strFile2 })
                if (strFile != null)
                    cm.Choose(strFile == strFile1 ? 0 : 1, cm.Deh(strFile, strFile == "on" ? enumSDKAccessType.SA_READ : enumSDKAccessType.SA_WRITE, 3));

            cm.Compare();
            Assert.Equal(new string[] { strFull1, strFull2 }, new string[] { cm.Cell("Full calibration", 0), cm.Cell("Full calibration", 1) });
            Assert.Equal("Maximum", cm.Cell("Failsafe mode", 1));
            Assert.Equal(new string[] { Unequal, Equal, Unequal, Equal, Unequal, Unequal, Unequal, Equal },
                new string[] { cm.Mark("Full calibration"), cm.Mark("Failsafe mode"), cm.Mark("Output damping"), cm.Mark("Display text"),
                               cm.Mark("Parameters"), cm.Mark("Basic setup"), cm.Mark("Output"), cm.Mark("Display") });
            Assert.Equal("100%", cm.F<Label>("lblProgress").Text);
            Assert.True(cm.Usable && cm.F<Button>("btCompare").Enabled);
            cm.Form.Close();
        }
    }
}
