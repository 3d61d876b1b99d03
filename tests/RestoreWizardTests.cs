using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DeviceStandIn;
using SDKTYPELIBLib;
using VelmeVel.Wrappers;
using Xunit;
using ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data;
using ZenbeFen.SDKModule.SaveRestoreManager.Bo.Xml;
using ZenbeFen.SDKModule.SaveRestoreManager.Ui.Container;

namespace Tests
{
    /// <summary>
    /// The restore side of the Save/Restore wizard in the host's window: the file checks of
    /// step 2, data set and download mode of step 3, the summary and the warnings of step 4, and the
    /// import (clsImport) writing the file's parameters and downloading them to the device.
    /// </summary>
    public class RestoreWizardTests : IDisposable
    {
        /// <summary>
        /// Used as SaveFile's default variable list and as the order of the expected value arrays
        /// in the tests.
        /// </summary>
        static readonly string[] s_Download = { "phys_tag_desc", "UnitsIndex", "EmptyCalibration", "FullCalibration", "OutputDamping", "FailsafeMode", "DisplayText", "DisplayLanguage" };
        const string DownloadFinished = "MessageBox: Save/Restore: The data has been downloaded to the device.";

        /// <summary>
        /// Gets a GUID-named folder per test-class instance (xUnit creates one per test), so no two
        /// tests share model copies or .deh files.
        /// </summary>
        readonly string m_Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "restore-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            // Deletes recursively, so every model copy and data file written during the test goes
            // with the folder.
            Directory.Delete(m_Dir, true);
        }

        /// <summary>
        /// Lets a test put raw XML into a .deh file, such as a hand-typed Variable element or
        /// malformed text, through the base class's SetXmlFragment; SaveFile passes it to
        /// AddXmlMain like any other item.
        /// </summary>
        class Fragment : clsXmlItem
        {
            public Fragment(string strXml) { SetXmlFragment(strXml); }
        }

        /// <summary>
        /// Follows a chain of non-public instance field names starting at o. For example, (Control,
        /// "ctrlDisplayWizardStep2Restore", "lblHint") first reads the step control and then its
        /// label.
        /// </summary>
        static T Get<T>(object o, params string[] path)
        {
            foreach (string strField in path)
            {
                Type t = o.GetType();
                // GetField with these flags does not return private fields declared on a base
                // class, so the loop climbs base types; a name found nowhere runs t to null and
                // the next call throws NullReferenceException.
                while (t.GetField(strField, BindingFlags.NonPublic | BindingFlags.Instance) == null)
                    t = t.BaseType;
                o = t.GetField(strField, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
            }
            // Throws InvalidCastException if the last field does not hold a T.
            return (T)o;
        }

        /// <summary>
        /// The stand-in over the embedded device model with one text replaced.
        /// </summary>
        SDKManager Model(string strFrom, string strTo)
        {
            string strModel;
            using (StreamReader reader = new StreamReader(typeof(SDKManager).Assembly.GetManifestResourceStream("DeviceStandIn.DeviceModel.xml")))
                strModel = reader.ReadToEnd();
            // Fails here when strFrom is mistyped; otherwise Replace would silently leave the
            // model unchanged.
            Assert.Contains(strFrom, strModel);
            string strFile = Path.Combine(m_Dir, Guid.NewGuid().ToString("N") + ".xml");
            // Replace changes every occurrence of strFrom, not only the first one.
            File.WriteAllText(strFile, strModel.Replace(strFrom, strTo));
            // The model file stays in m_Dir until Dispose.
            return new SDKManager(strFile);
        }

        /// <summary>
        /// A .deh file written as the wizard's save writes it (clsDataWriter): the header of the
        /// stand-in's device with the given revisions, the extra fragments, and the variables (the
        /// download menu's by default) with the stand-in's offline values.
        /// </summary>
        string SaveFile(SDKManager manager, int iRev, int iRevComp, string[] variables, params clsXmlItem[] extra)
        {
            clsDataset dataset = new clsDataset();
            dataset.SetDeviceInfo(manager);
            dataset.SetDeviceRevision(iRev);
            dataset.SetDeviceRevisionCompatible(iRevComp);
            string strFile = Path.Combine(m_Dir, Guid.NewGuid().ToString("N") + ".deh");
            // The call sequence is StartXml, the header, the extra fragments, the variables,
            // StopXml and WriteToFile.
            clsDataWriter writer = new clsDataWriter(strFile, false);
            writer.StartXml();
            writer.AddXmlMain(new clsXmlItemHeader(dataset));
            // Through the fragments a test can add variables that are not in the list, a second
            // entry for a variable, or broken XML.
            foreach (clsXmlItem item in extra)
                writer.AddXmlMain(item);
            // null selects s_Download; an empty array writes only the header and the fragments, as
            // TheFilesValuesAreRestored uses.
            foreach (string strVariable in variables ?? s_Download)
            {
                object value = manager.GetValue(enumSDKAccessType.SA_WRITE, strVariable);
                // Chooses the type from the value's runtime type: a string becomes a visible
                // string, a float becomes a float, and anything else becomes a signed 32-bit
                // integer.
                enumSDKVariableType type = value is string ? enumSDKVariableType.SDK_VARIABLE_TYPE_VISIBLE_STRING :
                    value is float ? enumSDKVariableType.SDK_VARIABLE_TYPE_FLOAT : enumSDKVariableType.SDK_VARIABLE_TYPE_INTEGER_S32;
                // Uses the name as both identifier and label, with no unit, validity true and
                // language "en".
                writer.AddXmlParameter(new clsXmlItemParameter(strVariable, strVariable, "", value, true, "", type, "en", null));
            }
            writer.StopXml();
            // Fails the test at setup if the file could not be written.
            Assert.True(writer.WriteToFile());
            return strFile;
        }

        /// <summary>
        /// The wizard in the host's window, and what a user does with it.
        /// </summary>
        class Wizard
        {
            public SDKManager Manager;
            public Form Form;
            public ctrlSaveRestoreManagerWizard Control;
            public clsDataset Dataset;
            /// <summary>
            /// Holds the OnProgress values in arrival order; both the handler and the reader in S3b
            /// take the lock on this list.
            /// </summary>
            public List<int> Progress = new List<int>();

            public Wizard(SDKManager manager, bool bOnline)
            {
                Manager = manager;
                Form = Host.CreateWindow("saverestore", typeof(ctrlSaveRestoreManagerWizard), Manager, bOnline);
                Form.Show();
                // Assumes the module's control is the form's first control.
                Control = (ctrlSaveRestoreManagerWizard)Form.Controls[0];
                // Reads the wizard's own private m_Dataset, so the asserts see the same object the
                // steps work on.
                Dataset = Get<clsDataset>(Control, "m_Dataset");
                // OnProgress is non-public, so its add accessor is fetched with
                // GetAddMethod(true); CreateDelegate throws if this class's OnProgress does not
                // fit the event's handler type.
                EventInfo progress = typeof(clsDataset).GetEvent("OnProgress", BindingFlags.NonPublic | BindingFlags.Instance);
                progress.GetAddMethod(true).Invoke(Dataset, new object[] { Delegate.CreateDelegate(progress.EventHandlerType, this, "OnProgress") });
                // No test touches the wizard before the Next button shows its text.
                Assert.True(Support.Until(() => Button("btNext").Text == "Next >"));
            }

            public void OnProgress(object source, int iProgress) { lock (Progress) Progress.Add(iProgress); }
            public Button Button(string strName) { return Get<Button>(Control, strName); }
            public T Step<T>(string strStep, string strControl) { return Get<T>(Control, strStep, strControl); }
            public string Hint { get { return Step<Label>("ctrlDisplayWizardStep2Restore", "lblHint").Text; } }
            public string Info { get { return Step<Label>("ctrlDisplayWizardStep4", "lblInfo").Text; } }
            public string Action { get { return Step<Label>("ctrlDisplayWizardStep4", "lblActionInfo").Text; } }
            /// <summary>
            /// Offline reads the write-side (offline) data set and Online reads the read side (the
            /// device); after a download S3b compares the two.
            /// </summary>
            public object Offline(string strVariable) { return Manager.GetValue(enumSDKAccessType.SA_WRITE, strVariable); }
            public object Online(string strVariable) { return Manager.GetValue(enumSDKAccessType.SA_READ, strVariable); }
            /// <summary>
            /// Asks the module through the ISDKModule wrapper whether the host may disconnect; S4
            /// expects Forbid only while a transfer runs.
            /// </summary>
            public enumSDKQueryDisconnectResult QueryDisconnect() { return ((ISDKModule)new CSDKModuleWrapper(Control, Control)).QueryDisconnect(); }

            /// <summary>
            /// Step 1: restore, with or without download; then Next.
            /// </summary>
            public void Restore(bool bDownload)
            {
                Step<CheckBox>("ctrlDisplayWizardStep1", "chkRestore").Checked = true;
                Step<CheckBox>("ctrlDisplayWizardStep1", "chkRestoreUpload").Checked = bDownload;
                Next();
            }

            /// <summary>
            /// What the Load button does with the file chosen in its dialog.
            /// </summary>
            public void Load(string strFile)
            {
                // Stands in for the dialog's result; the file checks' outcome shows up in step 2's
                // labels and in Next only after the pump.
                Dataset.LoadFileName = strFile;
                Support.Pump(20);
            }

            public void Next()
            {
                // PerformClick does nothing on a disabled button, so a Next that is wrongly
                // disabled would otherwise go unnoticed.
                Assert.True(Button("btNext").Enabled);
                Button("btNext").PerformClick();
                Support.Pump(20);
            }

            public void ToStep4(string strFile, bool bDownload)
            {
                // Goes from step 1, through the loaded file, then Next to step 3 and Next again to
                // step 4.
                Restore(bDownload);
                Load(strFile);
                Next();
                Next();
            }

            /// <summary>
            /// The Restore button, then until the import has ended with the status.
            /// </summary>
            public void Start(enumSaveRestoreStatus enEnd)
            {
                // Step 4 enables Restore only after its device checks.
                Assert.True(Support.Until(() => Button("btRestore").Enabled));
                Button("btRestore").PerformClick();
                // Requires both the final status and Progress 100, so the asserts that follow see
                // a finished import.
                Assert.True(Support.Until(() => Dataset.SaveRestoreStatus == enEnd && Dataset.Progress == 100));
            }

            /// <summary>
            /// The host's Connection menu.
            /// </summary>
            public void Connect(enumSDKConnectionState enState)
            {
                // The Connection menu is the main menu's first item, and its entries are named
                // after enumSDKConnectionState values; if no entry matches, nothing is clicked.
                foreach (ToolStripItem item in ((ToolStripMenuItem)Form.MainMenuStrip.Items[0]).DropDownItems)
                    if (item.Text == enState.ToString())
                        item.PerformClick();
            }
        }

        #region jobs
        [Fact]
        public void S3_RestoreWithoutDownloadWritesTheFileIntoTheOfflineDataSet()
        {
            Wizard w = new Wizard(new SDKManager(null), false);
            string strFile = SaveFile(w.Manager, 3, 3, null);
            w.Manager.SetValue(enumSDKAccessType.SA_WRITE, "UnitsIndex", 2);
            w.Manager.SetValue(enumSDKAccessType.SA_WRITE, "EmptyCalibration", 7.5f);
            w.Manager.SetValue(enumSDKAccessType.SA_WRITE, "DisplayText", "changed");
            w.Manager.SetValue(enumSDKAccessType.SA_WRITE, "FailsafeMode", 2);

            w.Restore(false);
            // Next stays disabled in step 2 until a valid file is loaded.
            Assert.False(w.Button("btNext").Enabled);
            w.Load(strFile);
            Label path = w.Step<Label>("ctrlDisplayWizardStep2Restore", "lblPath");
            Assert.True(path.Visible && path.Text == strFile && w.Button("btNext").Enabled);
            w.Next();

            ComboBox dataSet = w.Step<ComboBox>("ctrlDisplayWizardStep3Restore", "cmbDatasetSelection");
            Assert.True(Support.Until(() => dataSet.Text == "Customer data set" && dataSet.Items.Count == 2));
            // The download-mode panel stays hidden when step 1 chose restore without download.
            Assert.False(w.Step<Panel>("ctrlDisplayWizardStep3Restore", "panelDownloadMode").Visible);
            w.Next();

            Assert.Equal("File and path\n" + strFile + "\nTarget data set\nCustomer data set\nDownload data to the device after loading\nNo\n",
                w.Step<RichTextBox>("ctrlDisplayWizardStep4", "txtData").Text);
            Assert.StartsWith("Please check the summary and start", w.Info);
            w.Start(enumSaveRestoreStatus.ImportFinshedSuccessful);
            Assert.Equal(100, w.Step<ProgressBar>("ctrlDisplayWizardStep4", "prgProgress").Value);
            Assert.True(Support.Until(() => w.Action == "The data has been restored."));
            // The offline set is back to the file's values: UnitsIndex 2→1, EmptyCalibration
            // 7.5→5, FailsafeMode 2→1 and DisplayText "changed"→"Tank 1".
            Assert.Equal(new object[] { "LT-101", 1, 5f, 4.5f, 2, 1, "Tank 1", 0 }, Array.ConvertAll(s_Download, w.Offline));
            // RestoringActive is back at 0 once the import has finished.
            Assert.Equal(0, w.Offline("RestoringActive"));
            w.Form.Close();
        }

        [Fact]
        public void S3b_RestoreWithDownloadOnlineReachesTheDeviceAndConfirmsItsWarning()
        {
            Wizard w = new Wizard(new SDKManager(null), true);
            string strFile = SaveFile(w.Manager, 3, 3, null);
            // Changed after saving; once downloaded, the device must hold the file's 2, not 9.
            w.Manager.SetValue(enumSDKAccessType.SA_WRITE, "OutputDamping", 9);
            w.Restore(true);
            w.Load(strFile);
            w.Next();
            RadioButton smooth = w.Step<RadioButton>("ctrlDisplayWizardStep3Restore", "rdDownloadMode0");
            Assert.True(w.Step<Panel>("ctrlDisplayWizardStep3Restore", "panelDownloadMode").Visible);
            // Smooth (rdDownloadMode0) is the preselected mode.
            Assert.True(Support.Until(() => smooth.Checked && smooth.Text.StartsWith("Smooth") &&
                w.Step<RadioButton>("ctrlDisplayWizardStep3Restore", "rdDownloadMode1").Text.StartsWith("Strict")));
            w.Next();
            Assert.Contains("Download mode\nSmooth: continue on errors, confirm warnings\n", w.Step<RichTextBox>("ctrlDisplayWizardStep4", "txtData").Text);
            Assert.True(Support.Until(() => w.Info.StartsWith("The device is connected")));

            w.Start(enumSaveRestoreStatus.ImportFinshedSuccessful);
            // The download copied the whole download menu to the device, so both data sets agree.
            Assert.Equal(Array.ConvertAll(s_Download, w.Offline), Array.ConvertAll(s_Download, w.Online));
            Assert.Equal(2, w.Online("OutputDamping"));
            lock (w.Progress)   // the download's share lies above the parameter writes' share
                Assert.True(w.Progress.Exists(p => p > 65 && p < 95), string.Join(",", w.Progress));
            Assert.Contains(DownloadFinished, w.Manager.Messages);

            Button confirm = w.Button("btConfirm");
            // Setting the device-side LAST_UDL_STATUS to 5 after the download is what makes step 4
            // show the Confirm button.
            w.Manager.SetValue(enumSDKAccessType.SA_READ, "LAST_UDL_STATUS", 5);
            Assert.True(Support.Until(() => confirm.Visible && confirm.Enabled && confirm.Text == "Confirm"));
            confirm.PerformClick();
            // Confirm hides itself right after the click.
            Assert.False(confirm.Visible);
            // The click results in 5 being written to the device-side PaPbPtaOpCode; the write is
            // only awaited, not assumed to be immediate.
            Assert.True(Support.Until(() => 5.Equals(w.Online("PaPbPtaOpCode"))));
            w.Form.Close();
        }

        [Fact]
        public void S4_Step4WarnsWhenOfflineOrLockedAndForbidsDisconnectingDuringTheDownload()
        {
            Wizard w = new Wizard(new SDKManager(null), false);
            w.ToStep4(SaveFile(w.Manager, 3, 3, null), true);
            Button restore = w.Button("btRestore");
            // Offline with a download chosen: step 4 warns and keeps Restore disabled.
            Assert.True(Support.Until(() => w.Info.StartsWith("The device is not connected")));
            Assert.False(restore.Enabled);

            w.Connect(enumSDKConnectionState.ONLINE);
            Assert.True(Support.Until(() => w.Info.StartsWith("The device is connected") && restore.Enabled));
            // StatusLocking 1 on the device side makes step 4 report a lock and disable Restore; 4
            // below makes it report a connection again.
            w.Manager.SetValue(enumSDKAccessType.SA_READ, "StatusLocking", 1);
            Assert.True(Support.Until(() => w.Info.StartsWith("The device is locked") && !restore.Enabled));
            w.Manager.SetValue(enumSDKAccessType.SA_READ, "StatusLocking", 4);
            Assert.True(Support.Until(() => w.Info.StartsWith("The device is connected") && restore.Enabled));

            // Disconnect is allowed before the click, forbidden while UpdownloadActive is set, and
            // allowed again once the import has finished.
            Assert.Equal(enumSDKQueryDisconnectResult.sdkQueryDisconnectAllow, w.QueryDisconnect());
            restore.PerformClick();
            Assert.True(Support.Until(() => w.Dataset.UpdownloadActive));
            Assert.Equal(enumSDKQueryDisconnectResult.sdkQueryDisconnectForbid, w.QueryDisconnect());
            Assert.True(Support.Until(() => w.Dataset.SaveRestoreStatus == enumSaveRestoreStatus.ImportFinshedSuccessful));
            Assert.Equal(enumSDKQueryDisconnectResult.sdkQueryDisconnectAllow, w.QueryDisconnect());
            w.Form.Close();

            // a device without a locking state: its state stays unknown
            w = new Wizard(Model("<variable name=\"StatusLocking\"", "<variable name=\"NoStatusLocking\""), true);
            w.ToStep4(SaveFile(w.Manager, 3, 3, null), true);
            Assert.True(Support.Until(() => w.Info.StartsWith("The locking state of the device is not known")));
            Assert.False(w.Button("btRestore").Enabled);
            w.Form.Close();
        }
        #endregion

        #region rules
        [Fact]
        public void FileChecksRunInOrderAndTheFirstFailureKeepsNextDisabled()
        {
            Wizard w = new Wizard(new SDKManager(null), false);
            // The file differs from the device only in manufacturerId, so it fails only the device
            // check.
            string strOtherDevice = SaveFile(Model("manufacturerId=\"17\"", "manufacturerId=\"18\""), 3, 3, null);
            // a changed value in the other device's file: the checksum is checked before the device
            string strDamaged = Path.ChangeExtension(strOtherDevice, ".damaged.deh");
            // Only the XML inside is changed and recompressed, so the archive still opens and only
            // its stored checksum disagrees.
            File.WriteAllBytes(strDamaged, Ionic.Zlib.ZlibStream.CompressString(
                Ionic.Zlib.ZlibStream.UncompressString(File.ReadAllBytes(strOtherDevice)).Replace("Tank 1", "Tank 9")));
            string strNoZlib = Path.ChangeExtension(strOtherDevice, ".text.deh");
            // Not zlib data at all, so it fails the first check.
            File.WriteAllText(strNoZlib, "plain text, no zlib data");
            // Each case passes every check listed above it and fails its own; the damaged file
            // also belongs to another device, which shows the checksum check comes before the
            // device check.
            string[][] cases =
            {
                new string[] { strNoZlib, "The file cannot be opened (no valid archive)" },
                new string[] { strDamaged, "The file is damaged (checksum error)" },
                new string[] { SaveFile(w.Manager, 3, 3, null, new Fragment("<Variable")), "The file is no valid device data file (XML error)" },
                new string[] { strOtherDevice, "The file belongs to another device or to an incompatible device revision" },
            };
            w.Restore(false);
            foreach (string[] c in cases)
            {
                // Loads a valid file first and confirms Next is enabled, so the later disabling
                // and the cleared LoadFileName come from the bad file itself.
                w.Load(SaveFile(w.Manager, 3, 3, null));
                Assert.True(w.Button("btNext").Enabled);
                w.Load(c[0]);
                Assert.StartsWith(c[1], w.Hint);
                Assert.True(w.Step<Label>("ctrlDisplayWizardStep2Restore", "lblHint").Visible);
                Assert.False(w.Step<Label>("ctrlDisplayWizardStep2Restore", "lblPath").Visible);
                Assert.False(w.Button("btNext").Enabled);
                // A rejected file clears LoadFileName to "".
                Assert.Equal("", w.Dataset.LoadFileName);
            }
            w.Form.Close();
        }

        [Fact]
        public void TheFileMustNotBeOlderThanTheDevicesCompatibleRevisionNorNeedANewerDevice()
        {
            // a device of revision 4 that reads files down to revision 2
            Wizard w = new Wizard(new SDKManager(null), false);
            // The device revision and compatible revision are set in the offline set; the wizard's
            // dataset takes them up asynchronously, hence the wait below.
            w.Manager.SetValue(enumSDKAccessType.SA_WRITE, "PaPbBlockObjectDevRev", 4);
            w.Manager.SetValue(enumSDKAccessType.SA_WRITE, "PaPbBlockObjectDevRevComp", 2);
            Assert.True(Support.Until(() => w.Dataset.DeviceRevision == 4 && w.Dataset.DeviceRevisionCompatible == 2));
            w.Restore(false);
            // file revision, its compatible revision, valid
            foreach (int[] c in new int[][] { new int[] { 2, 1, 1 }, new int[] { 5, 4, 1 }, new int[] { 1, 1, 0 }, new int[] { 5, 5, 0 } })
            {
                // With device 4/2: file 2/1 passes (2 ≥ 2 and 1 ≤ 4) and 5/4 passes (4 ≤ 4), while
                // 1/1 fails (1 < 2) and 5/5 fails (5 > 4).
                w.Load(SaveFile(w.Manager, c[0], c[1], null));
                Assert.Equal(c[2] == 1 ? enumLoadFileValidationState.ValidFile : enumLoadFileValidationState.InvalidFileIncompatible, w.Dataset.LoadFileValidationState);
                Assert.Equal(c[2] == 1, w.Button("btNext").Enabled);
            }
            w.Form.Close();
        }

        [Fact]
        public void ConfirmIsOfferedOnStep4ForAWarningInSmoothModeOnly()
        {
            Wizard w = new Wizard(new SDKManager(null), true);
            w.ToStep4(SaveFile(w.Manager, 3, 3, null), true);
            Button confirm = w.Button("btConfirm");
            w.Manager.SetValue(enumSDKAccessType.SA_WRITE, "DownloadMode", 1);  // strict, as its radio button writes it
            w.Manager.SetValue(enumSDKAccessType.SA_READ, "LAST_UDL_STATUS", 5);
            w.Manager.WaitIdle();
            Support.Pump(100);
            Assert.False(confirm.Visible);

            w.Manager.SetValue(enumSDKAccessType.SA_WRITE, "DownloadMode", 0);
            // The status goes 5→2→5 while DownloadMode is smooth, so the value changes again after
            // the mode switch.
            w.Manager.SetValue(enumSDKAccessType.SA_READ, "LAST_UDL_STATUS", 2);
            w.Manager.SetValue(enumSDKAccessType.SA_READ, "LAST_UDL_STATUS", 5);
            Assert.True(Support.Until(() => confirm.Visible));
            // Leaving step 4 with Back hides Confirm.
            w.Button("btBack").PerformClick();
            Assert.False(confirm.Visible);
            w.Form.Close();
        }

        /// <summary>
        /// Values as the save writes them: text above code point 255 (in the checksum too), an
        /// unsigned 32-bit value above Int32.MaxValue, and a byte array, whose text is kept.
        /// </summary>
        [Theory]
        [InlineData("DisplayText", "val_StringValue", "Бак 1", "Бак 1")]
        [InlineData("OutputDamping", "val_U32Value", "3000000000", 3000000000u)]
        [InlineData("DisplayText", "val_ByteArrayValue", "0A1B", "0A1B")]
        public void TheFilesValuesAreRestored(string strVariable, string strElement, string strText, object expected)
        {
            // OutputDamping is retyped as uint in the model, so a U32 value above Int32.MaxValue
            // can be stored.
            Wizard w = new Wizard(Model("<variable name=\"OutputDamping\" type=\"int\"", "<variable name=\"OutputDamping\" type=\"uint\""), false);
            // The empty variable list makes the fragment the file's only variable.
            w.ToStep4(SaveFile(w.Manager, 3, 3, new string[0], new Fragment("<Variable Identifier=\"" + strVariable + "\" Validity=\"True\"><" +
                strElement + ">" + strText + "</" + strElement + "></Variable>")), false);
            w.Start(enumSaveRestoreStatus.ImportFinshedSuccessful);
            // Equal compares boxed values, so the restored value must also have the expected type
            // (uint for the U32 row).
            Assert.Equal(expected, w.Offline(strVariable));
            w.Form.Close();
        }

        [Fact]
        public void ImportSkipsWhatTheFileLacksAndWritesOnlyTheDownloadMenu()
        {
            Wizard w = new Wizard(new SDKManager(null), false);
            // The file holds EmptyCalibration, MeasuredLevel and SimulationActive with their saved
            // values, plus OutputDamping 4 from the fragment.
            string strFile = SaveFile(w.Manager, 3, 3, new string[] { "EmptyCalibration", "MeasuredLevel", "SimulationActive" },
                new Fragment("<Variable Identifier=\"OutputDamping\" Validity=\"True\"><val_I32Value>4</val_I32Value></Variable>"));
            w.Manager.SetValue(enumSDKAccessType.SA_WRITE, "EmptyCalibration", 7.5f);
            w.Manager.SetValue(enumSDKAccessType.SA_WRITE, "MeasuredLevel", 3f);
            w.Manager.SetValue(enumSDKAccessType.SA_WRITE, "DisplayText", "kept");
            w.ToStep4(strFile, false);
            w.Start(enumSaveRestoreStatus.ImportFinshedSuccessful);
            // EmptyCalibration 7.5→5 and OutputDamping →4 come from the file; DisplayText keeps
            // "kept" because the file lacks it, and MeasuredLevel keeps 3 because the download
            // menu lacks it.
            Assert.Equal(new object[] { 5f, 4, "kept", 3f }, Array.ConvertAll(new string[] { "EmptyCalibration", "OutputDamping", "DisplayText", "MeasuredLevel" }, w.Offline));
            w.Form.Close();

            // an empty download menu: nothing to restore
            w = new Wizard(Model("<menu name=\"download_to_device_root_menu\">", "<menu name=\"download_to_device_root_menu\"/><menu name=\"unused\">"), false);
            w.ToStep4(SaveFile(w.Manager, 3, 3, null), false);
            // Ends with ImportFinshed, not ImportFinshedSuccessful, when there is nothing to
            // write.
            w.Start(enumSaveRestoreStatus.ImportFinshed);
            Assert.True(Support.Until(() => w.Action.StartsWith("Restore finished: there were no parameters")));
            w.Form.Close();
        }

        [Fact]
        public void ImportFailsOnARejectedWriteAndOnADownloadWhileNotOnlineAndCleansUp()
        {
            Wizard w = new Wizard(new SDKManager(null), false);
            w.Manager.SetValue(enumSDKAccessType.SA_WRITE, "DisplayText", "kept");
            // The fragments add FailsafeMode 7 and a second DisplayText entry after the header.
            string strFile = SaveFile(w.Manager, 3, 3, null,
                new Fragment("<Variable Identifier=\"FailsafeMode\" Validity=\"True\"><val_U16Value>7</val_U16Value></Variable>"),
                new Fragment("<Variable Identifier=\"DisplayText\" Validity=\"True\"><val_StringValue>from file</val_StringValue></Variable>"));
            // Changed after saving, so a written OutputDamping shows as 2.
            w.Manager.SetValue(enumSDKAccessType.SA_WRITE, "OutputDamping", 9);
            w.ToStep4(strFile, false);
            w.Start(enumSaveRestoreStatus.ImportFailed);
            // written up to the rejected value (no item 7), nothing after it
            Assert.Equal(new object[] { 2, 1, "kept" }, Array.ConvertAll(new string[] { "OutputDamping", "FailsafeMode", "DisplayText" }, w.Offline));
            Assert.True(Support.Until(() => w.Action == "Restoring the data failed."));
            // The restore and both activation variables are reset to 0 after the failure.
            Assert.Equal(new object[] { 0, 0, 0 }, Array.ConvertAll(new string[] { "RestoringActive", "UpDownloadActivate", "DownloadActivate" }, w.Offline));
            // Restore is enabled again, so the user can retry.
            Assert.True(w.Button("btRestore").Enabled);
            w.Form.Close();

            // the connection is lost before the download starts
            w = new Wizard(new SDKManager(null), true);
            w.ToStep4(SaveFile(w.Manager, 3, 3, null), true);
            Assert.True(Support.Until(() => w.Button("btRestore").Enabled));
            w.Button("btRestore").PerformClick();
            // Goes offline right after the click, before the download begins; the import fails
            // without a download message.
            w.Manager.ConnectionState = enumSDKConnectionState.OFFLINE;
            Assert.True(Support.Until(() => w.Dataset.SaveRestoreStatus == enumSaveRestoreStatus.ImportFailed && w.Dataset.Progress == 100));
            Assert.False(w.Dataset.UpdownloadActive);
            Assert.DoesNotContain(DownloadFinished, w.Manager.Messages);
            w.Form.Close();
        }
        #endregion
    }
}
