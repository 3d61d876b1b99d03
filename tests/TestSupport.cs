using System;
using System.Threading;
using System.Windows.Forms;
using DeviceStandIn;
using SDKTYPELIBLib;
using VelmeVel;
using VelmeVel.Wrappers;

// Mono's Windows Forms hangs now and then when test classes open windows on several threads at once.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A control of the base library, joined to the device stand-in as the host joins it.
    /// </summary>
    public class TestControl : CWBaseSDKControl
    {
        public enUserLevel LastUserLevel = (enUserLevel)(-1);
        public string LanguageThread;

        protected override void OnUserLevel(enUserLevel enLevel)
        {
            LastUserLevel = enLevel;
        }

        protected override void OnLangIDChange(string strLanguageID)
        {
            LanguageThread = Thread.CurrentThread.Name;
        }

        public int LockState
        {
            get { return DataSetLock; }
        }
    }

    public static class Support
    {
        /// <summary>
        /// Pumps the calling thread's messages until the condition holds (or 10 s pass).
        /// </summary>
        public static bool Until(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition())
            {
                if (DateTime.Now > end)
                    return false;
                Application.DoEvents();
                Thread.Sleep(5);
            }
            return true;
        }

        /// <summary>
        /// Pumps the calling thread's messages for a while.
        /// </summary>
        public static void Pump(int iMilliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(iMilliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Creates the control's window on this thread and initializes it through its ISDKModule
        /// wrapper.
        /// </summary>
        public static T Open<T>(T control, SDKManager manager, string strInit) where T : Control, ISDKModule
        {
            if (Thread.CurrentThread.Name == null)
                Thread.CurrentThread.Name = "ui" + Thread.CurrentThread.ManagedThreadId;
            Form form = new Form();
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Show();
            ((ISDKModule)new CSDKModuleWrapper(control, control)).Initialize("test", 0, strInit, manager);
            return control;
        }
    }
}
