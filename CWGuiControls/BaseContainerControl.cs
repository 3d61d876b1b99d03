using System;
using System.Collections;
using SDKTYPELIBLib;
using VelmeVel;

namespace CWGuiControls.GenericControl
{
    /// <summary>
    /// Base of the plug-in controls made of Base* controls and displays. Once the host has
    /// initialized it, every Base* control and display inside it gets its component manager and
    /// observes its texts and values; the displays then are told with OnInitialised, and later of
    /// every connection state. Values are written through the SDK's processing interface.
    /// </summary>
    public class BaseContainerControl : CWBaseSDKControl
    {
        private string m_strWriteMenu = string.Empty;

        /// <summary>
        /// Both controls built on this class pass false for bFlag, and nothing in them tells what
        /// true would mean, so it is not used.
        /// </summary>
        protected BaseContainerControl(bool bFlag)
        {
        }

        #region properties
        protected ISDKProcessing SDKProcessing
        {
            get { return SDKManager != null ? SDKManager.DDProcessing : null; }
        }

        protected ISDKDDInformation SDKDDInformation
        {
            get { return SDKManager != null ? SDKManager.DDInformation : null; }
        }
        #endregion

        /// <summary>
        /// The menu through which the Base* controls write the values the user chooses; "" means
        /// none.
        /// </summary>
        protected void SetWriteMenu(string strMenu)
        {
            m_strWriteMenu = strMenu;
        }

        /// <summary>
        /// Shows the display whose display variable is strDisplayName and hides the other
        /// displays; false, changing nothing, when there is no such display.
        /// </summary>
        protected bool ShowDisplay(string strDisplayName)
        {
            ArrayList displays = new ArrayList();
            GenericControlLink.Collect(this, new ArrayList(), displays);

            BaseDisplayControl shown = null;
            foreach (BaseDisplayControl display in displays)
                if (display.DisplayVariable == strDisplayName)
                    shown = display;
            if (shown == null)
                return false;

            foreach (BaseDisplayControl display in displays)
                if (display != shown)
                    display.Visible = false;
            shown.Visible = true;
            return true;
        }

        #region writing
        public bool WriteVariable(enumSDKAccessType enAccessType, string strMenu, string strVariable, object oValue)
        {
            return WriteVariable(enAccessType, strMenu, strVariable, oValue, null);
        }

        /// <summary>
        /// Writes the value to the variable: without a menu ("" or null) the variable is executed
        /// directly, otherwise within the menu. status receives the outcome. False when the
        /// variable or the menu is unknown or the SDK is not there.
        /// </summary>
        public bool WriteVariable(enumSDKAccessType enAccessType, string strMenu, string strVariable, object oValue, ISDKAsyncStatus status)
        {
            bool bResult = false;
            try
            {
                if (SDKManager != null && SDKProcessing != null)
                {
                    ISDKDDObjectID objVariable = SDKManager.GetObjectID(enAccessType, strVariable);
                    if (strMenu == null || strMenu.Length == 0)
                    {
                        if (objVariable != null)
                        {
                            SDKProcessing.ExecuteMenuObject(null, objVariable, oValue, status);
                            bResult = true;
                        }
                    }
                    else
                    {
                        ISDKDDObjectID objMenu = SDKManager.GetObjectID(enAccessType, strMenu);
                        if (objMenu != null && objVariable != null)
                        {
                            SDKProcessing.StartMenu(objMenu, null);
                            SDKProcessing.EnterMenuObject(objMenu, objVariable, null);
                            SDKProcessing.ExecuteMenuObject(objMenu, objVariable, oValue, status);
                            SDKProcessing.ExitMenuObject(objMenu, objVariable, null);
                            SDKProcessing.ExitMenu(objMenu, null);
                            bResult = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CWLog.Log(string.Format("exception: {0}", ex.ToString()));
            }
            return bResult;
        }

        /// <summary>
        /// The same as WriteVariable.
        /// </summary>
        public bool WriteValue(enumSDKAccessType enAccessType, string strMenu, string strVariable, object oValue, ISDKAsyncStatus status)
        {
            return WriteVariable(enAccessType, strMenu, strVariable, oValue, status);
        }

        /// <summary>
        /// A value the user chose in a Base* control, written through the write menu.
        /// </summary>
        internal bool WriteControlValue(enumSDKAccessType enAccessType, string strVariable, object oValue)
        {
            return WriteVariable(enAccessType, m_strWriteMenu, strVariable, oValue);
        }
        #endregion

        #region overridables
        /// <summary>
        /// Derived controls call this after their own setup, so the variables of the Base*
        /// controls are set when they start to observe.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();

            ArrayList controls = new ArrayList();
            ArrayList displays = new ArrayList();
            GenericControlLink.Collect(this, controls, displays);

            foreach (BaseDisplayControl display in displays)
                display.Attach(this, ComponentManager);
            GenericControlLink.AttachAll(controls, this, ComponentManager);

            foreach (BaseDisplayControl display in displays)
                display.Initialised();
        }

        protected override void OnConnectionStateChange(enumSDKConnectionState enState)
        {
            base.OnConnectionStateChange(enState);

            ArrayList displays = new ArrayList();
            GenericControlLink.Collect(this, new ArrayList(), displays);
            foreach (BaseDisplayControl display in displays)
                display.ConnectionStatusChange(enState);
        }
        #endregion
    }
}
