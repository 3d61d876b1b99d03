/*
 * Forwards attribute-observer notifications to the parent control, handling only "updated" events
 * and picking the handler by variable index: 0 carries a user level, 1 a dataset lock state.
 */
using System;

namespace VelmeVel
{
    class CWXPObserverCallback : IXPObserverCallback
    {
        /// <summary>
        /// Values match the iVariable indices that OnUpdate switches on.
        /// </summary>
        internal enum enHandles
        {
            USER_LEVEL = 0,
            DATA_SET_LOCK = 1
        }

        internal const string _cstrUserLevel = "__DDC__FDTUserLevel";
        internal const string _cstrDataSetLock = "__DDC__DATASETLOCKSTATE";

        CWBaseSDKControl _Parent = null;

        internal CWXPObserverCallback(CWBaseSDKControl parent)
        {
            _Parent = parent;
        }

        #region IXPObserverCallback Members
        public void OnUpdate(int iVariable, SDKTYPELIBLib.enumSDKStdAttributeObserver enObserver, object newValue)
        {
            if (enObserver != SDKTYPELIBLib.enumSDKStdAttributeObserver.SDK_OBS_UPDATED)
            {
                CWLog.LogDebugInfo("Unhandled case in OnUpdate");
                return;
            }

            // Indices other than 0 and 1 match no case and are silently ignored.
            switch ((enHandles)iVariable)
            {
                case enHandles.USER_LEVEL:
                    // Convert.ToInt32 turns a null newValue into 0 and throws on values it cannot
                    // convert.
                    _Parent.Handle_UserLevelUpdate((CWBaseSDKControl.enUserLevel)Convert.ToInt32(newValue));
                    break;
                    
                case enHandles.DATA_SET_LOCK:
                    _Parent.Handle_DataSetLock(Convert.ToInt32(newValue));
                    break;
            }
        }
        #endregion
    }
}
