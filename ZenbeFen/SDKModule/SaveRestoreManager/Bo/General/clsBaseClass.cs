/*
 * Base for disposable classes: Dispose() runs the overridable Dispose(true) once, and the
 * finalizer calls Dispose(false) unless finalization was suppressed.
 */
using System;
using System.Runtime.InteropServices;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.General
{
  [ComVisible(false)]
	public abstract class clsBaseClass : IDisposable
	{
    bool m_Disposed = false;

      
    public clsBaseClass()
    {
    }
                
                
    ~clsBaseClass()
    {
      Dispose(false);
    }
      
        
    public void Dispose()
    {
      if(!m_Disposed)
      {
        // If an override returns false, finalization stays enabled and the finalizer later calls
        // Dispose(false) as well; IsDisposed becomes true either way.
        if(Dispose(true))
          GC.SuppressFinalize(this);    
            
        m_Disposed = true;        
      }
    }
                    
                
    protected virtual bool Dispose(bool disposing)
    {
      return true;    
    }
      

    public bool IsDisposed    
    { 
      get { return m_Disposed; } 
    }
	}
}
