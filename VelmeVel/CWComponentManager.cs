using System;
using System.Collections;
using System.Windows.Forms;
using SDKTYPELIBLib;

namespace VelmeVel
{
    /// <summary>
    /// Holds the components of one control by name. A component is initialized with the SDK
    /// objects and the language when it is added (or, when added before, when the manager is
    /// initialized), released when it is removed and told of every language change.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CWComponentManager : IXPComponentManager
    {
        private Hashtable m_Components = new Hashtable();
        private ISDKManager m_SDKManager = null;
        private ISDKLabelModule m_LabelModule = null;
        private string m_strLanguageID = string.Empty;
        private bool m_bInitialized = false;
        private Control m_Owner = null;

        /// <summary>
        /// owner is the control on whose thread the components' SDK callbacks are run.
        /// </summary>
        public CWComponentManager(Control owner)
        {
            m_Owner = owner;
        }

        internal Control Owner
        {
            get { return m_Owner; }
        }

        public bool Initialize(ISDKManager pManager, ISDKLabelModule pLabelModule, string strLanguageID)
        {
            m_SDKManager = pManager;
            m_LabelModule = pLabelModule;
            m_strLanguageID = strLanguageID;
            m_bInitialized = true;

            bool bResult = true;
            foreach (IXPComponent component in new ArrayList(m_Components.Values))
                if (!component.Initialize(this, m_SDKManager, m_LabelModule, m_strLanguageID))
                    bResult = false;
            return bResult;
        }

        public void Release()
        {
            foreach (IXPComponent component in new ArrayList(m_Components.Values))
                component.Release();
            m_Components.Clear();
            m_bInitialized = false;
            m_SDKManager = null;
            m_LabelModule = null;
        }

        public void OnLanguageIDChange(string strLanguageID)
        {
            m_strLanguageID = strLanguageID;
            foreach (IXPComponent component in new ArrayList(m_Components.Values))
                component.OnLanguageIDChange(strLanguageID);
        }

        /// <summary>
        /// A name that is already in use is refused. A component that fails to initialize is not
        /// kept.
        /// </summary>
        public bool AddComponent(string strComponentName, IXPComponent pNewObserver)
        {
            if (strComponentName == null || pNewObserver == null || m_Components.Contains(strComponentName))
                return false;

            m_Components.Add(strComponentName, pNewObserver);
            if (m_bInitialized && !pNewObserver.Initialize(this, m_SDKManager, m_LabelModule, m_strLanguageID))
            {
                m_Components.Remove(strComponentName);
                return false;
            }
            return true;
        }

        public bool RemoveComponent(string strComponentName)
        {
            if (strComponentName == null || !m_Components.Contains(strComponentName))
                return false;

            IXPComponent component = (IXPComponent)m_Components[strComponentName];
            m_Components.Remove(strComponentName);
            component.Release();
            return true;
        }

        public IXPComponent GetComponent(string strComponentName)
        {
            if (strComponentName == null)
                return null;
            return m_Components[strComponentName] as IXPComponent;
        }
    }
}
