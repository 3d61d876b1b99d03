/*
 * Base for disposable classes. Dispose runs the virtual Dispose(true) at most once and suppresses
 * finalization only when that call returns true; otherwise the finalizer later calls
 * Dispose(false).
 */
using System;

namespace ZenbeFen.SDKModule.CompareManager.Bo.General
{
	/// <summary>
	/// Summary description for clsBaseClass.
	/// </summary>
  [System.Runtime.InteropServices.ComVisible(false)] 
	public abstract class clsBaseClass : IDisposable
	{
		private bool m_Disposed=false;

		public clsBaseClass()
		{
		}

    ~clsBaseClass()
		{
      Dispose(false);
		}

    #region implement IDisposable
    public void Dispose()
    {
      if (!m_Disposed)
      {
        if (Dispose(true))
        {
          GC.SuppressFinalize(this);
        }
        m_Disposed=true;
      }
    }

    protected virtual bool Dispose(bool disposing)
    {
      return true;
    }
    #endregion


    /// <summary>
    /// Becomes true after the first Dispose call, whatever the override returned.
    /// </summary>
    public bool IsDisposed
    {
      get
      {
        return m_Disposed;
      }
    }
	}
}
