using ZenbeFen.JobManager;

namespace VelmeVel.Jobs
{
    /// <summary>
    /// An observer update of the SDK, queued to a job manager.
    /// </summary>
    public class CJobUpdateSDK : clsAsyncJob
    {
        private int m_hHandle;
        private object m_NewValue;

        public CJobUpdateSDK(int hObserver, object objNewValue, DelegateJobExecuter executer)
            : base(executer)
        {
            m_hHandle = hObserver;
            m_NewValue = objNewValue;
        }

        public int hHandle
        {
            get { return m_hHandle; }
        }

        public object NewValue
        {
            get { return m_NewValue; }
        }
    }

    /// <summary>
    /// A label module update of the SDK, queued to a job manager.
    /// </summary>
    public class CJobUpdateLabelModule : clsAsyncJob
    {
        private int m_hHandle;
        private string m_CurrentLabel;

        public CJobUpdateLabelModule(int hHandle, string strCurrentLabel, DelegateJobExecuter executer)
            : base(executer)
        {
            m_hHandle = hHandle;
            m_CurrentLabel = strCurrentLabel;
        }

        public int hHandle
        {
            get { return m_hHandle; }
        }

        public string CurrentLabel
        {
            get { return m_CurrentLabel; }
        }
    }
}
