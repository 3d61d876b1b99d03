/*
 * Implements the module interface the frame application calls. Initialize stores the SDK manager,
 * parses the initialization string into key/value parameters, initializes the component manager
 * and adds two observers for the user level and the data-set lock. The frame's connection,
 * language and disconnect calls update the stored state and are then passed on to virtual handlers
 * that derived controls override. Disconnect and Dispose release every component held by the
 * component manager.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using SDKTYPELIBLib;

namespace VelmeVel
{
    /// <summary>
    /// Base of the plug-in controls: the ISDKModule the frame application talks to. It keeps the
    /// SDK manager and the component manager, the parameters of the initialization string, and
    /// observes the frame's user level and data-set lock; the frame's calls are passed on to the
    /// virtual handlers.
    /// </summary>
    public class CWBaseSDKControl : UserControl, ISDKModule
    {
        /// <summary>
        /// The frame's user roles; the names are written to saved files.
        /// </summary>
        public enum enUserLevel
        {
            enSimpleUser = 0,
            enOperator = 1,
            enMaintenance = 2,
            enPlanningEngineer = 3,
            enAdministrator = 4,
            enOEMService = 5
        }

        /// <summary>
        /// Used until the frame reports a language, and passed to the component manager on
        /// Initialize.
        /// </summary>
        private const string _cstrDefaultLanguage = "en";
        private const char _cchInitParameterSeparator = ';';
        private const char _cchInitValueSeparator = '=';

        private ISDKManager _SDKManager = null;
        private CWComponentManager _ComponentManager = null;
        private Hashtable _InitParameters = new Hashtable();
        private string _strModuleID = string.Empty;
        private string _strLanguageID = _cstrDefaultLanguage;
        /// <summary>
        /// Stays DISCONNECTED until the frame reports the first connection state.
        /// </summary>
        private enumSDKConnectionState _enConnectionState = enumSDKConnectionState.DISCONNECTED;
        private enUserLevel _enUserLevel = enUserLevel.enSimpleUser;
        /// <summary>
        /// Stays 0 until the data-set lock observer reports a value.
        /// </summary>
        private int _iDataSetLock = 0;
        private object _PersistentData = null;

        public CWBaseSDKControl()
        {
            // Created in the constructor with this control as owner, so components can be added
            // before Initialize. The manager initializes them when it is initialized itself.
            _ComponentManager = new CWComponentManager(this);
        }

        #region properties
        public IXPComponentManager ComponentManager
        {
            get { return _ComponentManager; }
        }

        protected ISDKManager SDKManager
        {
            get { return _SDKManager; }
        }

        protected string CurrentLanguageID
        {
            get { return _strLanguageID; }
        }

        protected enumSDKConnectionState CurrentConnectionState
        {
            get { return _enConnectionState; }
        }

        protected enUserLevel UserLevel
        {
            get { return _enUserLevel; }
        }

        protected int DataSetLock
        {
            get { return _iDataSetLock; }
        }
        #endregion

        /// <summary>
        /// The value of key in the initialization string ("key=value;key=value"), or null.
        /// </summary>
        public string GetInitParameter(string strKey)
        {
            // The Hashtable returns null for a missing key. A value is present only if it appeared
            // in the last initialization string.
            return _InitParameters[strKey] as string;
        }

        #region handlers
        protected virtual void OnInitialized()
        {
        }

        protected virtual void OnUserLevel(enUserLevel enLevel)
        {
        }

        protected virtual void OnLangIDChange(string strLanguageID)
        {
        }

        protected virtual void OnConnectionStateChange(enumSDKConnectionState enState)
        {
        }

        protected virtual enumSDKQueryDisconnectResult OnQueryDisconnect()
        {
            return enumSDKQueryDisconnectResult.sdkQueryDisconnectAllow;
        }

        /// <summary>
        /// The level is stored before the handler runs, so UserLevel already returns the new value
        /// inside OnUserLevel.
        /// </summary>
        internal void Handle_UserLevelUpdate(enUserLevel enLevel)
        {
            _enUserLevel = enLevel;
            OnUserLevel(enLevel);
        }

        internal void Handle_DataSetLock(int iLockState)
        {
            _iDataSetLock = iLockState;
        }
        #endregion

        #region ISDKModule
        /// <summary>
        /// The parameters, the component manager and the two observers are all set up before
        /// OnInitialized, so the derived handler can use all of them.
        /// </summary>
        public virtual void Initialize(string strModuleID, int lFunctionId, string strInitialization, ISDKManager pSDKManager)
        {
            _strModuleID = strModuleID;
            _SDKManager = pSDKManager;

            // Cleared so that a repeated Initialize keeps no keys from an earlier string.
            _InitParameters.Clear();
            if (strInitialization != null)
            {
                foreach (string strPart in strInitialization.Split(_cchInitParameterSeparator))
                {
                    int iPos = strPart.IndexOf(_cchInitValueSeparator);
                    // Parts without '=' or with an empty key are skipped, and a repeated key keeps
                    // its last value. Keys are trimmed but values are not, and only the first '='
                    // splits a part. For example, "Bus=1; Mode = A;x=b=c" gives Bus→"1", Mode→" A"
                    // and x→"b=c".
                    if (iPos > 0)
                        _InitParameters[strPart.Substring(0, iPos).Trim()] = strPart.Substring(iPos + 1);
                }
            }

            // The label module is the SDK manager itself when it implements ISDKLabelModule;
            // otherwise null is passed.
            _ComponentManager.Initialize(pSDKManager, pSDKManager as ISDKLabelModule, _strLanguageID);

            // One callback serves both observers, which tell their updates apart by the handle
            // ids.
            CWXPObserverCallback callback = new CWXPObserverCallback(this);
            // Added after the manager is initialized, so each observer is initialized at once. A
            // second Initialize without a Disconnect finds the names taken, so the first observers
            // are kept.
            _ComponentManager.AddComponent(CWXPObserverCallback._cstrUserLevel,
                new CWSingleObserver(enumSDKAccessType.SA_WRITE, CWXPObserverCallback._cstrUserLevel, callback,
                    (int)CWXPObserverCallback.enHandles.USER_LEVEL, enumSDKStdAttributeObserver.SDK_OBS_UPDATED));
            _ComponentManager.AddComponent(CWXPObserverCallback._cstrDataSetLock,
                new CWSingleObserver(enumSDKAccessType.SA_WRITE, CWXPObserverCallback._cstrDataSetLock, callback,
                    (int)CWXPObserverCallback.enHandles.DATA_SET_LOCK, enumSDKStdAttributeObserver.SDK_OBS_UPDATED));

            OnInitialized();
        }

        public virtual void OnConnectionStatusChange(string strBusID, enumSDKConnectionState enStatus)
        {
            // Stored before the handler runs, so CurrentConnectionState matches enStatus inside
            // it.
            _enConnectionState = enStatus;
            OnConnectionStateChange(enStatus);
        }

        public virtual void OnLanguageIDChange(string strNewLanguageID)
        {
            // The components are told before the derived handler runs, so their observations
            // already use the new language when OnLangIDChange runs.
            _strLanguageID = strNewLanguageID;
            _ComponentManager.OnLanguageIDChange(strNewLanguageID);
            OnLangIDChange(strNewLanguageID);
        }

        public virtual enumSDKQueryDisconnectResult QueryDisconnect()
        {
            return OnQueryDisconnect();
        }

        public virtual enumSDKQueryDisconnectResult QueryDestroyModule(string strModuleID)
        {
            // Answers through the same handler as QueryDisconnect; the module id is not looked at.
            return OnQueryDisconnect();
        }

        /// <summary>
        /// The frame lets the module go: every component is released.
        /// </summary>
        public virtual void Disconnect()
        {
            // Releasing clears the component table, so a later Initialize adds fresh observers.
            _ComponentManager.Release();
            _SDKManager = null;
        }

        public virtual void LockGUI()
        {
            // Disabling the control also disables every child control in it.
            Enabled = false;
        }

        public virtual void UnlockGUI()
        {
            Enabled = true;
        }

        public virtual void SetPersistentData(object varData)
        {
            _PersistentData = varData;
        }

        public virtual object GetPersistentData()
        {
            return _PersistentData;
        }

        public virtual object GetModuleKey()
        {
            // Empty until Initialize has been called.
            return _strModuleID;
        }

        public virtual bool OnIdle(int lCount)
        {
            return false;
        }

        public virtual bool OnPrint(ref object varPrintData, int lType)
        {
            return false;
        }

        public virtual bool OnFdtPrint(ref string strXmlDocument)
        {
            return false;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // A manager already released by Disconnect has an empty table, so releasing it again
            // here does nothing more.
            if (disposing && _ComponentManager != null)
                _ComponentManager.Release();
            base.Dispose(disposing);
        }
    }
}
