/*
 * Maps each attribute of one variable to its SDK observation handle, with 0 meaning not observed.
 * Attributes given before Initialize are only recorded, and Initialize starts their observations;
 * attributes added later start at once. The cookie handed to the SDK is the attribute's own value,
 * so Update casts hObserver back to the attribute when it forwards to the IXPObserverCallback.
 * Release stops each started observation before the base releases the wrappers.
 */
using System;
using System.Collections;
using SDKTYPELIBLib;

namespace VelmeVel
{
    /// <summary>
    /// Observes the listed attributes of one variable and passes each update to the callback as
    /// OnUpdate(variable id, attribute, value).
    /// </summary>
    public class CWSingleObserver : CWGenericObserver
    {
        private enumSDKAccessType m_enAccess;
        private string m_strVariable;
        private int m_iVariableId;
        /// <summary>
        /// attribute -> observation handle (0 while not observed)
        /// </summary>
        private Hashtable m_Attributes = new Hashtable();

        public CWSingleObserver(enumSDKAccessType enAccess, string strVariable, IXPObserverCallback pCallback,
                                int iVariableId, params enumSDKStdAttributeObserver[] listAttributes)
            : base(pCallback)
        {
            m_enAccess = enAccess;
            m_strVariable = strVariable;
            m_iVariableId = iVariableId;
            foreach (enumSDKStdAttributeObserver enAttribute in listAttributes)
                AddAttribute(enAttribute);
        }

        /// <summary>
        /// With no callback, both Update overloads drop every value, and the variable id is 0.
        /// </summary>
        public CWSingleObserver(enumSDKAccessType enAccess, string strVariable, params enumSDKStdAttributeObserver[] listAttributes)
            : this(enAccess, strVariable, null, 0, listAttributes)
        {
        }

        /// <summary>
        /// An attribute is observed once; once initialized the observation starts at once.
        /// </summary>
        protected bool AddAttribute(enumSDKStdAttributeObserver enAttribute)
        {
            if (m_Attributes.Contains(enAttribute))
                return false;

            m_Attributes.Add(enAttribute, 0);
            if (SDKManager != null)
                return StartObservation(enAttribute);
            return true;
        }

        private bool StartObservation(enumSDKStdAttributeObserver enAttribute)
        {
            int hObserver = 0;
            // The attribute's numeric value is the cookie that comes back as hObserver in Update.
            // A nonzero SDK result counts as failure and leaves the handle at 0, so a later
            // Initialize tries that attribute again.
            if (SDKManager.StartAttributeObservation(m_enAccess, m_strVariable, enAttribute, ObserverCallback, (int)enAttribute, out hObserver) != 0)
                return false;
            m_Attributes[enAttribute] = hObserver;
            return true;
        }

        public override bool Initialize(IXPComponentManager pComponentManager, ISDKManager pManager, ISDKLabelModule pLabelModule, string strLangID)
        {
            bool bRet = base.Initialize(pComponentManager, pManager, pLabelModule, strLangID);
            if (bRet && SDKManager != null)
            {
                // The keys are copied first because StartObservation writes into m_Attributes, and
                // a Hashtable's key enumeration throws once the table changes. A failed attribute
                // makes the result false, but the remaining attributes are still started.
                foreach (enumSDKStdAttributeObserver enAttribute in new ArrayList(m_Attributes.Keys))
                    if ((int)m_Attributes[enAttribute] == 0 && !StartObservation(enAttribute))
                        bRet = false;
            }
            return bRet;
        }

        public override void Release()
        {
            // Handles go back to 0, so a later Initialize starts these observations again.
            foreach (enumSDKStdAttributeObserver enAttribute in new ArrayList(m_Attributes.Keys))
            {
                int hObserver = (int)m_Attributes[enAttribute];
                if (hObserver != 0 && SDKManager != null)
                    SDKManager.StopAttributeObservation(hObserver);
                m_Attributes[enAttribute] = 0;
            }
            base.Release();
        }

        public override void Update(int hObserver, object varNewValue)
        {
            IXPObserverCallback callback = Callback as IXPObserverCallback;
            if (callback != null)
                callback.OnUpdate(m_iVariableId, (enumSDKStdAttributeObserver)hObserver, varNewValue);
        }

        public override void Update(int hObserver, string bstrCurrentLabel)
        {
            IXPObserverCallback callback = Callback as IXPObserverCallback;
            if (callback != null)
                callback.OnUpdate(m_iVariableId, (enumSDKStdAttributeObserver)hObserver, bstrCurrentLabel);
        }
    }
}
