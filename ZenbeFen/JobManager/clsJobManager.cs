using System;
using System.Collections;
using System.Threading;

namespace ZenbeFen.JobManager
{
    /// <summary>
    /// Runs a job; returns true when the job was executed.
    /// </summary>
    public delegate bool DelegateJobExecuter(clsAsyncJob job, bool bSynchronous);

    /// <summary>
    /// A unit of work that is queued to a clsJobManager and run through its executer delegate.
    /// </summary>
    public class clsAsyncJob
    {
        private DelegateJobExecuter m_Executer = null;

        public clsAsyncJob(DelegateJobExecuter executer)
        {
            m_Executer = executer;
        }

        /// <summary>
        /// Without an executer nothing is done and false is returned.
        /// </summary>
        public virtual bool Execute(bool bSynchronous)
        {
            if (m_Executer == null)
                return false;
            return m_Executer(this, bSynchronous);
        }
    }

    /// <summary>
    /// Executes queued jobs one after the other, in queue order, on its own worker thread.
    /// </summary>
    public class clsJobManager
    {
        private Queue m_Jobs = new Queue();
        private Thread m_Worker = null;

        public clsJobManager()
        {
            m_Worker = new Thread(new ThreadStart(Run));
            m_Worker.IsBackground = true;
            m_Worker.Name = "clsJobManager";
            m_Worker.Start();
        }

        public bool QueueJob(clsAsyncJob job)
        {
            if (job == null)
                return false;

            lock (m_Jobs)
            {
                m_Jobs.Enqueue(job);
                Monitor.Pulse(m_Jobs);
            }
            return true;
        }

        private void Run()
        {
            while (true)
            {
                clsAsyncJob job = null;
                lock (m_Jobs)
                {
                    while (m_Jobs.Count == 0)
                        Monitor.Wait(m_Jobs);
                    job = (clsAsyncJob)m_Jobs.Dequeue();
                }

                try
                {
                    job.Execute(false);
                }
                catch (Exception e)
                {
                    VelmeVel.CWLog.Log(string.Format("exception: {0}", e.ToString()));
                }
            }
        }
    }
}
