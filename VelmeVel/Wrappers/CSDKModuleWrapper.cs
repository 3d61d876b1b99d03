/*
 * Implements ISDKModule by forwarding each call to a wrapped module and moving some calls onto a
 * control's thread. The methods without a return value are posted with BeginInvoke when the
 * control has a window handle and the caller is on another thread, and they return before the
 * wrapped call runs; otherwise they call it directly. The methods that return a value always run
 * on the caller's thread. Every method catches and discards exceptions, and the value-returning
 * ones then give a fixed default. Dispose or the finalizer clears both references.
 */
using System;
using System.Windows.Forms;
using SDKTYPELIBLib;

namespace VelmeVel.Wrappers
{
    /// <summary>
    /// This class implements a wrapper class (Affected)for the ISDKModule interface. The main functionality of this
    /// class is to make sure that any call will be made into the thread that made the object creation.
    /// </summary>
    public class CSDKModuleWrapper : ISDKModule
    {
        /// <summary>
        /// Original ISDKModule
        /// </summary>
        private ISDKModule _MainSDKModule;

        /// <summary>
        /// Pointer to the control that will be used to InvokeRequired.
        /// </summary>
        private Control _ControlToInvoke = null;
        #region delegate defintions
        /// <summary>
        /// Each delegate matches one ISDKModule method, so the wrapped method can be bound and
        /// posted through BeginInvoke with its arguments in an object array.
        /// </summary>
        private delegate void delDisconnect();
        private delegate object delGetModuleKey();
        private delegate object delGetPersistentData();
        private delegate void delInitialize(string moduleID, int lFunctionId, string bstrInitialization, ISDKManager pSDKManager);
        private delegate void delLockGUI();
        private delegate void delOnConnectionStatusChange(string BusID, enumSDKConnectionState iStatus);
        private delegate bool delOnFdtPrint(ref string xmlDocument);
        private delegate bool delOnIdle(int lCount);
        private delegate void delOnLanguageIDChange(string bstrNewLanguageID);
        private delegate bool delOnPrint(ref object PrintData, int lType);
        private delegate enumSDKQueryDisconnectResult delQueryDestroyModule(string moduleID);
        private delegate enumSDKQueryDisconnectResult delQueryDisconnect();
        private delegate void delSetPersistentData(object varData);
        private delegate void delUnlockGUI();
        #endregion
   
        /// <summary>
        /// This will be true when the Dispose method is called for the first time.
        /// </summary>
        protected int _iExecutedDispose = 0;

        /// <summary>
        /// Constructor of the class, expects the original ISDKModule implemented by the CWClass
        /// </summary>
        /// <param name="pMainSDKModule">Original ISDKModule passed by the CWClass</param>
        public CSDKModuleWrapper(Control ControlToInvoke, ISDKModule pMainSDKModule)
        {
            // ControlToInvoke may be null; every marshaling check tests for null first, so the
            // calls then run directly on the caller's thread.
            _ControlToInvoke = ControlToInvoke;
            _MainSDKModule = pMainSDKModule;
        }

        /// <summary>
        /// CompareExchange sets the flag from 0 to 1 atomically, so only the first of repeated or
        /// concurrent calls reaches Release.
        /// </summary>
        public void Dispose()
        {
            //Check if we have already been called
            if (System.Threading.Interlocked.CompareExchange(ref _iExecutedDispose, 1, 0) == 0)
            {
                // Finalization is suppressed only when Release reports success; otherwise the
                // finalizer still runs Release again later.
                if (Release(true))
                    GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Runs Release without checking _iExecutedDispose, because Dispose either suppressed
        /// finalization or left Release to be retried here.
        /// </summary>
        ~CSDKModuleWrapper()
        {
            Release(false);
        }

        /// <summary>
        /// Drops both references. Later calls through the wrapper reach a null _MainSDKModule, the
        /// catch blocks absorb the resulting exception, and value-returning methods give their
        /// defaults.
        /// </summary>
        protected virtual bool Release(bool bCalledFromDispose)
        {
            bool bReturn = false;
            try
            {
                _MainSDKModule = null;
                _ControlToInvoke = null;
                bReturn = true;
            }
            catch
            {
                bReturn = false;
            }

            return bReturn;
        }

        /// <summary>
        /// These accessors give derived classes read access to the pair set in the constructor;
        /// both return null after Release.
        /// </summary>
        protected Control ControlToInvoke
        {
            get { return _ControlToInvoke; }
        }

        protected ISDKModule MainSDKModule
        {
            get { return _MainSDKModule; }
        }

        void SDKTYPELIBLib.ISDKModule.OnConnectionStatusChange(string strBusID, enumSDKConnectionState enStatus)
        {
            try
            {
                // The window handle is tested before InvokeRequired: without a handle there is no
                // message loop to post to, so the call falls through to the direct branch on the
                // caller's thread.
                if ((ControlToInvoke != null) && (ControlToInvoke.IsHandleCreated) && (ControlToInvoke.InvokeRequired == true))
                {
                    // The array holds the arguments in delOnConnectionStatusChange's parameter
                    // order, which BeginInvoke uses to call the bound method.
                    object[] aobjEventArgs = new object[2] { strBusID, enStatus };
                    // BeginInvoke does not wait, so an exception thrown by the posted call
                    // surfaces on the control's thread, not in the catch below.
                    ControlToInvoke.BeginInvoke(new delOnConnectionStatusChange(_MainSDKModule.OnConnectionStatusChange), aobjEventArgs);
                }
                else
                {
                    _MainSDKModule.OnConnectionStatusChange(strBusID, enStatus);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Follows the same posting rule as OnConnectionStatusChange; the delegate takes no
        /// parameters, so no argument array is passed.
        /// </summary>
        void SDKTYPELIBLib.ISDKModule.UnlockGUI()
        {
            try
            {
                if ((ControlToInvoke != null) && (ControlToInvoke.IsHandleCreated) && (ControlToInvoke.InvokeRequired == true))
                {
                    ControlToInvoke.BeginInvoke(new delUnlockGUI(_MainSDKModule.UnlockGUI));
                }
                else
                {
                    _MainSDKModule.UnlockGUI();
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Runs synchronously on the caller's thread because the result must be returned now.
        /// </summary>
        SDKTYPELIBLib.enumSDKQueryDisconnectResult SDKTYPELIBLib.ISDKModule.QueryDestroyModule(string strModuleID)
        {
            // This value is returned if the wrapped call throws, so a failure reports the
            // destruction as denied.
            enumSDKQueryDisconnectResult result = enumSDKQueryDisconnectResult.sdkDisconnectModuleDenied;
            try
            {
                result = _MainSDKModule.QueryDestroyModule(strModuleID);
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// When posted, the wrapped module may disconnect only after this method has returned to
        /// the caller.
        /// </summary>
        void SDKTYPELIBLib.ISDKModule.Disconnect()
        {
            try
            {
                if ((ControlToInvoke != null) && (ControlToInvoke.IsHandleCreated) && (ControlToInvoke.InvokeRequired == true))
                {
                    ControlToInvoke.BeginInvoke(new delDisconnect(_MainSDKModule.Disconnect));
                }
                else
                {
                    _MainSDKModule.Disconnect();
                }
            }
            catch (Exception)
            {
            }

        }

        void SDKTYPELIBLib.ISDKModule.SetPersistentData(object objData)
        {
            try
            {
                if ((ControlToInvoke != null) && (ControlToInvoke.IsHandleCreated) && (ControlToInvoke.InvokeRequired == true))
                {
                    // A one-element array matches delSetPersistentData's single parameter.
                    object[] aobjEventArgs = new object[1] { objData };
                    ControlToInvoke.BeginInvoke(new delSetPersistentData(_MainSDKModule.SetPersistentData), aobjEventArgs);
                }
                else
                {
                    _MainSDKModule.SetPersistentData(objData);
                }
            }
            catch (Exception)
            {
            }



        }

        SDKTYPELIBLib.enumSDKQueryDisconnectResult SDKTYPELIBLib.ISDKModule.QueryDisconnect()
        {
            // Unlike QueryDestroyModule, the fallback when the wrapped call throws is
            // sdkDisconnectDone.
            enumSDKQueryDisconnectResult result = enumSDKQueryDisconnectResult.sdkDisconnectDone;
            try
            {
                result = _MainSDKModule.QueryDisconnect();
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Called directly even from another thread; gives false if the wrapped call throws.
        /// </summary>
        bool SDKTYPELIBLib.ISDKModule.OnIdle(int lCount)
        {
            bool bReturn = false;
            try
            {
                bReturn = _MainSDKModule.OnIdle(lCount);
            }
            catch (Exception)
            {
            }
            return bReturn;
        }

        /// <summary>
        /// The ref parameter lets the wrapped module replace objPrintData for the caller; gives
        /// false if it throws.
        /// </summary>
        bool SDKTYPELIBLib.ISDKModule.OnPrint(ref object objPrintData, int lType)
        {
            bool bReturn = false;
            try
            {
                bReturn = _MainSDKModule.OnPrint(ref objPrintData, lType);
            }
            catch (Exception)
            {
            }

            return bReturn;
        }

        /// <summary>
        /// Gives null when the wrapped call throws.
        /// </summary>
        object SDKTYPELIBLib.ISDKModule.GetModuleKey()
        {
            object objReturn = null;
            try
            {
                objReturn = _MainSDKModule.GetModuleKey();
            }
            catch (Exception)
            {
            }
            return objReturn;
        }

        void SDKTYPELIBLib.ISDKModule.Initialize(string strModuleID, int lFunctionId, string strInitialization, SDKTYPELIBLib.ISDKManager pSDKManager)
        {
            try
            {
                if ((ControlToInvoke != null) && (ControlToInvoke.IsHandleCreated) && (ControlToInvoke.InvokeRequired == true))
                {
                    // The four arguments go into the array in delInitialize's order: module ID,
                    // function ID, initialization string, SDK manager.
                    object[] aobjEventArgs = new object[4] { strModuleID, lFunctionId, strInitialization, pSDKManager };
                    // Once posted, the wrapped module may not be initialized yet when this method
                    // returns.
                    ControlToInvoke.BeginInvoke(new delInitialize(_MainSDKModule.Initialize), aobjEventArgs);
                }
                else
                {
                    _MainSDKModule.Initialize(strModuleID, lFunctionId, strInitialization, pSDKManager);
                }
            }
            catch (Exception)
            {
            }


        }

        /// <summary>
        /// Not marshaled, so a read made right after a posted SetPersistentData can run before that
        /// write reaches the wrapped module; gives null if the wrapped call throws.
        /// </summary>
        object SDKTYPELIBLib.ISDKModule.GetPersistentData()
        {
            object objReturn = null;
            try
            {
                objReturn = _MainSDKModule.GetPersistentData();
            }
            catch (Exception)
            {
            }

            return objReturn;
        }

        /// <summary>
        /// Posted under the same rule as the other void methods, with the new language ID as the
        /// only argument.
        /// </summary>
        void SDKTYPELIBLib.ISDKModule.OnLanguageIDChange(string strNewLanguageID)
        {
            try
            {
                if ((ControlToInvoke != null) && (ControlToInvoke.IsHandleCreated) && (ControlToInvoke.InvokeRequired == true))
                {
                    object[] aobjEventArgs = new object[1] { strNewLanguageID };
                    ControlToInvoke.BeginInvoke(new delOnLanguageIDChange(_MainSDKModule.OnLanguageIDChange), aobjEventArgs);
                }
                else
                {
                    _MainSDKModule.OnLanguageIDChange(strNewLanguageID);
                }
            }
            catch (Exception)
            {
            }


        }

        /// <summary>
        /// The wrapped module may rewrite strXmlDocument through the ref parameter; gives false if
        /// it throws.
        /// </summary>
        bool SDKTYPELIBLib.ISDKModule.OnFdtPrint(ref string strXmlDocument)
        {
            bool bReturn = false;
            try
            {
                bReturn = _MainSDKModule.OnFdtPrint(ref strXmlDocument);
            }
            catch (Exception)
            {
            }
            return bReturn;
        }

        /// <summary>
        /// Follows the same posting rule as UnlockGUI, with no arguments to pass.
        /// </summary>
        void SDKTYPELIBLib.ISDKModule.LockGUI()
        {
            try
            {
                if ((ControlToInvoke != null) && (ControlToInvoke.IsHandleCreated) && (ControlToInvoke.InvokeRequired == true))
                {
                    ControlToInvoke.BeginInvoke(new delLockGUI(_MainSDKModule.LockGUI));
                }
                else
                {
                    _MainSDKModule.LockGUI();
                }
            }
            catch (Exception)
            {
            }

        }

    }
}
