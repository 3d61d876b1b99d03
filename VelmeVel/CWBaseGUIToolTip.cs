/*
 * Observes the tooltip text of one variable through the label module and shows it on a control
 * while activated. Initialize attaches to the label module and starts the observation. Update
 * callbacks only store the text, and ActivateToolTip shows whatever was last stored. A language
 * change restarts the observation, and Release stops it, detaches and disposes the callback
 * wrapper.
 */
using System;
using System.Windows.Forms;
using SDKTYPELIBLib;

namespace VelmeVel
{
    /// <summary>
    /// The tooltip of a link label: observes the tooltip text of the tooltip variable (or of the
    /// label variable when none is given) and shows it while activated.
    /// </summary>
    public class CWBaseGUIToolTip : IXPComponent, ISDKLabelModuleCB
    {
        /// <summary>
        /// Marks a label module handle or observer handle that is not held.
        /// </summary>
        private const int _ciInvalidHandler = -1;
        private const string _cstrComponentIdToolTip = @"CWBaseGUIToolTip";

        private CWBaseSDKControl _ParentControl = null;
        private string _strVariableNameForToolTip = null;
        private ISDKLabelModule _SDKLabelModule = null;
        private int _iLabelModuleHandle = _ciInvalidHandler;
        private int _iTooltipObserverHandle = _ciInvalidHandler;
        private string _strCurrentLanguage = string.Empty;
        private string _strToolTip = string.Empty;
        private ToolTip _ToolTip = new ToolTip();
        private CSDKLabelModuleCBWrapper _SDKLabelModuleCBWrapper = null;

        public CWBaseGUIToolTip(CWBaseSDKControl ParentControl, string strVariableNameForLabel, string strVariableNameForToolTip)
        {
            _ParentControl = ParentControl;
            // An empty or null tooltip variable falls back to the label variable, so a link label
            // with only a label variable still gets a tooltip.
            _strVariableNameForToolTip = (strVariableNameForToolTip != null && strVariableNameForToolTip != string.Empty)
                ? strVariableNameForToolTip : strVariableNameForLabel;
            _SDKLabelModuleCBWrapper = new CSDKLabelModuleCBWrapper(ParentControl, this);
        }

        /// <summary>
        /// Shows the tooltip text on ctrl, or hides it when bActivate is false.
        /// </summary>
        public void ActivateToolTip(Control ctrl, bool bActivate)
        {
            // Shows the text stored by the last Update, which may still be empty if no update has
            // arrived yet.
            if (bActivate && ctrl != null)
            {
                _ToolTip.SetToolTip(ctrl, _strToolTip);
                _ToolTip.Active = true;
            }
            else
                _ToolTip.Active = false;
        }

        /// <summary>
        /// Returns true even when no label module is given. In that case the handle stays invalid
        /// and no observation starts.
        /// </summary>
        public bool Initialize(IXPComponentManager pComponentManager, ISDKManager pManager, ISDKLabelModule pLabelModule, string strCurrentLanguage)
        {
            _strCurrentLanguage = strCurrentLanguage;
            _SDKLabelModule = pLabelModule;
            if (_SDKLabelModule != null)
                _iLabelModuleHandle = _SDKLabelModule.Attach(_SDKLabelModuleCBWrapper, _cstrComponentIdToolTip);
            StartObservation();
            return true;
        }

        /// <summary>
        /// The observation is bound to a language, so it is stopped and started again with the new
        /// one.
        /// </summary>
        public void OnLanguageIDChange(string strLanguageID)
        {
            StopObservation();
            _strCurrentLanguage = strLanguageID;
            StartObservation();
        }

        /// <summary>
        /// Stops the observation and detaches before the wrapper is disposed, so the label module
        /// holds no handle to a disposed callback.
        /// </summary>
        public void Release()
        {
            ((ISDKLabelModuleCB)this).ReleaseLabelModule();
            if (_SDKLabelModuleCBWrapper != null)
            {
                _SDKLabelModuleCBWrapper.Dispose();
                _SDKLabelModuleCBWrapper = null;
            }
            _ToolTip.Active = false;
        }

        private void StartObservation()
        {
            // Only a label module that also implements ISDKLabelModule2 offers tooltip
            // observation. With any other module, the tooltip text stays empty.
            ISDKLabelModule2 pSDKLabelModule2 = _SDKLabelModule as ISDKLabelModule2;
            if (pSDKLabelModule2 != null && _strVariableNameForToolTip != null)
                pSDKLabelModule2.StartTooltipObservation(_iLabelModuleHandle, enumSDKAccessType.enumSDKAccessGlobal,
                    _strVariableNameForToolTip, _strCurrentLanguage, CWBaseGUILinkLabel._cstrGlobalScope, 0, out _iTooltipObserverHandle);
        }

        private void StopObservation()
        {
            // The handle guard lets StopObservation be called when nothing is observed, for
            // example twice or before the start.
            if (_SDKLabelModule != null && _iTooltipObserverHandle != _ciInvalidHandler)
            {
                _SDKLabelModule.StopObservation(_iTooltipObserverHandle);
                _iTooltipObserverHandle = _ciInvalidHandler;
            }
        }

        /// <summary>
        /// Only stores the text. A tooltip already shown keeps the old text until ActivateToolTip
        /// is called again.
        /// </summary>
        void ISDKLabelModuleCB.Update(int hHandle, string strCurrentLabel)
        {
            _strToolTip = strCurrentLabel == null ? string.Empty : strCurrentLabel;
        }

        void ISDKLabelModuleCB.ReleaseLabelModule()
        {
            // Clearing the module makes a second release do nothing.
            if (_SDKLabelModule != null)
            {
                StopObservation();
                _SDKLabelModule.Detach(_iLabelModuleHandle);
                _iLabelModuleHandle = _ciInvalidHandler;
                _SDKLabelModule = null;
            }
        }
    }
}
