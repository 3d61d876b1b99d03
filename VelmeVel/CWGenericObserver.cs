using System;
using System.Windows.Forms;
using SDKTYPELIBLib;
using ZenbeFen.JobManager;

namespace VelmeVel
{
    /// <summary>
    /// Base of the observers: a component that receives the SDK's attribute updates and label
    /// module texts. The SDK's callbacks are passed on to Update on the thread of the component
    /// manager's control, or, when a job manager is given, on the job manager's thread.
    /// </summary>
    public abstract class CWGenericObserver : IXPComponent, ISDKObserverCallback, ISDKLabelModuleCB
    {
        private object m_Callback = null;
        private clsJobManager m_JobManager = null;
        private IXPComponentManager m_ComponentManager = null;
        private ISDKManager m_SDKManager = null;
        private ISDKLabelModule m_SDKLabelModule = null;
        private int m_iLabelModuleHandle = 0;
        private string m_strCurrentLanguage = string.Empty;
        private CSDKObserverCallbackWrapper m_ObserverCallback = null;
        private CSDKLabelModuleCBWrapper m_LabelModuleCB = null;

        protected CWGenericObserver(object pCallback)
            : this(pCallback, null)
        {
        }

        protected CWGenericObserver(object pCallback, clsJobManager JobManager)
        {
            m_Callback = pCallback;
            m_JobManager = JobManager;
        }

        protected object Callback
        {
            get { return m_Callback; }
        }

        protected ISDKManager SDKManager
        {
            get { return m_SDKManager; }
        }

        protected ISDKLabelModule SDKLabelModule
        {
            get { return m_SDKLabelModule; }
        }

        protected int LabelModuleHandle
        {
            get { return m_iLabelModuleHandle; }
        }

        protected string CurrentLanguage
        {
            get { return m_strCurrentLanguage; }
        }

        /// <summary>
        /// The callback to hand to the SDK for attribute observations.
        /// </summary>
        protected ISDKObserverCallback ObserverCallback
        {
            get { return m_ObserverCallback; }
        }

        /// <summary>
        /// Fails when neither an SDK manager nor a label module is given.
        /// </summary>
        public virtual bool Initialize(IXPComponentManager pComponentManager, ISDKManager pManager, ISDKLabelModule pLabelModule, string strCurrentLanguage)
        {
            if (pManager == null && pLabelModule == null)
                return false;

            m_ComponentManager = pComponentManager;
            m_SDKManager = pManager;
            m_strCurrentLanguage = strCurrentLanguage;

            Control owner = null;
            if (pComponentManager is CWComponentManager)
                owner = ((CWComponentManager)pComponentManager).Owner;

            m_ObserverCallback = new CSDKObserverCallbackWrapper(owner, this);
            m_LabelModuleCB = new CSDKLabelModuleCBWrapper(owner, this);
            if (m_JobManager != null)
            {
                m_ObserverCallback.JobManager = m_JobManager;
                m_LabelModuleCB.JobManager = m_JobManager;
            }

            m_SDKLabelModule = pLabelModule;
            if (m_SDKLabelModule != null)
                m_iLabelModuleHandle = m_SDKLabelModule.Attach(m_LabelModuleCB, GetType().Name);

            return true;
        }

        public virtual void Release()
        {
            if (m_SDKLabelModule != null)
            {
                m_SDKLabelModule.Detach(m_iLabelModuleHandle);
                m_SDKLabelModule = null;
                m_iLabelModuleHandle = 0;
            }
            if (m_ObserverCallback != null)
            {
                m_ObserverCallback.Dispose();
                m_ObserverCallback = null;
            }
            if (m_LabelModuleCB != null)
            {
                m_LabelModuleCB.Dispose();
                m_LabelModuleCB = null;
            }
            m_SDKManager = null;
            m_ComponentManager = null;
        }

        public virtual void OnLanguageIDChange(string strLangID)
        {
            m_strCurrentLanguage = strLangID;
        }

        /// <summary>
        /// An attribute's new value; hObserver is the cookie the observation was started with.
        /// </summary>
        public abstract void Update(int hObserver, object varNewValue);

        /// <summary>
        /// A new text: a label attribute or a label module text.
        /// </summary>
        public abstract void Update(int hObserver, string bstrCurrentLabel);

        void ISDKObserverCallback.Update(int hObserver, object varNewValue)
        {
            if (hObserver == (int)enumSDKStdAttributeObserver.enLabel && varNewValue is string)
                Update(hObserver, (string)varNewValue);
            else
                Update(hObserver, varNewValue);
        }

        void ISDKLabelModuleCB.Update(int hHandle, string strCurrentLabel)
        {
            Update(hHandle, strCurrentLabel);
        }

        void ISDKLabelModuleCB.ReleaseLabelModule()
        {
            m_SDKLabelModule = null;
            m_iLabelModuleHandle = 0;
        }
    }
}
