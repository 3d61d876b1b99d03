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
    public class CSDKObserverCallbackWrapper : ISDKObserverCallback
    {
        /// <summary>
        /// The created object will enqueue the Observer update on the Handle message loop
        /// </summary>
        private object _ControlToInvoke = null;
        /// <summary>
        /// The main CB to use;
        /// </summary>
        private ISDKObserverCallback _MainSDKObserverCallback;
        /// <summary>
        /// This will be true when the Dispose method is called for the first time.
        /// </summary>
        protected int _iExecutedDispose = 0;
        /// <summary>
        /// If set to true uses the the job manager instead of the control to queue operations.
        /// </summary>
        private bool _bEnableJobManager = false;
        /// <summary>
        /// Assigning a job manager switches Update to the job queue permanently; assigning null
        /// also enables it.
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
        /// Job manager used to queue the operations.
        /// </summary>
        private ZenbeFen.JobManager.clsJobManager _JobManager = null;
        /// <summary>
        /// Marshalling only happens when ControlToInvoke is a Control; any other object leaves
        /// calls on the caller's thread.
        /// </summary>
        public CSDKObserverCallbackWrapper(object ControlToInvoke, ISDKObserverCallback pMainSDKObserverCallback)
        {
            _ControlToInvoke = ControlToInvoke;
            _MainSDKObserverCallback = pMainSDKObserverCallback;
        }

        /// <summary>
        /// Only the first caller, even from concurrent threads, runs Release.
        /// </summary>
        public void Dispose()
        {
            //Check if we have already been called
            if (System.Threading.Interlocked.CompareExchange(ref _iExecutedDispose, 1, 0) == 0)
            {
                if (Release(true))
                    GC.SuppressFinalize(this);
            }
        }

        ~CSDKObserverCallbackWrapper()
        {
            Release(false);
        }

        protected virtual bool Release(bool bCalledFromDispose)
        {
            bool bReturn = false;
            try
            {
                _MainSDKObserverCallback = null;
                _ControlToInvoke = null;
                bReturn = true;
            }
            catch
            {
                bReturn = false;
            }

            return bReturn;
        }

        # region ISDKObserverCallback Section
        void ISDKObserverCallback.Update(int hObserver, object objNewValue)
        {
            try
            {
                bool bContinue = true;

                if (_bEnableJobManager)
                {
                    bContinue = false;
                    // The update runs through JobExecuter on the job manager's thread; this method
                    // returns before it executes.
                    _JobManager.QueueJob(new CJobUpdateSDK(hObserver, objNewValue, JobExecuter));
                }
                else
                {
                    // If we are not the original thread then queue a new message into the thread that can
                    // execute our call
                    if (_ControlToInvoke is Control)
                    {
                        Control CurrentControl = ((Control)_ControlToInvoke);

                        // Without a window handle, or when no invoke is required, the update runs
                        // directly below.
                        if ((CurrentControl.IsHandleCreated) && (CurrentControl.InvokeRequired == true))
                        {
                            bContinue = false;
                            object[] aobjEventArgs = new object[2] { hObserver, objNewValue };
                            // Posted asynchronously; exceptions from the callback are not caught
                            // by this method.
                            CurrentControl.BeginInvoke(new delUpdate(_MainSDKObserverCallback.Update),aobjEventArgs);
                        }

                    }
                }
                if (bContinue == true)
                    _MainSDKObserverCallback.Update(hObserver, objNewValue);

            }
            catch (Exception e)
            {
                // Debug.Fail only shows in debug builds; in release builds the exception is
                // silently dropped.
                System.Diagnostics.Debug.Fail("Exception during ObserverUpdate", e.StackTrace);
            }

        }

        #endregion

        /// <summary>
        /// Handles only CJobUpdateSDK jobs and reports false for any other kind; bSynchronous is
        /// not used.
        /// </summary>
        private bool JobExecuter(ZenbeFen.JobManager.clsAsyncJob job, bool bSynchronous)
        {
            bool bExecutionDone = false;
            if (job is CJobUpdateSDK)
            {
                bExecutionDone = true;
                CJobUpdateSDK JobUpdateSDK = (CJobUpdateSDK)job;
                _MainSDKObserverCallback.Update(JobUpdateSDK.hHandle, JobUpdateSDK.NewValue);
            }
            return bExecutionDone;
        }

        #region delegate section
        private delegate void delUpdate(int hObserver, object objNewValue);
        #endregion
    }
}
