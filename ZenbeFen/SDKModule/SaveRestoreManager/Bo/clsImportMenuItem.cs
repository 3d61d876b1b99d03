/*
 * Imports a single menu parameter value by writing its Id and Value through the save/restore
 * wizard to the configured import menu variable. StartImport hands this object to WriteValue as
 * the ISDKAsyncStatus argument. Setting Status on the object is what reports the result. Success
 * raises OnMenuItemFinished with true, while Error, Timeout or Stopped raise it with false.
 */
using SDKTYPELIBLib;
using System.Runtime.InteropServices;
using ZenbeFen.SDKModule.SaveRestoreManager.Bo.General;
using ZenbeFen.SDKModule.SaveRestoreManager.Bo.Xml;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo
{
    [ComVisible(false)]
    public class clsImportMenuItem : clsBaseClass, ISDKAsyncStatus
    {

        /// <summary>
        /// The second argument is true only for Success. When no handler is attached, finishing
        /// passes unnoticed.
        /// </summary>
        internal event DelegateOnMenuItemFinished OnMenuItemFinished;

        //members
        private clsXmlParameterValue m_MenuValue = null;
        private clsImport m_Import = null;
        private object m_WorkerData = null;
        private object m_Result = null;
        private object m_OwnerData = null;
        private string m_ErrorInformation = "";
        /// <summary>
        /// The starting value, Wait, matches no case in the Status setter, so it raises no event.
        /// </summary>
        private enumSDKAsyncStatus m_Status = enumSDKAsyncStatus.eSDKAsyncStatus_Wait;

        public clsImportMenuItem(clsXmlParameterValue menuvalue, clsImport import)
		{
            m_MenuValue= menuvalue;
            m_Import = import;
		}

        /// <summary>
        /// Clears the references but leaves m_ErrorInformation and m_Status as they were.
        /// StartImport dereferences m_Import and m_MenuValue, so it must run before Dispose.
        /// </summary>
        protected override bool Dispose(bool disposing)
        {
            m_MenuValue= null;
            m_Import = null;
            m_WorkerData = null;
            m_Result = null;
            m_OwnerData = null;
            return base.Dispose(disposing);
        }

        /// <summary>
        /// Returns whatever WriteValue returns. A true result means the write was accepted; the
        /// final outcome arrives separately through Status.
        /// </summary>
        public bool StartImport()
        {
            bool bReturn = false;
    
            if (m_Import.SaveRestoreWizard.WriteValue(enumSDKAccessType.eSDKAccessType_Put, m_Import.Configuration.ParameterImportMenuVariable,m_MenuValue.Id, m_MenuValue.Value, this))
            {
                bReturn = true;
            }
           
            return bReturn;
        }

        #region ISDKAsyncStatus Members

        /// <summary>
        /// These members are implemented explicitly, so they are reachable only through an
        /// ISDKAsyncStatus reference. They store values without checking them.
        /// </summary>
        object ISDKAsyncStatus.WorkerData
        {
            get
            {
                return m_WorkerData;
            }
            set
            {
                m_WorkerData = value;
            }
        }

        object ISDKAsyncStatus.Result
        {
            get
            {
                return m_Result;
            }
            set
            {
                m_Result = value;
            }
        }

        object ISDKAsyncStatus.OwnerData
        {
            get
            {
                return m_OwnerData;
            }
            set
            {
                m_OwnerData = value;
            }
        }

        string ISDKAsyncStatus.ErrorInformation
        {
            get
            {
                return m_ErrorInformation;
            }
            set
            {
                m_ErrorInformation = value;
            }
        }

        enumSDKAsyncStatus ISDKAsyncStatus.Status
        {
            get
            {
                return m_Status;
            }
            set
            {
                // The value is stored before the switch, so handlers that read Status see the new
                // value.
                m_Status = value;

                // Each assignment of a matching value raises the event again. Setting Success
                // twice notifies twice.
                switch (m_Status)
                {

                    case enumSDKAsyncStatus.eSDKAsyncStatus_Success:

                        if (OnMenuItemFinished != null)
                        {
                            OnMenuItemFinished(this,true);
                        }
                        break;

                    // All three of these statuses are reported to handlers as failure.
                    case enumSDKAsyncStatus.eSDKAsyncStatus_Error:
                    case enumSDKAsyncStatus.eSDKAsyncStatus_Timeout:
                    case enumSDKAsyncStatus.eSDKAsyncStatus_Stopped:

                        if (OnMenuItemFinished != null)
                        {
                            OnMenuItemFinished(this,false);
                        }

                        break;

                }
            }
        }

        #endregion
    }
}
