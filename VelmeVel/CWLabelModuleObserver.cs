/*
 * Keeps one SDK label-module observation per requested kind for a single parameter and forwards
 * every update to a callback, tagged with a numeric variable id. Each kind maps in a Hashtable to
 * a small record holding its SDK handle: a value above zero means the observation is running,
 * while -1 (never started) or 0 (stopped) means it is not. The constructors register the requested
 * kinds and try to start them at once. Initialize retries every kind still without a handle and
 * records whether all of them started. A language change stops and restarts each kind, and Release
 * stops all kinds and empties the table.
 */
using System;
using System.Diagnostics;
using SDKTYPELIBLib;
using System.Collections;
using ZenbeFen.JobManager;

namespace VelmeVel
{
	/// <summary>
	/// CWLabelModuleObserver generic observer for LabelModule
	/// </summary>
	public class CWLabelModuleObserver : CWGenericObserver
	{
		#region member variables
        /// <summary>
        /// Keyed by the boxed observer kind, so Contains and the indexer compare by enum value, and
        /// each kind can be present only once.
        /// </summary>
        Hashtable                   m_LabelModuleObserverList;

        String                      m_ParameterName = "";
		/// <summary>
		/// The cast of -1 is only a placeholder, because both constructors overwrite it with the
		/// caller's access type before any observation is started.
		/// </summary>
		enumSDKAccessType           m_enAccess = (enumSDKAccessType) (-1);
		/// <summary>
		/// Kept here as well as passed to the base constructor, because the Update overrides call
		/// it directly.
		/// </summary>
		IXPLabelModuleObserverCallback  m_Callback = null;
        /// <summary>
        /// Passed to every callback call, so that one callback object can serve several observers
        /// and tell their updates apart.
        /// </summary>
        Int32                       m_VariableId = 0;
        /// <summary>
        /// "GLOBAL" is only a default, because both constructors assign the caller's scope,
        /// including null.
        /// </summary>
        String                      m_Scope = "GLOBAL";
        /// <summary>
        /// Set only by Initialize. Add, Remove and language changes leave it alone, so it describes
        /// the last Initialize pass.
        /// </summary>
        bool                        _bRequiredObserversAttached = false; 
        #endregion
        #region Class LabelModuleObserverData
        /// <summary>
        /// Holds the state of one observer kind. The handle starts at -1, gets the SDK handle once
        /// a Start call succeeds, and goes back to 0 after StopObservation.
        /// </summary>
        class LabelModuleObserverData
        {
            #region member variables
            private enumLabelModuleObserverType  m_enObserver = enumLabelModuleObserverType.Label;
            /// <summary>
            /// -1 and 0 both pass the Attach check (handle &lt;= 0) and both fail the Detach check
            /// (handle &gt; 0). So "not running" does not need to tell "never started" from
            /// "stopped".
            /// </summary>
            private Int32 m_iHandle = -1;
            #endregion

            public enumLabelModuleObserverType  ObserverType
            {
                get { return m_enObserver; }
            }
            public Int32  Handle
            {
                get { return m_iHandle; }
                set { m_iHandle = value; }
            }
            public LabelModuleObserverData(enumLabelModuleObserverType enObserver)
            {
                m_enObserver = enObserver;
            }
        }
        #endregion

        #region c'tors
        public CWLabelModuleObserver( enumSDKAccessType enAccess, string scope, String ParameterName, 
                                IXPLabelModuleObserverCallback pCallback, int variableid,
                                params enumLabelModuleObserverType[] listLabelModuleObserverType )
            : base( pCallback )
        {
            m_ParameterName = ParameterName;
            m_enAccess      = enAccess;
            m_Callback      = pCallback;
            m_VariableId    = variableid;
            m_Scope         = scope;

            // The table must exist before the loop below, because AddLabelModuleObserver writes
            // into it straight away.
            m_LabelModuleObserverList = new Hashtable();
            // Duplicate kinds in the params array are skipped by the Contains check in
            // AddLabelModuleObserver. An empty array gives an observer with no kinds until some
            // are added.
            foreach( enumLabelModuleObserverType enObserver in listLabelModuleObserverType )
                AddLabelModuleObserver( enObserver );
        }

        /// <summary>
        /// the constructor for a label module observer
        /// </summary>
        /// <param name="enAccess">access type</param>
        /// <param name="scope">the variable scope</param>
        /// <param name="ParameterName">the variable name for which we want to observe the label module</param>
        /// <param name="pCallback">the callback object to inform when updates occur</param>
        /// <param name="variableid">numeric helper</param>
        /// <param name="JobManager">optional jobmanager used as a synchronisation object to pass the events 
        /// from the SDK to a worker thread. The handlers in the callback object are working with this object
        /// from its worker thread</param>
        /// <param name="listLabelModuleObserverType">the various observers to be attached to the above variable</param>
        public CWLabelModuleObserver( enumSDKAccessType enAccess, string scope, String ParameterName, 
                                IXPLabelModuleObserverCallback pCallback, int variableid, clsJobManager JobManager,
                                params enumLabelModuleObserverType[] listLabelModuleObserverType )
            : base( pCallback, JobManager )
        {
            m_ParameterName = ParameterName;
            m_enAccess      = enAccess;
            m_Callback      = pCallback;
            m_VariableId    = variableid;
            m_Scope         = scope;

            // Same setup as the other constructor. Both call Attach while still constructing, so
            // if the base has no label module yet, Attach fails and leaves the handle at -1 for
            // Initialize to retry.
            m_LabelModuleObserverList = new Hashtable();
            foreach( enumLabelModuleObserverType enObserver in listLabelModuleObserverType )
                AddLabelModuleObserver( enObserver );
        }
        #endregion

        /// <summary>
        /// True only if the last successful Initialize found every registered kind running or
        /// managed to start it.
        /// </summary>
        public bool  RequiredObserversAttached
        {
            get { return _bRequiredObserversAttached; }
        }

        /// <summary>
        /// collection handling functions
        /// </summary>
        public bool AddLabelModuleObserver( enumLabelModuleObserverType enObserver )
        {
            // The result only says whether the kind was newly registered, not whether its
            // observation started. For example, adding Tooltip while the module lacks
            // ISDKLabelModule2 still returns true, with the handle left at -1.
            bool bRet = false;

            if( !( m_LabelModuleObserverList.Contains( enObserver ) ) )
            {
                LabelModuleObserverData LMOD = new LabelModuleObserverData(enObserver);
                
                // The record goes into the table before the attach attempt. A failed attach still
                // leaves it registered, so Initialize can retry it later.
                m_LabelModuleObserverList.Add( enObserver, LMOD );

                AttachLabelModuleObserver( LMOD );
                
                bRet = true;
            }

            return bRet;
        }

        public bool RemoveLabelModuleObserver( enumLabelModuleObserverType enObserver )
        {
            // Returns false when the kind was never registered.
            bool bRet = false;

            if( m_LabelModuleObserverList.Contains( enObserver ) )
            {
                // The observation is stopped before the entry is dropped. Removing the entry first
                // would lose the only copy of the handle that StopObservation needs.
                DetachLabelModuleObserver( (LabelModuleObserverData)m_LabelModuleObserverList[enObserver] );

                m_LabelModuleObserverList.Remove( enObserver );   

                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Do the SDK handling to attach the observer
        /// </summary>
        bool AttachLabelModuleObserver( LabelModuleObserverData obsData )
        {
            // Stays 0 unless a Start call writes its out parameter. It is copied into the record
            // only when that call returns 0.
            Int32 lHandle = 0;
            ISDKLabelModule2 ISDKLM = null;
            bool bRet = false;
            // Each branch runs only while the record's handle is <= 0, so calling Attach again on
            // a running kind starts no second observation and returns false.
            switch( obsData.ObserverType )
            {
                case   enumLabelModuleObserverType.Label:
                    // Only Label uses the base ISDKLabelModule interface. Every other kind needs
                    // the module to also implement ISDKLabelModule2.
                    if( SDKLabelModule != null && obsData.Handle <= 0 )
                    {
                        // Every Start call treats a return of 0 as success. Any other code leaves
                        // the handle unchanged and the result false.
                        if( SDKLabelModule.StartLabelObservation( LabelModuleHandle, 
                                                              m_enAccess, 
                                                              m_ParameterName, 
                                                              CurrentLanguage,
                                                              m_Scope,
                                                              (int)obsData.ObserverType,
                                                              out lHandle ) == 0 )
                        {
                            obsData.Handle = lHandle; 
                            bRet = true;
                        }
                    }

                    break;
                case   enumLabelModuleObserverType.EnumItemList:
                    // If the module does not implement ISDKLabelModule2, the cast gives null and
                    // this kind cannot start.
                    ISDKLM = SDKLabelModule as ISDKLabelModule2;
                    if( ISDKLM != null && obsData.Handle <= 0 )
                        if( ISDKLM.StartEnumListObservation( LabelModuleHandle, 
                                                             m_enAccess, 
                                                             m_ParameterName, 
                                                             CurrentLanguage, 
                                                             m_Scope,
                                                             (int)obsData.ObserverType,
                                                             out lHandle ) == 0 )
                        {
                            obsData.Handle = lHandle;
                            bRet = true;
                        }
                    break;
                case   enumLabelModuleObserverType.ValidEnumItemList:
                    ISDKLM = SDKLabelModule as ISDKLabelModule2;
                    if( ISDKLM != null && obsData.Handle <= 0 )
                        if( ISDKLM.StartValidEnumListObservation( LabelModuleHandle, 
                                                                  m_enAccess, 
                                                                  m_ParameterName, 
                                                                  CurrentLanguage, 
                                                                  m_Scope,
                                                                  false,
                                                                  (int)obsData.ObserverType,
                                                                  out lHandle ) == 0 )
                        {
                            obsData.Handle = lHandle;    
                            bRet = true;
                        }
                    break;
                case   enumLabelModuleObserverType.Tooltip:
                    ISDKLM = SDKLabelModule as ISDKLabelModule2;
                    if( ISDKLM != null && obsData.Handle <= 0 )
                        if( ISDKLM.StartTooltipObservation( LabelModuleHandle, 
                                                                 m_enAccess, 
                                                                 m_ParameterName, 
                                                                 CurrentLanguage, 
                                                                 m_Scope,
                                                                 (int)obsData.ObserverType,
                                                                 out lHandle ) == 0 )
                        {
                            obsData.Handle = lHandle;
                            bRet = true;
                        }
                    break;
                case   enumLabelModuleObserverType.HelpFile:
                    ISDKLM = SDKLabelModule as ISDKLabelModule2;
                    // This Start call takes only the module handle, the language and the kind. The
                    // access type, parameter name and scope are not passed.
                    if( ISDKLM != null && obsData.Handle <= 0 )
                        if( ISDKLM.StartHelpFileObservation( LabelModuleHandle, 
                                                        CurrentLanguage,                                                                  
                                                        (int)obsData.ObserverType,
                                                        out lHandle ) == 0 )
                        {
                            obsData.Handle = lHandle;   
                            bRet = true;
                        }
                    break;
                case   enumLabelModuleObserverType.HelpTopic:
                    ISDKLM = SDKLabelModule as ISDKLabelModule2;
                    if( ISDKLM != null && obsData.Handle <= 0 )
                        if( ISDKLM.StartHelpTopicObservation( LabelModuleHandle, 
                                                                  m_enAccess, 
                                                                  m_ParameterName, 
                                                                  CurrentLanguage,
                                                                  m_Scope,
                                                                  (int)obsData.ObserverType,
                                                                  out lHandle ) == 0 )
                        {
                            obsData.Handle = lHandle;
                            bRet = true;
                        }
                    break;
                case  enumLabelModuleObserverType.CurrentEnumItem:
                    ISDKLM = SDKLabelModule as ISDKLabelModule2;
                    if( ISDKLM != null && obsData.Handle <= 0 )
                        if( ISDKLM.StartCurrentEnumItemObservation( LabelModuleHandle, 
                                                             m_enAccess, 
                                                             m_ParameterName, 
                                                             CurrentLanguage,
                                                             m_Scope,
                                                             true,
                                                             (int)obsData.ObserverType,
                                                             out lHandle ) == 0 )
                        {
                            obsData.Handle = lHandle;
                            bRet = true;
                        }
                    break;
                 default:
                    // An unknown kind stops in debug builds. Otherwise the method returns false
                    // and nothing is started.
                    Debug.Fail( "Unhandled case!" );
                    break;
            }

            return bRet;
        }
       
        /// <summary>
        /// The counterpart of Attach. It stops the observation only while the handle is above zero,
        /// so calling it again on a stopped kind does nothing.
        /// </summary>
        void DetachLabelModuleObserver( LabelModuleObserverData obsData )
        {
            switch( obsData.ObserverType )
            {
                case   enumLabelModuleObserverType.Label:
                    if( SDKLabelModule != null && obsData.Handle > 0 )
                    {
                        SDKLabelModule.StopObservation(obsData.Handle);
                        // Setting the handle to 0 lets a later Attach, which needs handle <= 0,
                        // start this kind again.
                        obsData.Handle = 0; 
                    }                
                    break;
                case   enumLabelModuleObserverType.ValidEnumItemList:
                case   enumLabelModuleObserverType.EnumItemList:
                case   enumLabelModuleObserverType.Tooltip:
                case   enumLabelModuleObserverType.HelpFile:
                case   enumLabelModuleObserverType.HelpTopic:
                case   enumLabelModuleObserverType.CurrentEnumItem:
                    // Every kind except Label is stopped through ISDKLabelModule2, matching the
                    // interface that started it.
                    ISDKLabelModule2 ISDKLM = SDKLabelModule as ISDKLabelModule2;
                    if( ISDKLM != null && obsData.Handle > 0 )
                    {
                        ISDKLM.StopObservation(obsData.Handle);
                        obsData.Handle = 0;                            
                    }
                    break;
                 default:
                    Debug.Fail( "Unhandled case!" );
                    break;
            }
        }


        #region Initialzation-/Release Functions
        public override bool Initialize( IXPComponentManager pComponentManager, 
                                         ISDKManager pManager, 
                                         ISDKLabelModule pLabelModule, 
                                         String strLangID )
        {
            // The observations are retried only after the base reports success, since the Start
            // calls depend on the label module and language that the base holds.
            bool bRet = base.Initialize( pComponentManager, pManager, pLabelModule, strLangID );

            if( bRet )
            {
                // To not change the Hashtable while enumerating,
                // a cloned one is used as a temporary copy
                _bRequiredObserversAttached = true;
                // Hashtable.Clone is shallow, so the records in the copy are the same objects as
                // in the table. Handles set during the loop therefore land in the real entries.
                Hashtable tmp = (Hashtable)m_LabelModuleObserverList.Clone();
                foreach ( DictionaryEntry objDict in tmp)
                {            
                    LabelModuleObserverData LMOD = (LabelModuleObserverData)objDict.Value;
                    // Kinds that are already running count as attached. For example, with Label
                    // running and Tooltip failing to start, the flag ends up false.
                    if( LMOD.Handle <= 0 && !AttachLabelModuleObserver( LMOD ) )
                        _bRequiredObserversAttached = false;
                }
            }

            // Returns the base result only. A failed attach shows in RequiredObserversAttached,
            // not in this value.
            return bRet;
        }

        public override void Release()
        {
            // Enumerating the live table is fine here, because Detach only changes the records,
            // never the table.
            foreach ( DictionaryEntry objDict in m_LabelModuleObserverList)
            {            
                LabelModuleObserverData LMOD = (LabelModuleObserverData)objDict.Value;
                DetachLabelModuleObserver( LMOD );
            }

            // After clearing, a later Initialize has no kinds left to reattach, so any kinds
            // needed afterwards must be added again.
            m_LabelModuleObserverList.Clear();
            base.Release();
        }

        /// <summary>
        /// The base is called first, so any language state it updates is in place before the
        /// observations restart.
        /// </summary>
        public override void OnLanguageIDChange( String strLangID )
        {
            base.OnLanguageIDChange( strLangID );
            if( SDKLabelModule != null )
            {
                foreach ( DictionaryEntry objDict in m_LabelModuleObserverList)
                {            
                    LabelModuleObserverData LMOD = (LabelModuleObserverData)objDict.Value;
                    // Each kind is stopped and then started again with the current language. The
                    // Attach results are ignored, and RequiredObserversAttached is not updated.
                    DetachLabelModuleObserver( LMOD );
                    AttachLabelModuleObserver( LMOD );
                }
            }
        }
        #endregion

        #region Event member functions
        /// <summary>	
		/// Update function, will be called when a parameter attribute has changed.
		/// should be override if observable attributes types Long, double,...
		/// must be called from SDK part to update display.
		/// See Update(int hObserver, string bstrCurrentLabel) for string attributes.
		/// </summary>
		/// <param name="hObserver">	handle associated to special observer </param>
		/// <param name="varNewValue">	parameter's new value (attributs's new value)</param>
		/// <returns>	
		/// no return value.
		/// </returns>
		public override void Update(int hObserver, object  varNewValue)
        {
            // The Start calls pass each kind's int value as the observation argument. This cast
            // turns hObserver back into that kind for the callback.
            if( m_Callback != null )
                m_Callback.OnUpdate( m_VariableId, (enumLabelModuleObserverType)hObserver, varNewValue );
        }

        /// <summary>	
        /// Update function, will be called when a parameter string attribute has changed.
        /// should be override if observable attributes types string.
        /// must be called from SDK part to update display.
        /// </summary>
        /// <param name="hObserver">	handle associated to special observer </param>
        /// <param name="bstrCurrentLabel">	
        ///         parameter's new value (attributs's new value)</param>
        /// <returns>	
        /// no return value.
        /// </returns>
        public override void Update(int hObserver, string bstrCurrentLabel)
        {
            // String updates go to the same callback method as the object overload, with the same
            // variable id and kind cast.
            if( m_Callback != null )
                m_Callback.OnUpdate( m_VariableId, (enumLabelModuleObserverType)hObserver, bstrCurrentLabel );
        }
        #endregion
	}

}
