using System;
using System.Collections;
using System.Windows.Forms;
using SDKTYPELIBLib;
using VelmeVel;

namespace CWGuiControls.GenericControl
{
    /// <summary>
    /// A page of a BaseContainerControl, named by its display variable, which the container's
    /// ShowDisplay shows. The container hands it its component manager, which it passes on to
    /// the Base* controls inside it, and tells it of the initialization and of every connection
    /// state.
    /// </summary>
    public class BaseDisplayControl : UserControl
    {
        private string m_strDisplayVariable = string.Empty;
        private IXPComponentManager m_ComponentManager = null;

        /// <summary>
        /// Every display passes false for bFlag, and nothing tells what true would mean, so it is
        /// not used.
        /// </summary>
        protected BaseDisplayControl(string strDisplayVariable, bool bFlag)
        {
            m_strDisplayVariable = strDisplayVariable;
        }

        /// <summary>
        /// The container's component manager; null until the container is initialized.
        /// </summary>
        protected IXPComponentManager ComponentManager
        {
            get { return m_ComponentManager; }
        }

        internal string DisplayVariable
        {
            get { return m_strDisplayVariable; }
        }

        internal void Attach(BaseContainerControl container, IXPComponentManager componentManager)
        {
            m_ComponentManager = componentManager;

            ArrayList controls = new ArrayList();
            GenericControlLink.Collect(this, controls, null);
            GenericControlLink.AttachAll(controls, container, componentManager);
        }

        internal void Initialised()
        {
            OnInitialised();
        }

        internal void ConnectionStatusChange(enumSDKConnectionState enState)
        {
            OnConnectionStatusChange(enState);
        }

        #region overridables
        /// <summary>
        /// The container has been initialized by the host: ComponentManager can be used.
        /// </summary>
        protected virtual void OnInitialised()
        {
        }

        protected virtual void OnConnectionStatusChange(enumSDKConnectionState enState)
        {
        }
        #endregion
    }
}
