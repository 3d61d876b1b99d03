/*
 * Tests for the base library's components running against an SDKManager. Most tests open a
 * TestControl with Support.Open, which shows it in a form and initializes it. They then add
 * observers or a link label to its ComponentManager and pump messages with Support.Until until the
 * expected text, state or thread name appears. Values normally reach callbacks on the UI thread
 * named by Support.Open; a label observer given a clsJobManager reports on that manager's thread
 * instead. Each test makes its own manager and control, and the assembly turns off parallel runs,
 * so tests share no windows.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DeviceStandIn;
using SDKTYPELIBLib;
using VelmeVel;
using VelmeVel.Wrappers;
using Xunit;
using ZenbeFen.JobManager;

namespace Tests
{
    /// <summary>
    /// The base library (VelmeVel): observers, link label, wrappers and the base control, joined to the
    /// device stand-in through a control initialized via ISDKModule.
    /// </summary>
    public class VelmeVelTests
    {
        /// <summary>
        /// Records the last value for each observer type and the name of the thread that delivered
        /// it. The hashtable is synchronized because the job manager's thread may write entries
        /// while the test thread reads the count.
        /// </summary>
        class LabelCallback : IXPLabelModuleObserverCallback
        {
            public Hashtable Texts = Hashtable.Synchronized(new Hashtable());
            /// <summary>
            /// Written on the delivering thread and read by the test only after Until has seen
            /// every expected entry.
            /// </summary>
            public string Thread;

            public void OnUpdate(int iVariable, enumLabelModuleObserverType enObserver, object newValue)
            {
                Thread = System.Threading.Thread.CurrentThread.Name;
                Texts[enObserver] = newValue;
            }
        }

        /// <summary>
        /// Implements both callback interfaces so that one type can report, by thread name, where
        /// each wrapper delivered its call. ReleaseLabelModule is left empty because no test checks
        /// it.
        /// </summary>
        class ThreadRecorder : ISDKObserverCallback, ISDKLabelModuleCB
        {
            public string Thread;
            public void Update(int hObserver, object varNewValue) { Thread = System.Threading.Thread.CurrentThread.Name; }
            public void Update(int hHandle, string strCurrentLabel) { Thread = System.Threading.Thread.CurrentThread.Name; }
            public void ReleaseLabelModule() { }
        }

        /// <summary>
        /// Exposes the protected OnLinkClicked so a test can click without a mouse. When the label
        /// has no links, a new Link is passed instead of Links[0].
        /// </summary>
        class ClickableLinkLabel : LinkLabel
        {
            public void ClickLink() { OnLinkClicked(new LinkLabelLinkClickedEventArgs(Links.Count > 0 ? Links[0] : new Link())); }
        }

        /// <summary>
        /// Three observers on one control: rw and ro each pass a label and a text box, while iv
        /// passes only a label. The expected texts and states come from the manager's data.
        /// MeasuredLevel ends up with both controls disabled and SimulationValue with its label
        /// hidden, while EmptyCalibration stays enabled and visible.
        /// </summary>
        [Fact]
        public void L1_ControlObserverShowsLabelValueHandlingAndValidity()
        {
            SDKManager manager = new SDKManager(null);
            TestControl ctl = Support.Open(new TestControl(), manager, "");
            Label label = new Label(), roLabel = new Label(), hiddenLabel = new Label();
            TextBox value = new TextBox(), roValue = new TextBox();
            ctl.Controls.AddRange(new Control[] { label, roLabel, hiddenLabel, value, roValue });

            ctl.ComponentManager.AddComponent("rw", new CWControlObserver(enumSDKAccessType.SA_WRITE, "EmptyCalibration", label, true, true, value, true, true));
            ctl.ComponentManager.AddComponent("ro", new CWControlObserver(enumSDKAccessType.SA_WRITE, "MeasuredLevel", roLabel, true, true, roValue, true, true));
            ctl.ComponentManager.AddComponent("iv", new CWControlObserver(enumSDKAccessType.SA_WRITE, "SimulationValue", hiddenLabel));

            Assert.True(Support.Until(() => label.Text == "Empty calibration" && value.Text == "5" && roValue.Text == "1.25"));
            Assert.True(Support.Until(() => !roValue.Enabled && !roLabel.Enabled && !hiddenLabel.Visible));
            Assert.True(value.Enabled && label.Enabled && label.Visible);

            // A write through the manager must reach the text box of a registered observer; 6.5f
            // is shown as "6.5".
            manager.SetValue(enumSDKAccessType.SA_WRITE, "EmptyCalibration", 6.5f);
            Assert.True(Support.Until(() => value.Text == "6.5"));

            // once removed, the observer no longer follows the device
            ctl.ComponentManager.RemoveComponent("rw");
            // WaitIdle plus a 300 ms pump gives any late update time to arrive. The unchanged
            // "6.5" therefore shows that the removed observer was not called at all, rather than
            // being called late.
            manager.SetValue(enumSDKAccessType.SA_WRITE, "EmptyCalibration", 7f);
            manager.WaitIdle();
            Support.Pump(300);
            Assert.Equal("6.5", value.Text);
        }

        /// <summary>
        /// The texts observer is given a clsJobManager and reports on that manager's thread. The
        /// items observer is given none and reports on the UI thread named by Support.Open.
        /// </summary>
        [Fact]
        public void L2_LabelModuleObserverDeliversTextsPerLanguageOnTheJobThread()
        {
            SDKManager manager = new SDKManager(null);
            TestControl ctl = Support.Open(new TestControl(), manager, "");
            LabelCallback texts = new LabelCallback(), items = new LabelCallback();
            clsJobManager jobs = new clsJobManager();

            ctl.ComponentManager.AddComponent("texts", new CWLabelModuleObserver(enumSDKAccessType.SA_WRITE, "GLOBAL", "EmptyCalibration", texts, 1, jobs,
                enumLabelModuleObserverType.Label, enumLabelModuleObserverType.Tooltip, enumLabelModuleObserverType.HelpFile, enumLabelModuleObserverType.HelpTopic));
            ctl.ComponentManager.AddComponent("items", new CWLabelModuleObserver(enumSDKAccessType.SA_WRITE, "GLOBAL", "FailsafeMode", items, 2,
                enumLabelModuleObserverType.EnumItemList));

            Assert.True(Support.Until(() => texts.Texts.Count == 4 && items.Texts.Count == 1));
            Assert.Equal("Empty calibration", texts.Texts[enumLabelModuleObserverType.Label]);
            Assert.Equal("Distance from the flange to the empty level", texts.Texts[enumLabelModuleObserverType.Tooltip]);
            Assert.Equal("LevelmeterHelp_en.htm", texts.Texts[enumLabelModuleObserverType.HelpFile]);
            Assert.Equal("Empty_calibration", texts.Texts[enumLabelModuleObserverType.HelpTopic]);
            Assert.Equal("0=Minimum|1=Maximum|2=Hold last value", items.Texts[enumLabelModuleObserverType.EnumItemList]);
            Assert.Equal("clsJobManager", texts.Thread);
            Assert.Equal(Thread.CurrentThread.Name, items.Thread);

            ((ISDKModule)ctl).OnLanguageIDChange("de");
            Assert.True(Support.Until(() => "Leerabgleich".Equals(texts.Texts[enumLabelModuleObserverType.Label])
                && "LevelmeterHelp_de.htm".Equals(texts.Texts[enumLabelModuleObserverType.HelpFile])
                && "0=Minimum|1=Maximum|2=Letzten Wert halten".Equals(items.Texts[enumLabelModuleObserverType.EnumItemList])));
        }

        /// <summary>
        /// The init string makes the help launcher run /bin/sh, whose printf writes the substituted
        /// "[HELPFILEPATHNAME]#[HELPTOPIC]" into args.txt. The directory name holds a new Guid, so
        /// a file left by an earlier run cannot satisfy the check.
        /// </summary>
        [Fact]
        public void L3_LinkLabelShowsCaptionStartsHelpAndReportsFailures()
        {
            string dir = Path.Combine(Path.GetTempPath(), "l3_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string output = Path.Combine(dir, "args.txt");
            SDKManager manager = new SDKManager(null);
            manager.DataPath = dir;
            TestControl ctl = Support.Open(new TestControl(), manager,
                "HelpApplication=/bin/sh;HelpParameter=-c \"printf %s '[HELPFILEPATHNAME]#[HELPTOPIC]' > " + output + "\"");
            ClickableLinkLabel link = new ClickableLinkLabel();
            ctl.Controls.Add(link);
            CWBaseGUILinkLabel component = new CWBaseGUILinkLabel(ctl, link, "EmptyCalibration", null, null);

            Assert.True(ctl.ComponentManager.AddComponent("link", component));
            // Adding the link label also registers a component under the name CWBaseGUIToolTip,
            // and removing the link later takes that component away again.
            Assert.True(ctl.ComponentManager.GetComponent("CWBaseGUIToolTip") is CWBaseGUIToolTip);
            Assert.True(Support.Until(() => link.Text == "Empty calibration:"));
            // Waits for the manager to go idle and pumps messages so that pending updates finish
            // before the click.
            manager.WaitIdle();
            Support.Pump(300);

            link.ClickLink();
            Assert.True(Support.Until(() => File.Exists(output) && File.ReadAllText(output).Length > 0));
            // The expected text is DataPath, a backslash and the help file name, then "#" and the
            // topic; for example, dir + "\LevelmeterHelp_en.htm#Empty_calibration".
            Assert.Equal(dir + "\\LevelmeterHelp_en.htm#Empty_calibration", File.ReadAllText(output));
            Assert.True(link.LinkVisited);

            ctl.ComponentManager.RemoveComponent("link");
            Assert.Null(ctl.ComponentManager.GetComponent("CWBaseGUIToolTip"));

            // no HelpApplication: the default program cannot start here, which the frame is told
            TestControl other = Support.Open(new TestControl(), manager, "");
            ClickableLinkLabel otherLink = new ClickableLinkLabel();
            other.Controls.Add(otherLink);
            other.ComponentManager.AddComponent("link", new CWBaseGUILinkLabel(other, otherLink, "EmptyCalibration", null, null));
            Assert.True(Support.Until(() => otherLink.Text == "Empty calibration:"));
            otherLink.ClickLink();
            // With no HelpApplication, the failed start is reported to the manager as a message
            // beginning with "ErrorMessage".
            Assert.Contains(manager.Messages, m => m.StartsWith("ErrorMessage"));
        }

        /// <summary>
        /// Each wrapper is called from a thread named "worker", yet the recorders and
        /// OnLangIDChange must record the UI thread's name. The test therefore shows that each
        /// wrapper hands its call over to the control's thread.
        /// </summary>
        [Fact]
        public void L4_WrappersBringWorkerThreadCallsToTheControlThread()
        {
            SDKManager manager = new SDKManager(null);
            TestControl ctl = Support.Open(new TestControl(), manager, "");
            ThreadRecorder observer = new ThreadRecorder(), labels = new ThreadRecorder();
            ISDKObserverCallback observerWrapper = new CSDKObserverCallbackWrapper(ctl, observer);
            ISDKLabelModuleCB labelWrapper = new CSDKLabelModuleCBWrapper(ctl, labels);
            ISDKModule moduleWrapper = new CSDKModuleWrapper(ctl, ctl);

            Thread worker = new Thread(delegate ()
            {
                observerWrapper.Update(1, 5);
                labelWrapper.Update(1, "text");
                moduleWrapper.OnLanguageIDChange("de");
            });
            worker.Name = "worker";
            worker.Start();

            // Until pumps messages on this thread, which lets the calls handed over by the
            // wrappers run here.
            Assert.True(Support.Until(() => observer.Thread != null && labels.Thread != null && ctl.LanguageThread != null));
            Assert.Equal(Thread.CurrentThread.Name, observer.Thread);
            Assert.Equal(Thread.CurrentThread.Name, labels.Thread);
            Assert.Equal(Thread.CurrentThread.Name, ctl.LanguageThread);

            // a call before the control has its window: the handle is not made on the worker
            TestControl early = new TestControl();
            ISDKModule earlyWrapper = new CSDKModuleWrapper(early, early);
            // The early control has no window yet. After the call from another thread has
            // finished, the control must still have no handle, meaning the wrapper did not create
            // one on that thread.
            Thread caller = new Thread(delegate () { earlyWrapper.OnLanguageIDChange("de"); });
            caller.Start();
            caller.Join();
            Assert.False(early.IsHandleCreated);
        }

        /// <summary>
        /// The manager's starting user level must arrive as enSimpleUser. Writing 4 to
        /// __DDC__FDTUserLevel must then reach OnUserLevel as enAdministrator, and writing 1 to
        /// __DDC__DATASETLOCKSTATE must show up as DataSetLock 1.
        /// </summary>
        [Fact]
        public void L5_UserLevelAndDataSetLockReachTheControl()
        {
            SDKManager manager = new SDKManager(null);
            TestControl ctl = Support.Open(new TestControl(), manager, "");
            Assert.True(Support.Until(() => ctl.LastUserLevel == CWBaseSDKControl.enUserLevel.enSimpleUser));

            manager.SetValue(enumSDKAccessType.SA_WRITE, "__DDC__FDTUserLevel", 4);
            manager.SetValue(enumSDKAccessType.SA_WRITE, "__DDC__DATASETLOCKSTATE", 1);
            Assert.True(Support.Until(() => ctl.LastUserLevel == CWBaseSDKControl.enUserLevel.enAdministrator && ctl.LockState == 1));
        }

        /// <summary>
        /// Components can be added before the control is opened. A second add under the same key
        /// returns false, and the first observer fills its label once Open has run. An empty init
        /// string leaves HelpApplication null.
        /// </summary>
        [Fact]
        public void ComponentManagerRefusesDuplicatesAndInitializesEarlyComponents()
        {
            SDKManager manager = new SDKManager(null);
            TestControl ctl = new TestControl();
            Label early = new Label();
            ctl.Controls.Add(early);
            Assert.True(ctl.ComponentManager.AddComponent("early", new CWControlObserver(enumSDKAccessType.SA_WRITE, "EmptyCalibration", early)));
            Assert.False(ctl.ComponentManager.AddComponent("early", new CWControlObserver(enumSDKAccessType.SA_WRITE, "FullCalibration", early)));

            Support.Open(ctl, manager, "");
            Assert.True(Support.Until(() => early.Text == "Empty calibration"));
            Assert.Null(ctl.GetInitParameter("HelpApplication"));
        }

        /// <summary>
        /// Five jobs queued from the test thread must run in the order 0 to 4 on the job manager's
        /// thread, named clsJobManager. Each delegate records "handle@thread" and returns true.
        /// </summary>
        [Fact]
        public void JobManagerRunsJobsInQueueOrderOnItsThread()
        {
            clsJobManager jobs = new clsJobManager();
            ArrayList done = ArrayList.Synchronized(new ArrayList());
            for (int i = 0; i < 5; i++)
                jobs.QueueJob(new VelmeVel.Jobs.CJobUpdateSDK(i, null, delegate (clsAsyncJob job, bool bSynchronous)
                {
                    done.Add(((VelmeVel.Jobs.CJobUpdateSDK)job).hHandle + "@" + Thread.CurrentThread.Name);
                    return true;
                }));
            Assert.True(Support.Until(() => done.Count == 5));
            Assert.Equal(new object[] { "0@clsJobManager", "1@clsJobManager", "2@clsJobManager", "3@clsJobManager", "4@clsJobManager" }, done.ToArray());
        }
    }
}
