using System;
using SDKTYPELIBLib;
using VelmeVel;

namespace CWGuiControls.Classes
{
    public delegate void OnObserverUpdateDelegate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue);

    public delegate void OnLabelObserverUpdateDelegate(int iVariable, enumLabelModuleObserverType enObserver, object newValue);

    /// <summary>
    /// An observer callback that passes the updates on to delegates, so a class can receive
    /// them without implementing the callback interfaces. Once disposed it passes nothing on,
    /// so updates that arrive after the owner is gone are dropped.
    /// </summary>
    public class ObserverCallbackHelper : IXPObserverCallback, IXPLabelModuleObserverCallback, IDisposable
    {
        private OnObserverUpdateDelegate m_OnObserverUpdate = null;
        private OnLabelObserverUpdateDelegate m_OnLabelObserverUpdate = null;
        private bool m_bDisposed = false;

        public ObserverCallbackHelper(OnObserverUpdateDelegate onObserverUpdate)
            : this(onObserverUpdate, null)
        {
        }

        /// <summary>
        /// Either delegate may be null; its updates are then dropped.
        /// </summary>
        public ObserverCallbackHelper(OnObserverUpdateDelegate onObserverUpdate, OnLabelObserverUpdateDelegate onLabelObserverUpdate)
        {
            m_OnObserverUpdate = onObserverUpdate;
            m_OnLabelObserverUpdate = onLabelObserverUpdate;
        }

        public void Dispose()
        {
            m_bDisposed = true;
            m_OnObserverUpdate = null;
            m_OnLabelObserverUpdate = null;
        }

        void IXPObserverCallback.OnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
        {
            OnObserverUpdateDelegate onUpdate = m_OnObserverUpdate;
            if (!m_bDisposed && onUpdate != null)
                onUpdate(iVariable, enObserver, newValue);
        }

        void IXPLabelModuleObserverCallback.OnUpdate(int iVariable, enumLabelModuleObserverType enObserver, object newValue)
        {
            OnLabelObserverUpdateDelegate onUpdate = m_OnLabelObserverUpdate;
            if (!m_bDisposed && onUpdate != null)
                onUpdate(iVariable, enObserver, newValue);
        }
    }
}
