/*
 * Declares the contracts between a component manager and its components. The manager is
 * initialized with an SDK manager, a label module and a language ID, and keeps components by name.
 * Each component is initialized with the manager as well. Both expose OnLanguageIDChange and
 * Release.
 */
using SDKTYPELIBLib;


namespace VelmeVel
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public interface IXPComponent
    {
        bool Initialize(IXPComponentManager pComponentManager, ISDKManager pManager, ISDKLabelModule pLabelModule, string strCurrentLanguage);
        void OnLanguageIDChange(string strLanguageID);
        void Release();
    }

    /// <summary>
    /// Unlike the other two interfaces here, this one carries no ComVisible(false) attribute.
    /// </summary>
    public interface IXPAsyncStatusCallback
    {
        /// <summary>
        /// This function is used to notify when an async operation is finished
        /// </summary>
        void OnAsyncResult(int AsyncObjectID, object Value, bool bSuccess);
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public interface IXPComponentManager
    {
        bool Initialize(ISDKManager pManager, ISDKLabelModule pLabelModule, string strLanguageID);
        void Release();
        void OnLanguageIDChange(string strLanguageID);
        bool AddComponent(string strComponentName, IXPComponent pNewObserver);
        bool RemoveComponent(string strComponentName);
        IXPComponent GetComponent(string strComponentName);
    }
}
