using System;
using System.Windows.Forms;
using SDKTYPELIBLib;
using VelmeVel.Jobs;

namespace VelmeVel
{

    /// <summary>
    /// This class will make sure that a call is eventually made into a specified control's message
    /// loop thread. It checks if we are already in the loop and if that is not the case it forces
    /// the call to run in the correct context of the thread.
    /// </summary>
    public class CSDKLabelModuleCBWrapper : ISDKLabelModuleCB
    {
        /// <summary>
        /// The created object will enqueue the Observer update on the Handle message loop
        /// </summary>
        private object _ControlToInvoke = null;
        /// <summary>
        /// The main CB to use;
        /// </summary>
        private ISDKLabelModuleCB _MainLabelModuleCB = null;
        /// <summary>
        /// This will be true when the Dispose method is called for the first time.
        /// </summary>
        private int _iExecutedDispose = 0;
        /// <summary>
        /// Assigning a job manager switches Update to queueing through it for the rest of the
        /// object's life; there is no way to turn it back off, and assigning null still enables the
        /// job path.
        /// </summary>
        internal ZenbeFen.JobManager.clsJobManager JobManager
        {
            set
            {
                _JobManager = value;
                _bEnableJobManager = true;
            }
        }

        /// <summary>
        /// If set to true uses the the job manager instead of the control to queue operations.
        /// </summary>
        private bool _bEnableJobManager = false;
        /// <summary>
        /// Job manager used to queue the operations.
        /// </summary>
        private ZenbeFen.JobManager.clsJobManager _JobManager = null;
        /// <summary>
        /// ControlToInvoke is typed as object; only a Control instance gets marshalling, any other
        /// value makes calls run on the caller's thread unless a job manager is set.
        /// </summary>
        public CSDKLabelModuleCBWrapper(object ControlToInvoke, ISDKLabelModuleCB pLabelModuleCB)
        {
            _ControlToInvoke = ControlToInvoke;
            _MainLabelModuleCB = pLabelModuleCB;
        }

        /// <summary>
        /// The compare-exchange lets only the first caller, even across threads, run Release; later
        /// calls do nothing.
        /// </summary>
        public void Dispose()
        {
            //Check if we have already been called
            if (System.Threading.Interlocked.CompareExchange(ref _iExecutedDispose, 1, 0) == 0)
            {
                // The finalizer is suppressed only when Release reports success, so a failed
                // release leaves it to run again at collection.
                if (Release(true))
                    GC.SuppressFinalize(this);
            }
        }

        ~CSDKLabelModuleCBWrapper()
        {
            Release(false);
        }

        /// <summary>
        /// Drops the references to the callback and control so neither is kept alive by this
        /// wrapper; calls arriving afterwards hit a null target and are swallowed by their catch
        /// blocks.
        /// </summary>
        protected virtual bool Release(bool bCalledFromDispose)
        {
            bool bReturn = false;
            try
            {
                _MainLabelModuleCB = null;
                _ControlToInvoke = null;
                bReturn = true;
            }
            catch
            {
                bReturn = false;
            }

            return bReturn;
        }

        #region ISDKLabelModuleCB secion
        void ISDKLabelModuleCB.Update(int hHandle, string strCurrentLabel)
        {
            try
            {
                bool bContinue = true;
                if (_bEnableJobManager)
                {
                    // The job carries JobExecuter, so the callback runs on whatever thread the job
                    // manager executes jobs on, not on the control's thread.
                    _JobManager.QueueJob(new CJobUpdateLabelModule(hHandle, strCurrentLabel, JobExecuter));
                    bContinue = false;
                }
                else
                {
                    // If we are not the original thread then queue a new message into the thread that can
                    // execute our call
                    if (_ControlToInvoke is Control)
                    {
                        Control CurrentControl = ((Control)_ControlToInvoke);
                        // Without a window handle there is no thread to post to; the handle is
                        // not created here, which would bind it to the calling thread.
                        if (CurrentControl.IsHandleCreated)
                        {
                            // BeginInvoke posts the call and returns at once, so the callback runs
                            // later, after this method has returned, and its exceptions are not
                            // caught here.
                            if ((CurrentControl.InvokeRequired == true))
                            {
                                bContinue = false;
                                object[] aobjEventArgs = new object[2] { hHandle, strCurrentLabel };
                                CurrentControl.BeginInvoke(new delUpdate(_MainLabelModuleCB.Update), aobjEventArgs);
                            }

                        }
                    }
                }
                // Reached when the job manager is off and no marshalling happened: no control,
                // already on its thread, or no handle.
                if (bContinue == true)
                    _MainLabelModuleCB.Update(hHandle, strCurrentLabel);

            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.Fail("Exception during LabelModuleUpdate", e.StackTrace);
            }


        }

        void ISDKLabelModuleCB.ReleaseLabelModule()
        {
            try
            {
                bool bContinue = true;
                // If we are not the original thread then queue a new message into the thread that can
                // execute our call
                if (!_bEnableJobManager)
                {
                    if (_ControlToInvoke is Control)
                    {
                        Control CurrentControl = ((Control)_ControlToInvoke);
                        if (CurrentControl.IsHandleCreated)
                        {
                            if ((CurrentControl.InvokeRequired == true))
                            {
                                CurrentControl.BeginInvoke(new delReleaseLabelModule(_MainLabelModuleCB.ReleaseLabelModule));
                                bContinue = false;
                            }
                        }
                    }
                }
                if (bContinue == true)
                    _MainLabelModuleCB.ReleaseLabelModule();

            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Returns true only for CJobUpdateLabelModule jobs, the only kind this wrapper queues;
        /// other job types are reported as not executed. bSynchronous is ignored.
        /// </summary>
        private bool JobExecuter(ZenbeFen.JobManager.clsAsyncJob job, bool bSynchronous)
        {
            bool bExecutionDone = false;
            if (job is CJobUpdateLabelModule)
            {
                bExecutionDone = true;
                CJobUpdateLabelModule JobUpdateLabelModule = (CJobUpdateLabelModule)job;
                _MainLabelModuleCB.Update(JobUpdateLabelModule.hHandle, JobUpdateLabelModule.CurrentLabel);
            }
            return bExecutionDone;
        }
        #endregion


        #region delegate section
        private delegate void delUpdate(int hHandle, string strCurrentLabel);
        private delegate void delReleaseLabelModule();
        #endregion
    }
}
