/*
 * Acts as the status object handed to asynchronous SDK calls. The SDK reports worker data, result,
 * error text and status through the explicit ISDKAsyncStatus members, and this class turns those
 * writes into events. Setting WorkerData raises OnAsyncWorkerData, and setting Status to a
 * terminal value raises OnAsyncFinished with a success flag. The delegate passed to the
 * constructor is subscribed there and removed again in Dispose.
 */
using SDKTYPELIBLib;
using ZenbeFen.SDKModule.CompareManager.Bo.General;

namespace ZenbeFen.SDKModule.CompareManager.Bo.Sdk
{
	/// <summary>
	/// Summary description for clsAsyncStatus.
	/// </summary>
  [System.Runtime.InteropServices.ComVisible(false)] 
	public class clsAsyncStatus : clsBaseClass, ISDKAsyncStatus
	{
    public event DelegateOnAsyncFinished OnAsyncFinished;
    public event DelegateOnAsyncWorkerData OnAsyncWorkerData;

    private string m_Id="";
    /// <summary>
    /// Kept so that Dispose can unsubscribe exactly the handler the constructor added; any other
    /// handlers added to OnAsyncFinished stay subscribed.
    /// </summary>
    private DelegateOnAsyncFinished m_DelegateOnAsyncFinished=null;
    
    private object  m_WorkerData=null;
    private object  m_Result=null;
    private object  m_OwnerData=null;
    private string  m_ErrorInformation="";
    private enumSDKAsyncStatus m_Status=enumSDKAsyncStatus.enumSdkAsync_Ready;

    protected override bool Dispose(bool disposing)
    {
      if(m_DelegateOnAsyncFinished!=null) 
      {
        OnAsyncFinished-=m_DelegateOnAsyncFinished;
      }
      m_DelegateOnAsyncFinished=null;
      // Drops the held values so that this object no longer keeps them alive.
      m_WorkerData=null;
      m_Result=null;
      m_OwnerData=null;
      return base.Dispose (disposing);
    }

    #region implement ISDKAsyncStatus

    object ISDKAsyncStatus.WorkerData
    {
      get
      {
        return m_WorkerData;
      }
      set
      {
        // The event fires on every assignment, including an assignment of null.
        m_WorkerData=value;
        if(OnAsyncWorkerData!=null) 
        {
          OnAsyncWorkerData(this,m_WorkerData);
        }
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
        m_Result=value;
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
        m_OwnerData=value;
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
        m_ErrorInformation=value;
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
        m_Status=value;
 				// Finished, InValid and Error report failure, and Success and Warning report
 				// success. Any other status, such as Ready, raises nothing. Setting a terminal
 				// status twice raises the event twice.
 				switch (m_Status)
				{
					case enumSDKAsyncStatus.enumSdkAsync_Finished:
					case enumSDKAsyncStatus.enumSdkAsync_InValid:
					case enumSDKAsyncStatus.enumSdkAsync_Error:
            if (OnAsyncFinished != null)
            {
              OnAsyncFinished(this, false);
            }
						break;
					case enumSDKAsyncStatus.enumSdkAsync_Success:
					case enumSDKAsyncStatus.enumSdkAsync_Warning:
						if (OnAsyncFinished != null)
						{
							OnAsyncFinished(this, true);
						}
						break;
				}

      }
    }

    #endregion



    public clsAsyncStatus(string id, DelegateOnAsyncFinished delegateonasyncfinished)
    {
      m_Id=id;
      m_DelegateOnAsyncFinished=delegateonasyncfinished;
      if(m_DelegateOnAsyncFinished!=null) 
      {
        OnAsyncFinished+=m_DelegateOnAsyncFinished;
      }
    }

	}
}
