/*
 * Runs the save half of the Save/Restore wizard and checks the files it writes. The nested Wizard
 * points the module's export-folder registry value (DefaultPath) at a fresh temporary folder and
 * opens the host window; on Dispose it closes the window, puts the old registry value back and
 * deletes the folder. F reads public or non-public fields along a path starting at the wizard
 * control, and Click raises a control's OnClick only when a user could click it. Deh unpacks a
 * saved file and checks its trailing MD5 so tests can inspect the XML. The last two tests call
 * clsXmlItemParameter and clsDataset directly, without the wizard's window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using DeviceStandIn;
using Microsoft.Win32;
using SDKTYPELIBLib;
using Xunit;
using ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data;
using ZenbeFen.SDKModule.SaveRestoreManager.Bo.Xml;
using ZenbeFen.SDKModule.SaveRestoreManager.Ui.Container;

namespace Tests
{
    /// <summary>
    /// The save side of the Save/Restore wizard in the host's window: navigation, the file
    /// name, the summary, the save with and without upload, and the rules the saved file rests on.
    /// </summary>
    public class SaveWizardTests
    {
        /// <summary>
        /// Field names of the wizard's step controls.
        /// </summary>
        const string Step1 = "ctrlDisplayWizardStep1", Step2 = "ctrlDisplayWizardStep2Save", Step4 = "ctrlDisplayWizardStep4";
        /// <summary>
        /// Step 4's action text after a successful save.
        /// </summary>
        const string Saved = "The data has been saved.";

        /// <summary>
        /// The export folder of the module (the registry value its clsDataset reads first, which
        /// the host sets up) is a fresh folder while the wizard is open.
        /// </summary>
        class Wizard : IDisposable
        {
            const string Key = @"SOFTWARE\Landezo+Dradalio\SDKModule\CWSaveRestoreManager";
            /// <summary>
            /// Holds the DefaultPath value found before the test, or null if there was none;
            /// Dispose puts it back.
            /// </summary>
            readonly string m_strOldFolder;
            public readonly string Dir = Path.Combine(Path.GetTempPath(), "save-" + Guid.NewGuid().ToString("N"));
            /// <summary>
            /// Built from the embedded model unless the constructor receives a model transform.
            /// </summary>
            public SDKManager Manager = new SDKManager(null);
            public Form Form;
            public ctrlSaveRestoreManagerWizard Control;
            public clsDataset Dataset;

            public Wizard(bool bOnline, string strConfiguration = null, bool bOpen = true, Func<string, string> model = null)
            {
                Directory.CreateDirectory(Dir);
                if (model != null)
                {
                    using (StreamReader reader = new StreamReader(typeof(SDKManager).Assembly.GetManifestResourceStream("DeviceStandIn.DeviceModel.xml")))
                        File.WriteAllText(Path.Combine(Dir, "model.xml"), model(reader.ReadToEnd()));
                    Manager = new SDKManager(Path.Combine(Dir, "model.xml"));
                }
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Key))
                {
                    m_strOldFolder = (string)key.GetValue("DefaultPath", null);
                    // Set even when bOpen is false, so a clsDataset created by the test sees the
                    // same folder.
                    key.SetValue("DefaultPath", Dir);
                }
                if (!bOpen)
                    return;
                // The configuration file is placed in the export folder before the window opens;
                // S2 uses it to turn on the uncompressed XML copy.
                if (strConfiguration != null)
                    File.WriteAllText(Path.Combine(Dir, "CWSaveRestoreManager.xml"), strConfiguration);
                Manager.DataPath = Dir;
                Form = Host.CreateWindow("saverestore", typeof(ctrlSaveRestoreManagerWizard), Manager, bOnline);
                Form.Show();
                // Finds the wizard control by its type among the form's controls, not by position.
                foreach (Control c in Form.Controls)
                    if (c is ctrlSaveRestoreManagerWizard)
                        Control = (ctrlSaveRestoreManagerWizard)c;
                Dataset = F<clsDataset>("m_Dataset");
                // Waits until Next shows its text and step 4's info label is filled in before
                // returning.
                Assert.True(Support.Until(() => F<Button>("btNext").Text == "Next >" && F<Label>(Step4, "lblInfo").Text != ""));
            }

            /// <summary>
            /// Like the restore tests' Get, but it also finds public fields and always starts at
            /// the wizard control; a name found on no type runs t to null and throws
            /// NullReferenceException.
            /// </summary>
            public T F<T>(params string[] path)
            {
                object o = Control;
                foreach (string strField in path)
                {
                    FieldInfo f = null;
                    for (Type t = o.GetType(); f == null; t = t.BaseType)
                        f = t.GetField(strField, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                    o = f.GetValue(o);
                }
                return (T)o;
            }

            /// <summary>
            /// A click of the user: only on a visible and enabled control.
            /// </summary>
            public void Click(Control c)
            {
                // A hidden or disabled control fails the test with its name.
                Assert.True(c.Visible && c.Enabled, c.Name + " cannot be clicked");
                // Calls the protected OnClick that a mouse click raises; on a CheckBox this also
                // toggles Checked, which PerformClick, a Button method, could not do.
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { EventArgs.Empty });
            }

            public void Click(params string[] path)
            {
                Click(F<Control>(path));
            }

            public bool Shown(string strDisplay)
            {
                return F<Control>(strDisplay).Visible;
            }

            /// <summary>
            /// What the Save As dialog does with the file the user chose.
            /// </summary>
            public string SaveAs(string strName)
            {
                // Stands in for the dialog; the value is read back from the dataset, so tests
                // compare against what the dataset holds.
                Dataset.SaveFileName = Path.Combine(Dir, strName);
                return Dataset.SaveFileName;
            }

            /// <summary>
            /// The texts a label shows, in order.
            /// </summary>
            public List<string> Texts(string strStep, string strLabel)
            {
                List<string> texts = new List<string>();
                Label label = F<Label>(strStep, strLabel);
                // Records only texts set after subscribing and skips a text equal to the last one
                // recorded; handler and reader share the list's lock.
                label.TextChanged += delegate { lock (texts) if (texts.Count == 0 || texts[texts.Count - 1] != label.Text) texts.Add(label.Text); };
                return texts;
            }

            public void Dispose()
            {
                // The window may already have been closed by the test.
                if (Form != null && !Form.IsDisposed)
                    Form.Close();
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Key))
                {
                    // If there was no value before, it is removed; false keeps DeleteValue from
                    // throwing when the value is absent.
                    if (m_strOldFolder == null)
                        key.DeleteValue("DefaultPath", false);
                    else
                        key.SetValue("DefaultPath", m_strOldFolder);
                }
                Directory.Delete(Dir, true);
            }
        }

        /// <summary>
        /// The XML of a .deh file (zlib data of the XML and its MD5); its MD5 must match.
        /// </summary>
        static string Deh(string strFile)
        {
            byte[] data = File.ReadAllBytes(strFile);
            string strAll;
            // Skips the two-byte zlib header because DeflateStream reads raw deflate data; the
            // trailing Adler-32 is left unread.
            using (DeflateStream inflate = new DeflateStream(new MemoryStream(data, 2, data.Length - 2), CompressionMode.Decompress))
            using (StreamReader reader = new StreamReader(inflate, Encoding.UTF8))
                strAll = reader.ReadToEnd();
            // The last 32 characters are the hex MD5 that follows the XML.
            string strXml = strAll.Substring(0, strAll.Length - 32);
            byte[] chars = new byte[strXml.Length];
            // Narrows each char to its low byte before hashing, as the save does; 'Б' (U+0411),
            // for example, is hashed as 0x11.
            for (int i = 0; i < strXml.Length; i++)
                chars[i] = (byte)strXml[i];
            // Compares the digest as lowercase hex without dashes.
            Assert.Equal(BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(chars)).Replace("-", "").ToLower(), strAll.Substring(strXml.Length));
            return strXml;
        }

        [Fact]
        public void S1_OneChoiceEnablesItsTransferAndNextAndTheSaveSkipsStep3()
        {
            using (Wizard w = new Wizard(false))
            {
                CheckBox save = w.F<CheckBox>(Step1, "chkSave"), upload = w.F<CheckBox>(Step1, "chkSaveUpload");
                CheckBox restore = w.F<CheckBox>(Step1, "chkRestore"), download = w.F<CheckBox>(Step1, "chkRestoreUpload");
                Button next = w.F<Button>("btNext"), back = w.F<Button>("btBack"), start = w.F<Button>("btSave");
                // The state is, in order: save checked, upload enabled, restore checked, download
                // enabled, Next enabled.
                Func<bool[]> state = () => new bool[] { save.Checked, upload.Enabled, restore.Checked, download.Enabled, next.Enabled };

                // Starts with save chosen, upload available, Next enabled and Back disabled.
                Assert.Equal(new bool[] { true, true, false, false, true }, state());
                Assert.False(back.Enabled);
                w.Click(restore);
                Assert.Equal(new bool[] { false, false, true, true, true }, state());
                Assert.Equal("Restore - step 1: choose the action", w.F<GroupBox>(Step1, "frameStep").Text);
                w.Click(restore);
                // With neither action chosen, Next is disabled.
                Assert.Equal(new bool[] { false, false, false, false, false }, state());
                w.Click(save);
                Assert.Equal(new bool[] { true, true, false, false, true }, state());

                w.Click(next);
                Assert.True(w.Shown(Step2) && back.Enabled && next.Visible && !start.Visible);
                w.Click(next);
                // The save goes from step 2 straight to step 4, where Start (btSave) replaces
                // Next.
                Assert.True(w.Shown(Step4) && !w.Shown("ctrlDisplayWizardStep3Save") && start.Visible && !next.Visible && back.Enabled);
                w.Click(back);
                Assert.True(w.Shown(Step2) && next.Visible && !start.Visible);
                w.Click(back);
                Assert.True(w.Shown(Step1) && next.Enabled && !back.Enabled);
            }
        }

        [Fact]
        public void S2_SaveWithoutUploadWritesTheOfflineDataSetToTheFileAndItsXmlCopy()
        {
            using (Wizard w = new Wizard(false, "<Configuration generateAdditionalUncompressedXml=\"1\"/>"))
            {
                // Upload starts checked (see S1), so this click switches it off.
                w.Click(Step1, "chkSaveUpload");
                w.Click("btNext");
                Label path = w.F<Label>(Step2, "lblPath");
                // The default name is DefaultPath\, the device tag, an underscore, then date and
                // time, and .deh.
                Assert.Matches("^" + Regex.Escape(w.Dataset.DefaultPath + "\\LT-101_") + @"\d{4}-\d\d-\d\d_\d\d-\d\d-\d\d\.deh$", path.Text);
                // Goes back to step 1 and chooses a name, showing that step 2 shows the chosen
                // file instead of the default one.
                w.Click("btBack");
                string strFile = w.SaveAs("saved.deh");
                w.Click("btNext");
                Assert.Equal(strFile, path.Text);
                w.Click("btNext");
                Assert.Equal("File and path\n" + strFile + "\nUpload data from the device before saving\nNo\n", w.F<RichTextBox>(Step4, "txtData").Text);
                Assert.Equal("Please check the summary and start. The device is not accessed.", w.F<Label>(Step4, "lblInfo").Text);

                w.Click("btSave");
                Assert.True(Support.Until(() => w.F<Label>(Step4, "lblActionInfo").Text == Saved && w.F<Button>("btSave").Enabled));
                string strXml = Deh(strFile);
                // The uncompressed copy is the XML without the checksum.
                Assert.Equal(strXml, File.ReadAllText(strFile + ".xml"));
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(strXml);
                XmlElement device = (XmlElement)doc.SelectSingleNode("/UDLRoot/Header/Device");
                Assert.Equal("LT-101", ((XmlElement)doc.SelectSingleNode("/UDLRoot/Header")).GetAttribute("SystemTag"));
                // These are the header's Device attributes, in the order of the names.
                Assert.Equal(new string[] { "17", "4660", "3", "3", "1.03.00" }, Array.ConvertAll(new string[] { "Manufacturer", "DeviceID", "DeviceRev", "DeviceRevComp", "DDRev" }, device.GetAttribute));

                // every variable of the export menu (upload_to_device_root_menu and its submenus)
                List<string> ids = new List<string>();
                Dictionary<string, string> values = new Dictionary<string, string>();
                foreach (XmlElement v in doc.SelectNodes("/UDLRoot/Variable"))
                {
                    ids.Add(v.GetAttribute("Identifier"));
                    XmlElement typed = (XmlElement)v.SelectSingleNode("*");
                    // Builds one key per variable: DisplayValue|Unit|Validity|typed element=text.
                    values[v.GetAttribute("Identifier")] = v.GetAttribute("DisplayValue") + "|" + v.GetAttribute("Unit") + "|" + v.GetAttribute("Validity") + "|" + typed.Name + "=" + typed.InnerText;
                }
                // MeasuredLevel and SimulationActive are saved as well, in menu order.
                Assert.Equal(new string[] { "phys_tag_desc", "UnitsIndex", "EmptyCalibration", "FullCalibration", "MeasuredLevel", "OutputDamping",
                                            "FailsafeMode", "SimulationActive", "DisplayText", "DisplayLanguage" }, ids);
                Assert.Equal("5.000|m|True|val_FloatValue=5", values["EmptyCalibration"]);
                Assert.Equal("4.500|m|True|val_FloatValue=4.5", values["FullCalibration"]);
                Assert.Equal("2|s|True|val_I32Value=2", values["OutputDamping"]);
                Assert.Equal("Maximum||True|val_U16Value=1", values["FailsafeMode"]);
                Assert.Equal("Tank 1||True|val_StringValue=Tank 1", values["DisplayText"]);

                // the structure of the offline menu
                Assert.Equal("offline_root_menu", ((XmlElement)doc.SelectSingleNode("/UDLRoot/MainDataBlock")).GetAttribute("IdentifierRef"));
                // Joins a DataBlock's ElementRef targets with commas; a block without ElementRef
                // children is not selected, which gives "".
                Func<string, string> refs = id =>
                {
                    List<string> r = new List<string>();
                    foreach (XmlElement e in doc.SelectNodes("/UDLRoot/DataBlock[@Identifier='" + id + "' and ElementRef]/ElementRef"))
                        r.Add(e.GetAttribute("IdentifierRef"));
                    return string.Join(",", r);
                };
                Assert.Equal("basic_setup_menu,output_menu,display_menu", refs("offline_root_menu"));
                Assert.Equal("phys_tag_desc,UnitsIndex,EmptyCalibration,FullCalibration,MeasuredLevel", refs("basic_setup_menu"));
                Assert.Equal("DisplayText,DisplayLanguage", refs("display_menu"));
            }
        }

        [Fact]
        public void S2b_UploadNeedsTheDeviceOnlineAndSavesItsValues()
        {
            // The wizard starts offline with upload left checked, so step 4 must refuse to start.
            using (Wizard w = new Wizard(false))
            {
                string strFile = w.SaveAs("upload.deh");
                w.Click("btNext");
                w.Click("btNext");
                Button start = w.F<Button>("btSave");
                Label info = w.F<Label>(Step4, "lblInfo");
                Assert.Equal("The device is not connected. Please go online, or switch off the upload/download in step 1.", info.Text);
                // A warning picture is shown, and Start is visible but disabled.
                Assert.True(w.F<PictureBox>(Step4, "picWarning").Visible && start.Visible && !start.Enabled);

                ((ToolStripMenuItem)w.Form.MainMenuStrip.Items[0]).DropDownItems[0].PerformClick();
                Assert.True(Support.Until(() => info.Text == "The device is connected. Please check the summary and start." && start.Enabled));
                Assert.False(w.F<PictureBox>(Step4, "picWarning").Visible);

                ProgressBar bar = w.F<ProgressBar>(Step4, "prgProgress");
                List<int> progress = new List<int>();
                w.Click(start);
                // Polls the bar and records each new value, giving a sample of the progress over
                // time.
                Assert.True(Support.Until(() =>
                {
                    if (progress.Count == 0 || progress[progress.Count - 1] != bar.Value)
                        progress.Add(bar.Value);
                    return w.F<Label>(Step4, "lblActionInfo").Text == Saved;
                }));
                Assert.Equal(100, progress[progress.Count - 1]);
                // At least three readings between 5 and 35 show that the bar moves in several
                // steps rather than jumping.
                Assert.True(progress.FindAll(p => p > 5 && p < 35).Count >= 3, string.Join(",", progress));
                List<int> sorted = new List<int>(progress);
                sorted.Sort();
                // The progress never goes down.
                Assert.Equal(sorted, progress);
                Assert.Contains("MessageBox: Save/Restore: The data has been uploaded from the device and saved to the file.", w.Manager.Messages);

                // the device's values, now also those of the offline data set
                string strXml = Deh(strFile);
                // These are the device-side values, which differ from the offline ones S2 saves,
                // e.g. FullCalibration 4.25 against 4.5.
                foreach (string strValue in new string[] { "<val_FloatValue>4.25<", "<val_FloatValue>2.5<", "<val_I32Value>3<", "<val_StringValue>Tank 2<" })
                    Assert.Contains(strValue, strXml);
                // After the upload the offline set holds the device's values, and UploadHappened
                // is 1.
                Assert.Equal(new object[] { 4.25f, "Tank 2", 1 }, new object[] { w.Manager.GetValue(enumSDKAccessType.SA_WRITE, "FullCalibration"),
                    w.Manager.GetValue(enumSDKAccessType.SA_WRITE, "DisplayText"), w.Manager.GetValue(enumSDKAccessType.SA_WRITE, "UploadHappened") });
            }
        }

        [Fact]
        public void S4_WhileTheUploadRunsTheHostMayNotDisconnectAndStep4ShowsTheSaveStatus()
        {
            using (Wizard w = new Wizard(true))
            {
                w.SaveAs("s4.deh");
                w.Click("btNext");
                w.Click("btNext");
                // Attached before the save, so every later text change is recorded.
                List<string> actions = w.Texts(Step4, "lblActionInfo"), statuses = w.Texts(Step4, "lblStatus");
                w.Click("btSave");
                Assert.True(w.Dataset.UpdownloadActive);
                // Closing during the upload is refused: the window stays visible with Save and
                // Back disabled.
                w.Form.Close();
                Assert.True(w.Form.Visible && !w.F<Button>("btSave").Enabled && !w.F<Button>("btBack").Enabled);

                Assert.True(Support.Until(() => w.F<Label>(Step4, "lblActionInfo").Text == Saved && w.F<Button>("btSave").Enabled));
                Assert.Equal(new string[] { "Uploading the data from the device...", "Saving the data to the file...", Saved }, actions.ToArray());
                Assert.Equal("Upload active", statuses[0]);
                // Once the save has finished, Close closes and disposes the window.
                w.Form.Close();
                Assert.True(w.Form.IsDisposed);
            }
        }

        /// <summary>
        /// The export's failure path: the device is gone when the upload starts (the frame has not
        /// yet told the module), or the file cannot be written. Either way the GUI is unlocked,
        /// the activation variables are reset and the wizard can start again.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ExportFailureIsReportedAndEndsLikeASuccess(bool bUpload)
        {
            // With an upload the wizard is online; without one it is offline and the file's folder
            // does not exist.
            using (Wizard w = new Wizard(bUpload))
            {
                if (!bUpload)
                    w.Click(Step1, "chkSaveUpload");
                string strFile = w.SaveAs(bUpload ? "f.deh" : Path.Combine("missing", "f.deh"));
                w.Click("btNext");
                w.Click("btNext");
                if (bUpload)
                    w.Manager.ConnectionState = enumSDKConnectionState.OFFLINE;
                w.Click("btSave");

                Assert.True(Support.Until(() => w.F<Label>(Step4, "lblActionInfo").Text == "Saving the data failed." && w.F<Button>("btSave").Enabled));
                // No file is left behind.
                Assert.True(w.F<Button>("btBack").Enabled && !w.Dataset.UpdownloadActive && !File.Exists(strFile));
                Assert.Equal(new object[] { 0, 0 }, new object[] { w.Manager.GetValue(enumSDKAccessType.SA_WRITE, "UpDownloadActivate"),
                                                            w.Manager.GetValue(enumSDKAccessType.SA_WRITE, "DownloadActivate") });
                if (bUpload)
                    Assert.Equal(new string[] { "LockGUI (1)", "UnlockGUI (0)" }, w.Manager.Messages.ToArray());
                else
                    Assert.StartsWith("ErrorMessage: Save/Restore: The file could not be saved: Could not find a part of the path", w.Manager.Messages[0]);
            }
        }

        /// <summary>
        /// A method in a submenu is skipped as one at the top level is, and text above code point
        /// 255 is saved (the checksum narrows each char to a byte, as the restore checks it).
        /// </summary>
        [Fact]
        public void SaveSkipsAMethodInASubmenuAndKeepsTextBeyondLatin1()
        {
            // Inserts a method reference just before DisplayText in its submenu.
            using (Wizard w = new Wizard(false, null, true, m => m.Replace("<ref name=\"DisplayText\"/>", "<ref name=\"__DDC__INVOKEFUNCTIONID\"/><ref name=\"DisplayText\"/>")))
            {
                w.Manager.SetValue(enumSDKAccessType.SA_WRITE, "DisplayText", "Бак 1");
                w.Click(Step1, "chkSaveUpload");
                string strFile = w.SaveAs("method.deh");
                w.Click("btNext");
                w.Click("btNext");
                w.Click("btSave");
                Assert.True(Support.Until(() => w.F<Label>(Step4, "lblActionInfo").Text == Saved && w.F<Button>("btSave").Enabled));
                string strXml = Deh(strFile);
                Assert.Contains("<val_StringValue>Бак 1</val_StringValue>", strXml);
                // DisplayLanguage after the method is still saved, so skipping the method does not
                // end the menu.
                Assert.Contains("Identifier=\"DisplayLanguage\"", strXml);
            }
        }

        /// <summary>
        /// Each row gives the type, value, C-style format, language and enum text, then the
        /// expected display text, element and typed text; the U32 row shows -1 displayed as
        /// 4294967295 while its typed text stays "-1".
        /// </summary>
        [Theory]
        [InlineData(enumSDKVariableType.SDK_VARIABLE_TYPE_FLOAT, 4.25f, "%.3f", "en", null, "4.250", "val_FloatValue", "4.25")]
        [InlineData(enumSDKVariableType.SDK_VARIABLE_TYPE_FLOAT, 4.25f, ".3f", "de", null, "4,250", "val_FloatValue", "4.25")]
        [InlineData(enumSDKVariableType.SDK_VARIABLE_TYPE_EDD_FLOAT, -4.25, "%08.2f", "en", null, "-0004.25", "val_DoubleValue", "-4.25")]
        [InlineData(enumSDKVariableType.SDK_VARIABLE_TYPE_INTEGER_S32, -5, "%05d", "en", null, "-0005", "val_I32Value", "-5")]
        [InlineData(enumSDKVariableType.SDK_VARIABLE_TYPE_UNSIGNED_U32, -1, "%u", "en", null, "4294967295", "val_U32Value", "-1")]
        [InlineData(enumSDKVariableType.SDK_VARIABLE_TYPE_UNSIGNED_U16, 255, "%#x", "en", null, "0xff", "val_U16Value", "255")]
        [InlineData(enumSDKVariableType.SDK_VARIABLE_TYPE_UNSIGNED_U16, 255, "%#6X", "en", null, "0XFF", "val_U16Value", "255")]
        [InlineData(enumSDKVariableType.SDK_VARIABLE_TYPE_VISIBLE_STRING, "abc", "%-5s", "en", null, "abc  ", "val_StringValue", "abc")]
        [InlineData(enumSDKVariableType.SDK_VARIABLE_TYPE_INTEGER_S32, 5, "%q", "en", null, "5 (format?(%q)", "val_I32Value", "5")]
        [InlineData(enumSDKVariableType.SDK_VARIABLE_TYPE_EDD_DATE, 0x0C051E, "", "en", null, "12.05.1930", "val_EDDDate", "787742")]
        [InlineData(enumSDKVariableType.SDK_VARIABLE_TYPE_OCTET_STRING, "secret", "", "en", null, "******", "val_StringValue", "secret")]
        [InlineData(enumSDKVariableType.SDK_VARIABLE_TYPE_ENUMERATED, 1, "%d", "en", "Maximum", "Maximum", "val_U16Value", "1")]
        [InlineData(enumSDKVariableType.SDK_VARIABLE_TYPE_UNKNOWN, 3.5, "%.2f", "de", null, "3.5", "val_Unknown", "3.5")]
        public void VariableHoldsTheTypedValueAndTheFormattedDisplayValue(enumSDKVariableType type, object value, string strFormat, string strLanguage,
                                                                         string strEnumItem, string strDisplay, string strElement, string strTyped)
        {
            XmlDocument doc = new XmlDocument();
            // The label "<a&b>" must come back unchanged after parsing, so the fragment escapes
            // it.
            doc.LoadXml(new clsXmlItemParameter("v", "<a&b>", strFormat, value, false, "m", type, strLanguage, strEnumItem).XmlFragment);
            XmlElement v = doc.DocumentElement, typed = (XmlElement)v.SelectSingleNode("*");
            Assert.Equal(new string[] { "v", "<a&b>", strDisplay, "False", "m", strElement, strTyped },
                new string[] { v.GetAttribute("Identifier"), v.GetAttribute("Label"), v.GetAttribute("DisplayValue"), v.GetAttribute("Validity"),
                               v.GetAttribute("Unit"), typed.Name, typed.InnerText });
        }

        [Fact]
        public void SaveFileNameIsTagDateAndTimeWithoutTheCharactersWindowsForbids()
        {
            // bOpen false only redirects the export folder, with no window.
            using (new Wizard(false, null, false))
            {
                clsDataset dataset = new clsDataset();
                // Every character Windows forbids in file names appears once in the tag.
                dataset.SetDeviceTag("a\\b/c:d?e*f\"g<h>i|j");
                string strName = dataset.SaveFileName;
                // The characters \ / : < > | become '-', ? and * become a space, and " becomes a
                // single quote.
                Assert.Matches("^" + Regex.Escape(dataset.DefaultPath + "\\a-b-c-d e f'g-h-i-j_") + @"\d{4}-\d\d-\d\d_\d\d-\d\d-\d\d\.deh$", strName);
            }
        }
    }
}
