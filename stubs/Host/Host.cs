// Stand-in for the frame application (not rebuilt here): one short host program that creates the
// named plug-in control in a window, hands it the device stand-in through ISDKModule.Initialize
// (through CSDKModuleWrapper) and offers the frame's own actions: connection state, language,
// user level and the disconnect query.
// Command line: Host <compare|saverestore|header|display|paramselect> [model file] [--online]
using System;
using System.Collections;
using System.Windows.Forms;
using SDKTYPELIBLib;
using VelmeVel.Wrappers;

namespace DeviceStandIn
{
    public class Host
    {
        private static readonly Hashtable s_Controls = new Hashtable();

        [STAThread]
        public static int Main(string[] args)
        {
            s_Controls["compare"] = typeof(ZenbeFen.SDKModule.CompareManager.Ui.Container.ctrlCompareManager);
            s_Controls["saverestore"] = typeof(ZenbeFen.SDKModule.SaveRestoreManager.Ui.Container.ctrlSaveRestoreManagerWizard);
            s_Controls["header"] = typeof(DiagControlsEHPB0.CHeaderMain);
            s_Controls["display"] = typeof(DiagControlsEHPB0.CDisplayMain);
            s_Controls["paramselect"] = typeof(EHXParameterSelect.UserControl);

            if (args.Length < 1 || !s_Controls.Contains(args[0]))
            {
                Console.Error.WriteLine("usage: Host <compare|saverestore|header|display|paramselect> [model file] [--online]");
                return 2;
            }
            string strModel = null;
            bool bOnline = false;
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--online")
                    bOnline = true;
                else
                    strModel = args[i];
            }

            Application.EnableVisualStyles();
            SDKManager manager = new SDKManager(strModel);
            // An installation gives the Save/Restore wizard its export folder in the registry value
            // its clsDataset reads first; its fallback, Windows' shared documents, is not here. The
            // DTM's data path stands in, unless a save has already chosen a folder.
            if (args[0] == "saverestore")
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Landezo+Dradalio\SDKModule\CWSaveRestoreManager"))
                {
                    if ((string)key.GetValue("DefaultPath", "") == "")
                        key.SetValue("DefaultPath", manager.DataPath.TrimEnd('/', '\\'));
                }
            Form form = CreateWindow(args[0], (Type)s_Controls[args[0]], manager, bOnline);
            Application.Run(form);
            return 0;
        }

        /// <summary>
        /// The frame's window: the control, and a menu with the frame's actions.
        /// </summary>
        public static Form CreateWindow(string strName, Type controlType, SDKManager manager, bool bOnline)
        {
            Form form = new Form();
            manager.FrameThread = form;
            form.Text = "Host - " + strName;
            form.Width = 760;
            form.Height = 600;

            Control control = (Control)Activator.CreateInstance(controlType);
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);

            ISDKModule module = null;
            if (control is ISDKModule)
                module = new CSDKModuleWrapper(control, (ISDKModule)control);

            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem connection = new ToolStripMenuItem("&Connection");
            foreach (enumSDKConnectionState state in new enumSDKConnectionState[] { enumSDKConnectionState.ONLINE, enumSDKConnectionState.OFFLINE, enumSDKConnectionState.DISCONNECTED })
            {
                enumSDKConnectionState newState = state;
                connection.DropDownItems.Add(state.ToString(), null, delegate { SetConnection(manager, module, newState); });
            }
            connection.DropDownItems.Add("&Query disconnect", null, delegate
            {
                if (module != null)
                    Console.WriteLine("QueryDisconnect: " + module.QueryDisconnect());
            });
            ToolStripMenuItem language = new ToolStripMenuItem("&Language");
            foreach (string strLanguage in new string[] { "en", "de" })
            {
                string strNewLanguage = strLanguage;
                language.DropDownItems.Add(strLanguage, null, delegate
                {
                    manager.Language = strNewLanguage;
                    if (module != null)
                        module.OnLanguageIDChange(strNewLanguage);
                });
            }
            ToolStripMenuItem userLevel = new ToolStripMenuItem("&User level");
            foreach (VelmeVel.CWBaseSDKControl.enUserLevel level in Enum.GetValues(typeof(VelmeVel.CWBaseSDKControl.enUserLevel)))
            {
                int iLevel = (int)level;
                userLevel.DropDownItems.Add(level.ToString(), null, delegate { manager.SetValue(enumSDKAccessType.SA_WRITE, "__DDC__FDTUserLevel", iLevel); });
            }
            menu.Items.AddRange(new ToolStripItem[] { connection, language, userLevel });
            form.Controls.Add(menu);
            form.MainMenuStrip = menu;

            form.Load += delegate
            {
                if (module == null)
                    return;
                module.Initialize(strName, 0, string.Empty, manager);
                module.OnLanguageIDChange(manager.Language);
                SetConnection(manager, module, bOnline ? enumSDKConnectionState.ONLINE : enumSDKConnectionState.OFFLINE);
            };
            form.FormClosing += delegate(object sender, FormClosingEventArgs e)
            {
                if (module != null && module.QueryDisconnect() != enumSDKQueryDisconnectResult.sdkQueryDisconnectAllow)
                {
                    Console.WriteLine("QueryDisconnect: forbidden, the window stays open");
                    e.Cancel = true;
                }
                else if (module != null)
                    module.Disconnect();
            };
            return form;
        }

        private static void SetConnection(SDKManager manager, ISDKModule module, enumSDKConnectionState state)
        {
            manager.ConnectionState = state;
            if (module != null)
                module.OnConnectionStatusChange(string.Empty, state);
        }
    }
}
