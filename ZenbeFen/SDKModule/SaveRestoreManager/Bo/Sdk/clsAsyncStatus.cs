/*
 * Tracks one asynchronous SDK operation through ISDKAsyncStatus: the SDK side sets worker data,
 * result, error text and status. Setting a finishing status raises OnAsyncFinished with a success
 * flag. The callback passed to the constructor is subscribed to that event and removed again in
 * Dispose, which also drops the stored objects.
 */
using System.Runtime.InteropServices;

using SDKTYPELIBLib;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Sdk
{
	[ComVisible(false)]
	public class clsAsyncStatus
    :General.clsBaseClass
    ,ISDKAsyncStatus
  {  
    string                     m_Id                             = "";
    public event DelegateOnAsyncFinished  OnAsyncFinished       = null;        
    public event DelegateOnAsyncWorkerData OnAsyncWorkerData    = null;
    DelegateOnAsyncFinished    m_DelegateOnAsyncFinished        = null;
    object                     m_WorkerData                     = null;
    object                     m_Result                         = null;
    object                     m_OwnerData                      = null;

    string                     m_ErrorInformation               = "";
    enumSDKAsyncStatus         m_Status                         = enumSDKAsyncStatus.Started;

        
    public clsAsyncStatus(string id, DelegateOnAsyncFinished delegateonasyncfinished)
    {     
      m_Id                       = id;
      m_DelegateOnAsyncFinished  = delegateonasyncfinished;
                                                    
      if (m_DelegateOnAsyncFinished != null)
        OnAsyncFinished += m_DelegateOnAsyncFinished;                
    }


    protected override bool Dispose(bool disposing)
    {
      // Only the constructor's callback is removed here; handlers added elsewhere stay subscribed.
      if (m_DelegateOnAsyncFinished != null)
        OnAsyncFinished -= m_DelegateOnAsyncFinished;                

      m_DelegateOnAsyncFinished = null;
      m_WorkerData              = null;
      m_Result                  = null;
      m_OwnerData               = null;

      return base.Dispose(disposing);
    }



    /// <summary>
    /// These members are explicit interface implementations, reachable only through an
    /// ISDKAsyncStatus reference.
    /// </summary>
    object ISDKAsyncStatus.WorkerData                         
    {
      get { return m_WorkerData; }
      set 
      { 
        m_WorkerData = value;

        // Raised on every assignment, including null.
        if (OnAsyncWorkerData != null)
          OnAsyncWorkerData(this, m_WorkerData);
      }
    }


    object ISDKAsyncStatus.Result                             
    {
      get { return m_Result; }
      set { m_Result = value; }
    }


    object ISDKAsyncStatus.OwnerData                          
    {
      get { return m_OwnerData; }
      set { m_OwnerData = value; }
    }


    string ISDKAsyncStatus.ErrorInformation                   
    {
      get { return m_ErrorInformation; }
      set { m_ErrorInformation = value; }
    }

    enumSDKAsyncStatus ISDKAsyncStatus.Status                            
    {
      get { return m_Status; }
      set 
      { 
        m_Status = value; 
                                    
        // Cancelled, Failed and Reloaded report false; Finished and FinishedWithoutMeasurement
        // report true; any other status only stores the value. Setting a finishing status twice
        // raises the event twice.
        switch (m_Status)
        {
          case enumSDKAsyncStatus.Cancelled:
          case enumSDKAsyncStatus.Failed:
          case enumSDKAsyncStatus.Reloaded:
            if (OnAsyncFinished != null)
              OnAsyncFinished(this, false);
            break;
          case enumSDKAsyncStatus.Finished:
          case enumSDKAsyncStatus.FinishedWithoutMeasurement:
            if (OnAsyncFinished != null)
              OnAsyncFinished(this, true);
            break;
        }
      }
    }
	}
}
