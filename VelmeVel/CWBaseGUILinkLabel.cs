/*
 * Binds a WinForms LinkLabel to an SDK label module, so that the link text, a help file name and a
 * help topic follow SDK variables in the current language and a click can open that help. The
 * constructor only stores references and builds the callback wrapper; Initialize must run before
 * anything is observed. Initialize attaches to the module, hooks the mouse events, registers a
 * tooltip and starts the observations. The module then reports values through
 * ISDKLabelModuleCB.Update, which stores the help file and topic for the click handler to build a
 * command line from. Release and OnLanguageIDChange tear observations down in step with
 * StartLabelObservation.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Diagnostics;

using SDKTYPELIBLib;

namespace VelmeVel
{
    /// <summary>
    /// Callback target for the SDK label module and owner of the LinkLabel's event handlers and its
    /// tooltip component.
    /// </summary>
    public class CWBaseGUILinkLabel : IXPComponent, ISDKLabelModuleCB
    {
        /// <summary>
        /// Identifiers passed when each observation starts; Update switches on the incoming handle
        /// as one of these values to route the reported text.
        /// </summary>
        private enum enumLabelModuleObserver
        {
            Label,
            HelpFile,
            HelpTopic,
        }

        /// <summary>
        /// Marks a module or observer handle as not held, so the stop and detach code can skip it.
        /// </summary>
        private const int _ciInvalidHandler = -1;
        public const string _cstrInitStringKeyHelpApplication = @"HelpApplication";
        public const string _cstrInitStringKeyHelpParameter = @"HelpParameter";

        public const string _cstrInitStringPatternHelpApplication = @"[HELPAPPLICATION]";
        public const string _cstrInitStringPatternHelpFilePathName = @"[HELPFILEPATHNAME]";
        public const string _cstrInitStringPatternHelpMenuId = @"[HELPMENUID]";
        public const string _cstrInitStringPatternHelpTopic = @"[HELPTOPIC]";
        public const string _cstrDefaultHelpApplication = @"IExplore.exe";
        public const string _strDefaultHelpMenuId = @"/Dummy";

        public const string _cstrAnchorsValueID = @"EQTOID"; // KEEP IT!
        public const string _cstrAnchorsValueTopic = @"EQTOHELPTOPIC"; // KEEP IT!
        public const string _cstrDefaultTopicSeparator = @"#"; // KEEP IT!
        private const string _cstrHelpParameterSeparator = "\\";

        public const string _cstrGlobalScope = "GLOBAL";
        private const string _cstrComponentIdToolTip = @"CWBaseGUIToolTip";
        private const string _cstrComponentIdLinkLabel = @"CWBaseGUILinkLabel";

        /// <summary>
        /// Greedy match keeps everything before the last underscore-digits suffix. For example
        /// "Speed_3 " becomes "Speed", and "A_1_2" becomes "A_1".
        /// </summary>
        private const string _cstrRegExpressionVariableIndex = @"^(.*)_\d+\s*$"; // removes the index at the end of sdk variables
        private const string _cstrRegReplacementVariableName = @"$1";

        private CWBaseSDKControl _ParentControl = null;
        private ISDKManager _SDKManager = null;
        private ISDKLabelModule _SDKLabelModule = null;
        /// <summary>
        /// Set by Attach in Initialize and passed to every start call; reset when the module is
        /// detached.
        /// </summary>
        private int _iLabelModuleHandle = _ciInvalidHandler;

        private string _strCurrentLanguage = string.Empty;
        private IXPComponentManager _ComponentManager = null;
        private string _strVariableNameForLabel = null;
        private string _strVariableNameForToolTip = null;

        /// <summary>
        /// Each observer handle is filled by the matching start call and reset to the invalid value
        /// once stopped, so a second stop does nothing.
        /// </summary>
        private int _iLabelObserverHandle = _ciInvalidHandler;
        private int _iHelpFileObserverHandle = _ciInvalidHandler;
        private int _iHelpTopicObserverHandle = _ciInvalidHandler;

        private CWBaseGUIToolTip _ctrlToolTip = null;
        private LinkLabel _ctrlLinkLabel = null;

        /// <summary>
        /// Written by the Update callbacks and read only when the link is clicked.
        /// </summary>
        private string _strHelpFileName = string.Empty;
        private string _strHelpTopic = string.Empty;

        /// <summary>
        /// Built in the constructor and handed to Attach, so callbacks can reach this instance
        /// before Initialize finishes.
        /// </summary>
        private CSDKLabelModuleCBWrapper _SDKLabelModuleCBWrapper = null;

        private object _oSyncAccess = null;

        /// <summary>
        /// Throws only for a missing parent or link control; the variable names are stored
        /// unchecked and used later as observation keys.
        /// </summary>
        public CWBaseGUILinkLabel(
            CWBaseSDKControl ParentControl,
            LinkLabel ctrlLinkLabel,
            string strVariableNameForLabel,
            string strVariableNameForValue,
            string strVariableNameForToolTip)
        {
            if (ParentControl == null)
                throw new Exception("CWBaseGUILinkLabel doesn't make sense without reference to parent control\n");
            if (ctrlLinkLabel == null)
                throw new Exception("CWBaseGUILinkLabel doesn't make sense without referencing any control\n");

            _ParentControl = ParentControl;

            _ctrlLinkLabel = ctrlLinkLabel;
            _strVariableNameForLabel = strVariableNameForLabel;
            _strVariableNameForToolTip = strVariableNameForToolTip;

            _SDKLabelModuleCBWrapper = new CSDKLabelModuleCBWrapper(ParentControl, this);

            _oSyncAccess = new object();
        }

        public string LabelID
        {
            get { return _strVariableNameForLabel; }
        }

        /// <summary>
        /// Returns false after logging and calling Release if any step throws. A null label module
        /// is allowed: the control then works without attachment or observations.
        /// </summary>
        public virtual bool Initialize(
            IXPComponentManager pComponentManager,
            ISDKManager pManager,
            ISDKLabelModule pLabelModule,
            string strCurrentLanguage)
        {
            bool bResult = false;
            try
            {
                _SDKManager = pManager;

                _ComponentManager = pComponentManager;
                _strCurrentLanguage = strCurrentLanguage;

                _SDKLabelModule = pLabelModule;
                if (_SDKLabelModule != null)
                    _iLabelModuleHandle = _SDKLabelModule.Attach(_SDKLabelModuleCBWrapper, _cstrComponentIdLinkLabel);

                _ctrlLinkLabel.MouseHover += new EventHandler(_ctrlLinkLabel_MouseHover);
                _ctrlLinkLabel.MouseLeave += new EventHandler(_ctrlLinkLabel_MouseLeave);
                _ctrlLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(_ctrlLinkLabel_LinkClicked);

                // Applies the system menu font to the link; a failure here is logged but does not
                // stop initialization.
                API.NONCLIENTMETRICS metrics = new API.NONCLIENTMETRICS();
                metrics.cbSize = Marshal.SizeOf(typeof(API.NONCLIENTMETRICS));
                try
                {
                    if (API.SystemParametersInfo(API.SPI_GETNONCLIENTMETRICS, 
                        metrics.cbSize,
                        ref metrics, 0))
                        _ctrlLinkLabel.Font = Font.FromLogFont(metrics.lfMenuFont);
                }
                catch (Exception e)
                {
                    CWLog.Log(string.Format("exception: {0}", e.ToString()));
                }
                // The tooltip is registered under a fixed component id, and Release removes it
                // under the same id.
                _ctrlToolTip = new CWBaseGUIToolTip(_ParentControl, _strVariableNameForLabel, _strVariableNameForToolTip);
                if (_ComponentManager != null)
                    _ComponentManager.AddComponent(_cstrComponentIdToolTip, _ctrlToolTip);

                // Must follow Attach, because every observation uses the module handle it
                // returned.
                StartLabelObservation();

                bResult = true;
            }
            catch (Exception e)
            {
                CWLog.Log(string.Format("exception: {0}", e.ToString()));
                Release();
            }

            return (bResult);
        }

        /// <summary>
        /// Detaches from the module first so no callback arrives while the wrapper is disposed and
        /// the control references are cleared. It can be called after a partial Initialize because
        /// each step checks for null.
        /// </summary>
        public virtual void Release()
        {
            ((ISDKLabelModuleCB)this).ReleaseLabelModule();

            if (_SDKLabelModuleCBWrapper != null)
            {
                _SDKLabelModuleCBWrapper.Dispose();
                _SDKLabelModuleCBWrapper = null;
            }

            if (_ctrlLinkLabel != null)
            {
                // Removing a new delegate works because delegates to the same method on the same
                // instance compare equal.
                _ctrlLinkLabel.MouseHover -= new EventHandler(_ctrlLinkLabel_MouseHover);
                _ctrlLinkLabel.MouseLeave -= new EventHandler(_ctrlLinkLabel_MouseLeave);
                _ctrlLinkLabel.LinkClicked -= new LinkLabelLinkClickedEventHandler(_ctrlLinkLabel_LinkClicked);
                _ctrlLinkLabel = null;
            }

            if (_ctrlToolTip != null)
            {
                if (_ComponentManager != null)
                    _ComponentManager.RemoveComponent(_cstrComponentIdToolTip);

                _ctrlToolTip = null;
            }

            _SDKManager = null;
            _ComponentManager = null;

            _oSyncAccess = null;
        }

        /// <summary>
        /// Restarting the observations makes the module report label, help file and topic again in
        /// the new language.
        /// </summary>
        public virtual void OnLanguageIDChange(string strLangID)
        {
            StopLabelObservation();
            _strCurrentLanguage = strLangID;
            StartLabelObservation();
        }

        /// <summary>
        /// Shows the tooltip anchored to the link while the mouse rests on it.
        /// </summary>
        private void _ctrlLinkLabel_MouseHover(object sender, EventArgs e)
        {
            if (_ctrlToolTip != null)
                _ctrlToolTip.ActivateToolTip(_ctrlLinkLabel, true);
        }

        private void _ctrlLinkLabel_MouseLeave(object sender, EventArgs e)
        {
            if (_ctrlToolTip != null)
                _ctrlToolTip.ActivateToolTip(null, false);
        }

        /// <summary>
        /// Launches help only when the SDK manager allows private dialogs; in every case the link
        /// is then marked visited.
        /// </summary>
        private void _ctrlLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            lock (_oSyncAccess)
            {
                bool bShowPrivateMMI = false;
                if (_SDKManager is ISDKUserInteraction)
                    bShowPrivateMMI = ((ISDKUserInteraction)_SDKManager).PrivateDialogEnabled();
                if (bShowPrivateMMI)
                {
                    // A configured HelpApplication may contain the application placeholder, which
                    // is swapped for the default browser name; with no setting the default is used
                    // directly.
                    string strProgram = _ParentControl.GetInitParameter(CWBaseGUILinkLabel._cstrInitStringKeyHelpApplication);
                    if (strProgram != null)
                        strProgram = strProgram.Replace(_cstrInitStringPatternHelpApplication, _cstrDefaultHelpApplication);
                    else
                        strProgram = _cstrDefaultHelpApplication;

                    string strArgument = string.Empty;
                    string strHelpPath = string.Empty;
                    if (_SDKManager != null)
                    {
                        ISDKDDInformation ddInformation = _SDKManager.DDInformation;
                        if (ddInformation != null)
                            strHelpPath = ddInformation.DataPath;
                    }
                    // append file name
                    string strHelpPathFileName = string.Empty;
                    // Joins the SDK data path and the observed help file name with a backslash, or
                    // uses the bare file name if no data path is known.
                    if (strHelpPath != string.Empty)
                        strHelpPathFileName = strHelpPath + @"\" + _strHelpFileName;
                    else
                        strHelpPathFileName = _strHelpFileName;

                    // form complete URL
                    if (_strHelpTopic == string.Empty)
                        strArgument = strHelpPathFileName;
                    else
                    {
                        // A configured HelpParameter is a template whose file, menu id and topic
                        // placeholders are filled in. Without one, the argument becomes
                        // file#topic.
                        strArgument = _ParentControl.GetInitParameter(CWBaseGUILinkLabel._cstrInitStringKeyHelpParameter);
                        if (strArgument != null)
                        {
                            strArgument = strArgument.Replace(_cstrInitStringPatternHelpFilePathName, strHelpPathFileName);
                            strArgument = strArgument.Replace(_cstrInitStringPatternHelpMenuId, _strDefaultHelpMenuId);
                            strArgument = strArgument.Replace(_cstrInitStringPatternHelpTopic, _strHelpTopic);
                        }
                        else
                        {
                            // form the URL: filename#topic
                            // remove the index from the SDK variable, so only the real name is left
                            string strArgumentTopic = Regex.Replace(_strHelpTopic, _cstrRegExpressionVariableIndex, _cstrRegReplacementVariableName);
                            // For example, data path "Data", file "help.htm" and topic "Speed_3"
                            // give "Data\help.htm#Speed".
                            strArgument = strHelpPathFileName + _cstrDefaultTopicSeparator + strArgumentTopic;
                        }
                    }

                    if (strArgument != string.Empty)
                    {
                        try
                        {
                            Process process;
                            // An empty configured program starts the argument itself, which relies
                            // on the shell's file association.
                            if (strProgram != string.Empty)
                                process = Process.Start(strProgram, strArgument);
                            else
                                process = Process.Start(strArgument);
                            // The Process object is disposed right away; the started program keeps
                            // running on its own.
                            if (process != null)
                                process.Dispose();
                        }
                        catch (Exception ex)
                        {
                            // Launch failures are logged and, if the manager supports user
                            // interaction, shown as an error message under this component's id.
                            CWLog.Log(string.Format("exception: {0}", ex.ToString()));
                            if (_SDKManager is ISDKUserInteraction)
                                ((ISDKUserInteraction)_SDKManager).ErrorMessage(_cstrComponentIdLinkLabel, ex.ToString());
                        }
                    }
                }
                _ctrlLinkLabel.LinkVisited = true;
            }
        }
        #region ISDKLabelModuleCB Members

        /// <summary>
        /// Stops all observations before detaching, then clears the module so later stop or release
        /// calls skip it.
        /// </summary>
        void ISDKLabelModuleCB.ReleaseLabelModule()
        {
            if (_SDKLabelModule != null)
            {
                StopLabelObservation();
                _SDKLabelModule.Detach(_iLabelModuleHandle);
                _iLabelModuleHandle = _ciInvalidHandler;
                _SDKLabelModule = null;
            }
        }

        /// <summary>
        /// Label text is passed through UpdateLabel before it is shown; help file and topic are
        /// only stored for the next click.
        /// </summary>
        void ISDKLabelModuleCB.Update(
            int hHandle,
            string strCurrentLabel)
        {
            switch ((enumLabelModuleObserver)hHandle)
            {
                case CWBaseGUILinkLabel.enumLabelModuleObserver.Label:
                    UpdateLabel(ref strCurrentLabel);
                    _ctrlLinkLabel.Text = strCurrentLabel;
                    break;
                case CWBaseGUILinkLabel.enumLabelModuleObserver.HelpFile:
                    _strHelpFileName = strCurrentLabel;
                    break;
                case CWBaseGUILinkLabel.enumLabelModuleObserver.HelpTopic:
                    _strHelpTopic = strCurrentLabel;
                    break;
                default:
                    Debug.Assert(false);
                    break;
            }
        }

        #endregion

        /// <summary>
        /// A null label becomes empty and a non-empty label gains a trailing colon, so "Name"
        /// becomes "Name:". Derived classes can override this to change the displayed text.
        /// </summary>
        public virtual void UpdateLabel(
            ref string label)
        {
            if (label == null)
                label = string.Empty;
            if (label != string.Empty)
                label = label + @":";
        }

        /// <summary>
        /// The label and the help topic are both keyed by the label variable in global scope and
        /// the current language. The help file depends only on the language.
        /// </summary>
        private void StartLabelObservation()
        {
            if (_SDKLabelModule != null)
            {
                _SDKLabelModule.StartLabelObservation(
                    _iLabelModuleHandle,
                    enumSDKAccessType.enumSDKAccessGlobal,
                    _strVariableNameForLabel,
                    _strCurrentLanguage,
                    _cstrGlobalScope,
                    (int)CWBaseGUILinkLabel.enumLabelModuleObserver.Label,
                    out _iLabelObserverHandle);

                // get help filename and topic
                ISDKLabelModule2 pSDKLabelModule2 = _SDKLabelModule as ISDKLabelModule2;
                if (pSDKLabelModule2 != null)
                {
                    pSDKLabelModule2.StartHelpFileObservation(
                        _iLabelModuleHandle,
                        _strCurrentLanguage,
                        (int)CWBaseGUILinkLabel.enumLabelModuleObserver.HelpFile,
                        out _iHelpFileObserverHandle);

                    pSDKLabelModule2.StartHelpTopicObservation(
                        _iLabelModuleHandle,
                        enumSDKAccessType.enumSDKAccessGlobal,
                        _strVariableNameForLabel,
                        _strCurrentLanguage,
                        _cstrGlobalScope,
                        (int)CWBaseGUILinkLabel.enumLabelModuleObserver.HelpTopic,
                        out _iHelpTopicObserverHandle);
                }
                else
                {
                    // fallback - set relevant variables
                    _strHelpFileName = string.Empty;
                    // Without the extended interface the help file stays empty and the label
                    // variable name itself is used as the topic.
                    _strHelpTopic = _strVariableNameForLabel;
                }
            }
        }

        /// <summary>
        /// Stops each observer still held and invalidates its handle, which lets both
        /// OnLanguageIDChange and ReleaseLabelModule call this safely in sequence.
        /// </summary>
        private void StopLabelObservation()
        {
            if (_SDKLabelModule != null)
            {
                if (_iLabelObserverHandle != _ciInvalidHandler)
                {
                    _SDKLabelModule.StopObservation(_iLabelObserverHandle);
                    _iLabelObserverHandle = _ciInvalidHandler;
                }
                if (_iHelpFileObserverHandle != _ciInvalidHandler)
                {
                    _SDKLabelModule.StopObservation(_iHelpFileObserverHandle);
                    _iHelpFileObserverHandle = _ciInvalidHandler;
                }
                if (_iHelpTopicObserverHandle != _ciInvalidHandler)
                {
                    _SDKLabelModule.StopObservation(_iHelpTopicObserverHandle);
                    _iHelpTopicObserverHandle = _ciInvalidHandler;
                }
            }
        }
    }
}
