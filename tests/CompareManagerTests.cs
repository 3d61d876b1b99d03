/*
 * Drives the Compare Manager control inside the host's window and checks what a user would see,
 * reading its private fields by reflection. Cm builds an SDKManager and the window, waits until
 * the menu is loaded, and swaps the blank state images for coloured swatches so that Mark can tell
 * equal rows from unequal ones by one pixel. Its actions pick a compare mode, choose a file
 * through the file dialog, click Compare and click items of the host's menu. Data files come from
 * Deh, which writes a .deh file from the device's current values plus overrides, or from RawFile
 * for hand-made content that may be zlib-compressed. Each test builds its Cm, acts, asserts on
 * grid cells, marks and control states, and then closes the form.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using C1.Win.C1FlexGrid;
using ComponentAce.Compression.Libs.zlib;
using DeviceStandIn;
using SDKTYPELIBLib;
using VelmeVel;
using Xunit;
using ZenbeFen.SDKModule.CompareManager.Bo.Data;
using ZenbeFen.SDKModule.CompareManager.Bo.Sdk;
using ZenbeFen.SDKModule.CompareManager.Bo.Xml;
using ZenbeFen.SDKModule.CompareManager.Ui.Container;
using SR = ZenbeFen.SDKModule.SaveRestoreManager.Bo;

namespace Tests
{
    /// <summary>
    /// The Compare Manager in the host's window: its four compare modes, the checks of a
    /// chosen file and the unit conversion.
    /// </summary>
    public class CompareManagerTests
    {
        /// <summary>
        /// The two results of Mark for a row with a state image; Mark returns null for a row
        /// without one.
        /// </summary>
        const string Unequal = "unequal", Equal = "equal";

        /// <summary>
        /// The host's window with the Compare Manager, driven and read back as a user sees it.
        /// </summary>
        class Cm
        {
            /// <summary>
            /// Model the window reads; the tests also set and read its values directly to arrange
            /// and check a run.
            /// </summary>
            public SDKManager Manager;
            public Form Form;
            public ctrlCompareManager Ctl;

            /// <summary>
            /// strModel is handed to SDKManager unchanged; the nested-menu test passes the path of
            /// a model file it has written.
            /// </summary>
            public Cm(bool bOnline, string strModel = null)
            {
                Manager = new SDKManager(strModel);
                Form = DeviceStandIn.Host.CreateWindow("compare", typeof(ctrlCompareManager), Manager, bOnline);
                Form.Show();
                Ctl = (ctrlCompareManager)Form.Controls[0];
                // Blocks until the private m_MenuLoaded flag is set and the Compare button carries
                // its loaded text, so later steps do not act on a half-built control; the test
                // fails if this never happens.
                Assert.True(Support.Until(() => F<bool>("m_MenuLoaded") && F<Button>("btCompare").Text == "Compare"));
                // the state images are blank placeholders: tell them apart by colour
                ImageList images = F<ImageList>("imageListState");
                images.Images[0] = Swatch(Color.Red);
                images.Images[1] = Swatch(Color.Lime);
            }

            /// <summary>
            /// A 16×16 bitmap filled with the single given colour.
            /// </summary>
            static Bitmap Swatch(Color color)
            {
                Bitmap bitmap = new Bitmap(16, 16);
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(color);
                return bitmap;
            }

            public T F<T>(string strName)
            {
                // Looks up a non-public instance field of ctrlCompareManager by name and casts its
                // value; a wrong name makes GetField return null, so the call fails instead of
                // returning a default.
                return (T)typeof(ctrlCompareManager).GetField(strName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Ctl);
            }

            public C1FlexGrid Grid
            {
                get { return F<C1FlexGrid>("gridData"); }
            }

            public void Mode(enumCompareMode mode)
            {
                // The combo's item index is taken to be the enum's numeric value, so the enum
                // order must match the item order (Offline/Online, Offline/File, File/File,
                // Online/File).
                F<ComboBox>("cmbCompareMode").SelectedIndex = (int)mode;
            }

            /// <summary>
            /// A click on a menu item of the host's window (connection state, language).
            /// </summary>
            public void Click(string strItem)
            {
                // Looks through the drop-down items of every top-level menu and clicks each one
                // whose text matches; an unknown text clicks nothing.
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
                // The timer is started before the click because clicking the file button shows a
                // modal dialog, and PerformClick does not return until that dialog closes. The
                // Tick then runs inside the dialog's message loop: it takes any open form other
                // than the host window as the dialog, stops itself, types the path and clicks
                // Open.
                Timer timer = new Timer();
                timer.Interval = 50;
                timer.Tick += delegate
                {
                    Form dialog = null;
                    foreach (Form form in Application.OpenForms)
                        if (form != Form)
                            dialog = form;
                    // Before the dialog is shown only the host window is open, so this tick does
                    // nothing and the timer tries again 50 ms later.
                    if (dialog == null)
                        return;
                    timer.Stop();
                    // The file-name box is the plain ComboBox with the editable DropDown style,
                    // which rules out the dialog's list-only combos.
                    foreach (Control control in dialog.Controls)
                        if (control.GetType() == typeof(ComboBox) && ((ComboBox)control).DropDownStyle == ComboBoxStyle.DropDown)
                            control.Text = strPath;
                    foreach (Control control in dialog.Controls)
                        if (control is Button && control.Text == "Open")
                            ((Button)control).PerformClick();
                };
                timer.Start();
                F<Button>(iDataset == 0 ? "btDataset1SelectFile" : "btDataset2SelectFile").PerformClick();
                // Runs once the modal dialog has closed and the click has returned.
                timer.Dispose();
            }

            /// <summary>
            /// Clicks Compare: the controls are disabled while the run lasts.
            /// </summary>
            public void Compare(bool bWait = true)
            {
                // The click starts the run: mode combo, Compare button and grid must all be
                // disabled and the progress panel shown. With bWait the method then waits for that
                // panel to hide, which marks the end of the run; bWait false leaves the run going
                // so a test can interrupt it.
                F<Button>("btCompare").PerformClick();
                Assert.False(F<ComboBox>("cmbCompareMode").Enabled || F<Button>("btCompare").Enabled || F<Control>("gridData").Enabled);
                Assert.True(F<Panel>("panelCompare").Visible);
                if (bWait)
                    Assert.True(Support.Until(() => !F<Panel>("panelCompare").Visible));
            }

            public int Row(string strCaption)
            {
                // Row 0 is the grid's header, so the search starts at 1 and returns the first row
                // whose MENU caption matches; an unknown caption throws ArgumentException carrying
                // that caption.
                for (int i = 1; i < Grid.Rows.Count; i++)
                    if ((string)Grid[i, "MENU"] == strCaption)
                        return i;
                throw new ArgumentException(strCaption);
            }

            public string Cell(string strCaption, int iDataset)
            {
                // Data set 0 is read from column DATASET1, any other index from DATASET2.
                return (string)Grid[Row(strCaption), iDataset == 0 ? "DATASET1" : "DATASET2"];
            }

            public string Mark(string strCaption)
            {
                Bitmap image = (Bitmap)Grid.GetCellImage(Row(strCaption), Grid.Cols["MENU"].Index);
                // The centre pixel's green channel picks the state: the red swatch at index 0 has
                // G = 0 and gives Unequal, the lime swatch at index 1 has G = 255 and gives Equal.
                return image == null ? null : image.GetPixel(8, 8).G > 0 ? Equal : Unequal;
            }

            public bool Usable
            {
                get
                {
                    // The Compare button is not part of this check, because a rejected file
                    // disables it while the control stays usable; tests assert it separately.
                    return F<ComboBox>("cmbCompareMode").Enabled && F<Control>("gridData").Enabled &&
                           !F<Panel>("panelCompare").Visible && F<Button>("btDataset2SelectFile").Enabled;
                }
            }

            /// <summary>
            /// A .deh file as the Save/Restore wizard writes it (its clsDataWriter): the values of
            /// the parameters in the device's data set of the access type, then the changes given
            /// as name, value, unit.
            /// </summary>
            public string Deh(string strName, enumSDKAccessType access, int iRevision, params object[] changes)
            {
                // The ten variables written, in this order; each gets the unit "m" (both
                // calibrations, MeasuredLevel), "s" (OutputDamping) or none, unless a change
                // overrides it.
                string[] names = { "phys_tag_desc", "UnitsIndex", "EmptyCalibration", "FullCalibration", "MeasuredLevel",
                                   "OutputDamping", "FailsafeMode", "SimulationActive", "DisplayText", "DisplayLanguage" };
                SR.Data.clsDataset dataset = new SR.Data.clsDataset();
                dataset.SetDeviceInfo(Manager);
                // The revision written to the file header; the revision-range test writes 1 to 4
                // to probe which ones the control accepts.
                dataset.SetDeviceRevision(iRevision);
                // Every file lands in the temp folder as cmp-<name>.deh, so a repeated name
                // overwrites the earlier file; the label the tests check shows this file name.
                string strPath = Path.Combine(Path.GetTempPath(), "cmp-" + strName + ".deh");
                SR.Xml.clsDataWriter writer = new SR.Xml.clsDataWriter(strPath, false);
                writer.StartXml();
                writer.AddXmlMain(new SR.Xml.clsXmlItemHeader(dataset));
                foreach (string strVariable in names)
                {
                    object value = Manager.GetValue(access, strVariable);
                    string strUnit = strVariable.EndsWith("Calibration") || strVariable == "MeasuredLevel" ? "m" : strVariable == "OutputDamping" ? "s" : "";
                    // changes is read in triples of name, value and unit, and a later triple for
                    // the same name wins. For example, "FullCalibration", 4.5f / 0.3048f, "ft"
                    // writes about 14.76 with unit "ft"; a name outside the list is ignored.
                    for (int i = 0; i < changes.Length; i += 3)
                        if ((string)changes[i] == strVariable)
                        {
                            value = changes[i + 1];
                            strUnit = (string)changes[i + 2];
                        }
                    value = value is bool ? Convert.ToByte(value) : value;     // observed as 0/1
                    // The parameter type follows the runtime type of the value: float, int, byte
                    // (including a converted bool), and visible string for everything else.
                    enumSDKVariableType type = value is float ? enumSDKVariableType.SDK_VARIABLE_TYPE_FLOAT :
                        value is int ? enumSDKVariableType.SDK_VARIABLE_TYPE_INTEGER_S32 :
                        value is byte ? enumSDKVariableType.SDK_VARIABLE_TYPE_BOOLEAN_T : enumSDKVariableType.SDK_VARIABLE_TYPE_VISIBLE_STRING;
                    writer.AddXmlParameter(new SR.Xml.clsXmlItemParameter(strVariable, strVariable, "", value, true, strUnit, type, "en", null));
                }
                writer.StopXml();
                // WriteToFile must report success before the path is handed to the dialog.
                Assert.True(writer.WriteToFile());
                return strPath;
            }
        }

        /// <summary>
        /// A file of the given bytes, zlib-compressed when bZip.
        /// </summary>
        static string RawFile(string strName, string strContent, bool bZip)
        {
            // The text is written as UTF-8 to cmp-<name>.deh in the temp folder, so it shares
            // names with the files of Deh.
            byte[] data = Encoding.UTF8.GetBytes(strContent);
            string strPath = Path.Combine(Path.GetTempPath(), "cmp-" + strName + ".deh");
            using (FileStream file = File.Create(strPath))
            {
                // Compressed at the default level, which the zlib wrapper maps to its default
                // compression.
                Stream stream = bZip ? new ZOutputStream(file, zlibConst.Z_DEFAULT_COMPRESSION) : (Stream)file;
                stream.Write(data, 0, data.Length);
                // finish writes the remaining compressed data and the trailer before the using
                // block closes the file; without it the file would hold an incomplete zlib stream.
                if (bZip)
                    ((ZOutputStream)stream).finish();
            }
            return strPath;
        }

        /// <summary>
        /// Lowercase hex MD5 of the text encoded with code page 28591. The tests append it after a
        /// file's content so the checksum check passes and a later check is the one that rejects
        /// the file.
        /// </summary>
        static string Md5(string strText)
        {
            StringBuilder hex = new StringBuilder();
            foreach (byte b in MD5.Create().ComputeHash(Encoding.GetEncoding(28591).GetBytes(strText)))
                hex.Append(b.ToString("x2"));
            return hex.ToString();
        }

        /// <summary>
        /// Each row gives the mode, the files for data sets 1 and 2 ("on" built from the read
        /// values, "off" from the write values, null where the mode uses the device's own data
        /// set), and the expected full calibration of each side.
        /// </summary>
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
            // A file is chosen into data set 1 when it is the first slot's name and into data set
            // 2 otherwise, always at revision 3.
            foreach (string strFile in new string[] { strFile1, strFile2 })
                if (strFile != null)
                    cm.Choose(strFile == strFile1 ? 0 : 1, cm.Deh(strFile, strFile == "on" ? enumSDKAccessType.SA_READ : enumSDKAccessType.SA_WRITE, 3));

            cm.Compare();
            Assert.Equal(new string[] { strFull1, strFull2 }, new string[] { cm.Cell("Full calibration", 0), cm.Cell("Full calibration", 1) });
            Assert.Equal("Maximum", cm.Cell("Failsafe mode", 1));
            // Variable rows come first, then the menus above them: a menu row is unequal when a
            // variable below it differs. Display stays equal because the SetValue above made its
            // text match.
            Assert.Equal(new string[] { Unequal, Equal, Unequal, Equal, Unequal, Unequal, Unequal, Equal },
                new string[] { cm.Mark("Full calibration"), cm.Mark("Failsafe mode"), cm.Mark("Output damping"), cm.Mark("Display text"),
                               cm.Mark("Parameters"), cm.Mark("Basic setup"), cm.Mark("Output"), cm.Mark("Display") });
            // A finished run shows 100% progress and leaves the control usable with Compare
            // enabled again.
            Assert.Equal("100%", cm.F<Label>("lblProgress").Text);
            Assert.True(cm.Usable && cm.F<Button>("btCompare").Enabled);
            cm.Form.Close();
        }

        [Fact]
        public void C3_ChosenFileIsShownWhenValidElseRejectedWithItsHint()
        {
            // Offline, in Offline/File mode, only data set 2 takes a file, so every check reads
            // the second file label and panel.
            Cm cm = new Cm(false);
            cm.Mode(enumCompareMode.OfflineFile);
            Label name = cm.F<Label>("lblDataset2File"), hint = cm.F<Label>("lblFileState");
            // The panel's first control is what the user sees: the name label for an accepted
            // file, the "no file" label otherwise.
            Func<Control> shown = () => cm.F<Panel>("panelDataset2").Controls[0];

            // Sixty x's make the file name too long for the label, which shortens it around " ...
            // " while keeping its start and end; the tooltip keeps the full path.
            string strValid = cm.Deh(new string('x', 60) + "-a-long-file-name", enumSDKAccessType.SA_WRITE, 3);
            cm.Choose(1, strValid);
            Assert.True(name.Text.StartsWith("cmp-xxx") && name.Text.EndsWith("name.deh") && name.Text.Contains(" ... "));
            Assert.Equal(strValid, cm.F<ToolTip>("toolTip").GetToolTip(name));
            Assert.True(shown() == name && !hint.Visible && cm.F<Button>("btCompare").Enabled);
            // Non-Latin text in a string parameter must not keep the file from validating; the
            // short name is then shown whole.
            cm.Choose(1, cm.Deh("greek", enumSDKAccessType.SA_WRITE, 3, "DisplayText", "Δεξαμενή 1", ""));
            Assert.True(shown() == name && !hint.Visible && name.Text == "cmp-greek.deh");

            string strDevice = "<UDLRoot><Device Manufacturer=\"99\" DeviceID=\"4660\" DeviceRev=\"3\"/></UDLRoot>";
            // Pairs of a file and its expected hint: a wrong checksum, then a correct checksum
            // over text that is not XML, then valid XML with another device's header, then
            // uncompressed text, which is rejected without a hint (null).
            string[] bad = { RawFile("hash", "<UDLRoot/>" + new string('0', 32), true), "The file is damaged (checksum error)",
                             RawFile("xml", "no xml" + Md5("no xml"), true), "The file is no valid data file (XML error)",
                             RawFile("device", strDevice + Md5(strDevice), true), "The file does not belong to this device",
                             RawFile("plain", "plain text, no zlib data", false), null };
            for (int i = 0; i < bad.Length; i += 2)
            {
                cm.Choose(1, bad[i]);
                Assert.Equal(bad[i + 1] != null, hint.Visible);
                if (bad[i + 1] != null)
                    Assert.Equal(bad[i + 1], hint.Text);
                // Each rejection falls back to "No file selected", clears the name and disables
                // Compare, so no earlier valid file survives it.
                Assert.True(shown() == cm.F<Control>("lblDataset2NoFile") && shown().Text == "No file selected");
                Assert.True(name.Text == "" && !cm.F<Button>("btCompare").Enabled);
            }
            cm.Form.Close();
        }

        [Fact]
        public void C4_FileValueInAnotherUnitIsComparedConvertedByTheDevice()
        {
            Cm cm = new Cm(false);
            cm.Mode(enumCompareMode.OfflineFile);
            // The file sets the distance unit to index 2 and gives FullCalibration as 4.5 / 0.3048
            // ≈ 14.76 ft and MeasuredLevel as 10 ft.
            cm.Choose(1, cm.Deh("ft", enumSDKAccessType.SA_WRITE, 3, "UnitsIndex", 2, "", "FullCalibration", 4.5f / 0.3048f, "ft", "MeasuredLevel", 10f, "ft"));
            cm.Compare();

            // Converted back, 14.76 ft gives 4.5 m, equal to the offline value, while 10 ft ×
            // 0.3048 gives 3.048 m, which differs; the unit row shows m against ft.
            Assert.Equal(new string[] { "m", "ft", "4.5 m", Equal, "3.048 m", Unequal },
                new string[] { cm.Cell("Distance unit", 0), cm.Cell("Distance unit", 1), cm.Cell("Full calibration", 1),
                               cm.Mark("Full calibration"), cm.Cell("Measured level", 1), cm.Mark("Measured level") });
            // the device converted in its scratch variable; the offline data set is as it was
            Assert.Equal(new object[] { 1, 5f, 4.5f }, new object[] { cm.Manager.GetValue(enumSDKAccessType.SA_WRITE, "UnitsIndex"),
                cm.Manager.GetValue(enumSDKAccessType.SA_WRITE, "EmptyCalibration"), cm.Manager.GetValue(enumSDKAccessType.SA_WRITE, "FullCalibration") });
            cm.Form.Close();
        }

        [Theory]
        [InlineData("OFFLINE")]
        [InlineData("DISCONNECTED")]
        public void C5_LosingTheDeviceAbortsTheReadAndLanguageChangeKeepsTheValues(string strState)
        {
            // The run is left going, and the connection menu item named by strState is clicked
            // while it lasts.
            Cm cm = new Cm(true);
            cm.Compare(false);
            cm.Click(strState);
            // The aborted run ends usable with the online warning shown. Data set 1 is filled but
            // the online column stays empty, the failsafe row is unequal, and progress stops short
            // of 100%.
            Assert.True(Support.Until(() => cm.Usable));
            Assert.True(cm.F<Panel>("panelOnlineWarning").Visible);
            Assert.Equal(new string[] { "4.5 m", "", Unequal }, new string[] { cm.Cell("Full calibration", 0), cm.Cell("Full calibration", 1), cm.Mark("Failsafe mode") });
            Assert.NotEqual("100%", cm.F<Label>("lblProgress").Text);

            // A full run back online, then a switch to German: the grid is rebuilt with German
            // captions and 15 rows, and the values and marks of the run must still be there.
            cm.Click("Online");
            cm.Compare();
            cm.Click("de");
            Assert.True(Support.Until(() => cm.Grid.Rows.Count == 15 && (string)cm.Grid[2, "MENU"] == "Grundeinstellung" && cm.Mark("Anzeige") != null));
            Assert.Equal(new string[] { "4.25 m", "Englisch", Unequal, Equal },
                new string[] { cm.Cell("Vollabgleich", 1), cm.Cell("Anzeigesprache", 0), cm.Mark("Vollabgleich"), cm.Mark("Verhalten bei Störung") });
            Assert.True(cm.Usable);
            cm.Form.Close();
        }

        [Fact]
        public void ConnectionChangeDuringACompareLeavesItLocked()
        {
            // Changing the connection while a run lasts must not enable Compare at once; it comes
            // back only once the run has ended and the control is usable.
            Cm cm = new Cm(false);
            cm.Mode(enumCompareMode.OfflineFile);
            cm.Choose(1, cm.Deh("run", enumSDKAccessType.SA_WRITE, 3));
            cm.Compare(false);
            cm.Click("Online");
            Assert.False(cm.F<Button>("btCompare").Enabled);
            Assert.True(Support.Until(() => cm.Usable && cm.F<Button>("btCompare").Enabled));
            cm.Form.Close();
        }

        [Fact]
        public void ReadOfAVariableTheDeviceCannotObserveEndsTheCompare()
        {
            Cm cm = new Cm(true);
            // The last variable of the control's data set is replaced by one named ghost; the
            // compare must still end with the control usable.
            clsVariableItemArray items = cm.F<clsDataset>("m_Dataset").VariableItemArray;
            // the last row's variable becomes one the device does not know
            items[items.Count - 1] = new clsVariableItem("ghost", "Ghost", 2, enumMenuItemType.Variable, cm.Ctl.ComponentManager);
            cm.Compare();
            Assert.True(cm.Usable);
            cm.Form.Close();
        }

        [Fact]
        public void FileValuesOfByteArraysAndLargeUnsignedsAreRead()
        {
            // The two parameter elements are parsed without a file: the byte array keeps its text
            // "01 02", and the U32 value 4294967295 must come through unchanged.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<V><Variable Identifier='v' Validity='true'><val_ByteArrayValue>01 02</val_ByteArrayValue></Variable>" +
                        "<Variable Identifier='u' Validity='true'><val_U32Value>4294967295</val_U32Value></Variable></V>");
            clsXmlParameterValue bytes = new clsXmlParameterValue((XmlElement)doc.DocumentElement.ChildNodes[0]);
            clsXmlParameterValue large = new clsXmlParameterValue((XmlElement)doc.DocumentElement.ChildNodes[1]);
            Assert.True(bytes.Valid && large.Valid);
            Assert.Equal("01 02", bytes.Value);
            Assert.Equal("4294967295", large.Value.ToString());
        }

        [Fact]
        public void FileIsCompatibleOnlyWithinTheDevicesRevisionRange()
        {
            Cm cm = new Cm(false);
            // The device declares revision 2 as compatible while its own revision is 3, so only
            // files of revisions 2 and 3 may validate.
            cm.Manager.SetValue(enumSDKAccessType.SA_WRITE, "PaPbBlockObjectDevRevComp", 2);
            clsDataset dataset = cm.F<clsDataset>("m_Dataset");
            Assert.True(Support.Until(() => dataset.DeviceRevisionCompatible == 2 && dataset.DeviceRevision == 3));
            cm.Mode(enumCompareMode.OfflineFile);
            for (int iRevision = 1; iRevision <= 4; iRevision++)
            {
                cm.Choose(1, cm.Deh("rev" + iRevision, enumSDKAccessType.SA_WRITE, iRevision));
                Assert.Equal(iRevision == 2 || iRevision == 3 ? enumLoadFileValidationState.ValidFile : enumLoadFileValidationState.InvalidFileIncompatible,
                    dataset.Dataset2FileValidationState);
            }
            cm.Form.Close();
        }

        [Fact]
        public void DisplayValueOfEnumTypesIsTheItemTextOfTheValue()
        {
            // Four enum types against a signed integer as the contrast case.
            enumSDKVariableType[] types = { enumSDKVariableType.enum_Enum, enumSDKVariableType.enum_BinaryEnum, enumSDKVariableType.enum_Bitenum,
                                            enumSDKVariableType.enum_UnicodeBitenum, enumSDKVariableType.SDK_VARIABLE_TYPE_INTEGER_S32 };
            foreach (enumSDKVariableType type in types)
            {
                // A bare item gets its type, an empty format, a label, validity and the list
                // 0=Off|1=On through the observer callbacks.
                clsVariableItem item = new clsVariableItem("v", "", 1, enumMenuItemType.Variable, new CWComponentManager(null));
                ((IXPObserverCallback)item).OnUpdate(0, enumSDKStdAttributeObserver.enum_StdAttributeDataType, (int)type);
                ((IXPObserverCallback)item).OnUpdate(0, enumSDKStdAttributeObserver.enum_StdAttributeFormatString, "");
                ((IXPObserverCallback)item).OnUpdate(0, enumSDKStdAttributeObserver.enum_StdAttributeLabel, "V");
                ((IXPObserverCallback)item).OnUpdate(0, enumSDKStdAttributeObserver.enum_StdAttributeValid, true);
                ((IXPLabelModuleObserverCallback)item).OnUpdate(0, enumLabelModuleObserverType.EnumItemList, "0=Off|1=On");
                // Data set 0 holds 1 mA and data set 1 holds 7 mA. For an enum type, 1 shows as
                // its item text "On" without a unit, while the integer shows "1 mA"; 7 has no item
                // and shows "7 mA".
                item.SetValue(0, 1, "mA");
                item.SetValue(1, 7, "mA");
                Assert.Equal(type == enumSDKVariableType.SDK_VARIABLE_TYPE_INTEGER_S32 ? "1 mA" : "On", item.DisplayValue(0));
                Assert.Equal("7 mA", item.DisplayValue(1));
                Assert.False(item.EqualDatasets());
                // Two null values show as empty and count as equal even though their units differ.
                item.SetValue(0, null, "");
                item.SetValue(1, null, "mA");
                Assert.True(item.DisplayValue(0) == "" && item.EqualDatasets());
            }
        }

        [Fact]
        public void FillTableMarksAnUnequalVariablesMenuChainButNotItsSiblings()
        {
            // A minimal model: root menu with A (variable a and submenu A1 with x) and B (variable
            // b); only x has a different online value, 2 against 1.
            string strModel = Path.Combine(Path.GetTempPath(), "cmp-nested.xml");
            File.WriteAllText(strModel, "<device manufacturerId='17' deviceId='4660'>" +
                "<variable name='UnitsIndex' type='enum' value='1'><item value='1' en='m'/></variable><variable name='ValueUnitsIndex' type='float' unitVariable='UnitsIndex'/>" +
                "<variable name='a' type='int' value='1'/><variable name='x' type='int' value='1' online='2'/><variable name='b' type='int' value='1'/>" +
                "<menu name='offline_root_menu'><ref name='A'/><ref name='B'/></menu>" +
                "<menu name='A'><ref name='a'/><ref name='A1'/></menu><menu name='A1'><ref name='x'/></menu><menu name='B'><ref name='b'/></menu>" +
                "<scope name='CWCOMPAREMANAGER'><text name='ButtonCompare'><label en='Compare'/></text></scope></device>");
            Cm cm = new Cm(true, strModel);
            string[] rows = { "offline_root_menu", "A", "a", "A1", "x", "B", "b" };
            Func<string[]> marks = () => Array.ConvertAll(rows, cm.Mark);

            cm.Compare();
            // Only x differs, so x, A1, A and the root are unequal, while a and the whole B branch
            // stay equal.
            Assert.Equal(new string[] { Unequal, Unequal, Equal, Unequal, Unequal, Equal, Equal }, marks());
            cm.Manager.SetValue(enumSDKAccessType.SA_READ, "x", 1);
            cm.Manager.SetValue(enumSDKAccessType.SA_READ, "a", 2);
            cm.Compare();
            // With x matched and a changed, the unequal chain is a, A and the root; A1 and x turn
            // equal again, and B is never marked.
            Assert.Equal(new string[] { Unequal, Unequal, Unequal, Equal, Equal, Equal, Equal }, marks());
            cm.Form.Close();
        }
    }
}
