// Stand-in for the frame application's COM type library SDKTYPELIBLib (not available here):
// the interfaces and enums written from their callers only. Where the callers spell one concept
// in several ways, the other spellings are aliases of the same value.
using System;

namespace SDKTYPELIBLib
{
    #region enums
    public enum enumSDKAccessType
    {
        // the device's online values
        SA_READ = 1,
        sdkAccessRead = SA_READ,
        enumSDKAccessType_Read = SA_READ,
        // the DTM's offline data set
        SA_WRITE = 2,
        sdkAccessWrite = SA_WRITE,
        enumSdkAccess_DTM = SA_WRITE,
        enum_ReadSDKVariable = SA_WRITE,
        SDK_CONSTRUCTOR_ACCESS = SA_WRITE,
        enumSDKAccessRuntime = SA_WRITE,
        eSDKAccessType_Put = SA_WRITE,
        READANDWRITE = SA_WRITE,
        enumSDKAccessType_ReadWrite = SA_WRITE,
        // module texts only
        enumSDKAccessGlobal = 3,
        SDK_ACCESS_SDKVARIABLE = enumSDKAccessGlobal,
        SDKAccessType_AlwaysWriteable = enumSDKAccessGlobal
    }

    public enum enumSDKStdAttributeObserver
    {
        enValue = 1,
        SDK_OBS_UPDATED = enValue,
        enumSdkAttribute_Value = enValue,
        enum_StdAttributeDataReadActual = enValue,
        soValue = enValue,
        sdkObjectValue = enValue,
        ATTR_OBSERVER_WRITE_READ_VALUE = enValue,
        enLabel = 2,
        enumSdkAttribute_Label = enLabel,
        enum_StdAttributeLabel = enLabel,
        OF_LABEL_STRING = enLabel,
        XPObvLabel = enLabel,
        enValidity = 3,
        enumSdkAttribute_Validity = enValidity,
        enum_StdAttributeValid = enValidity,
        ATTR_OBSERVER_ACCESSIBLE = enValidity,
        enHandling = 4,
        // the 2-D [n,3] menu array of a menu object
        XPObvMenuObject = 5,
        enumSdkAttribute_Help = XPObvMenuObject,
        ATTR_OBSERVER_SUBMENU_SDKVAR = XPObvMenuObject,
        enum_StdAttributeDataType = 6,
        ATTR_OBSERVER_DATA_TYPE = enum_StdAttributeDataType,
        enum_StdAttributeUnitString = 7,
        ATTR_OBSERVER_DATA_UNIT = enum_StdAttributeUnitString,
        enum_StdAttributeFormatString = 8,
        ATTR_OBSERVER_DATA_FORMAT_STRING = enum_StdAttributeFormatString,
        ATTR_OBSERVER_RANGE_SOURCE_SDKVAR = 9,
        ATTR_OBSERVER_CALLBACK_SOURCE_SDKVAR = 10,
        ATTR_OBSERVER_DATA_CONST_TYPE = 11
    }

    public enum enumSDKAsyncStatus
    {
        enumSdkAsync_Ready = 0,
        Started = enumSdkAsync_Ready,
        eSDKAsyncStatus_Wait = enumSdkAsync_Ready,
        enumSdkAsync_Success = 1,
        Finished = enumSdkAsync_Success,
        eSDKAsyncStatus_Success = enumSdkAsync_Success,
        enumSdkAsync_Error = 2,
        Failed = enumSdkAsync_Error,
        eSDKAsyncStatus_Error = enumSdkAsync_Error,
        enumSdkAsync_Warning = 3,
        FinishedWithoutMeasurement = enumSdkAsync_Warning,
        enumSdkAsync_InValid = 4,
        Cancelled = enumSdkAsync_InValid,
        eSDKAsyncStatus_Stopped = enumSdkAsync_InValid,
        enumSdkAsync_Finished = 5,
        Reloaded = enumSdkAsync_Finished,
        eSDKAsyncStatus_Timeout = enumSdkAsync_Finished
    }

    public enum enumSDKVariableType
    {
        SDK_VARIABLE_TYPE_UNKNOWN = 0,
        SDK_VARIABLE_TYPE_INTEGER_S8,
        SDK_VARIABLE_TYPE_INTEGER_S16,
        SDK_VARIABLE_TYPE_INTEGER_S32,
        SDK_VARIABLE_TYPE_INTEGER_S64,
        SDK_VARIABLE_TYPE_INTEGER_S8W,
        SDK_VARIABLE_TYPE_INTEGER_S16W,
        SDK_VARIABLE_TYPE_INTEGER_S32W,
        SDK_VARIABLE_TYPE_INTEGER_S64W,
        SDK_VARIABLE_TYPE_UNSIGNED_U8,
        SDK_VARIABLE_TYPE_UNSIGNED_U16,
        SDK_VARIABLE_TYPE_UNSIGNED_U32,
        SDK_VARIABLE_TYPE_UNSIGNED_U64,
        SDK_VARIABLE_TYPE_UNSIGNED_U8W,
        SDK_VARIABLE_TYPE_UNSIGNED_U16W,
        SDK_VARIABLE_TYPE_UNSIGNED_U32W,
        SDK_VARIABLE_TYPE_UNSIGNED_U64W,
        SDK_VARIABLE_TYPE_UNSIGNED_UX,
        SDK_VARIABLE_TYPE_FLOAT,
        SDK_VARIABLE_TYPE_EDD_FLOAT,
        SDK_VARIABLE_TYPE_ENUMERATED,
        SDK_VARIABLE_TYPE_BIT_ENUMERATED,
        SDK_VARIABLE_TYPE_ENUMERATED_BIT,
        SDK_VARIABLE_TYPE_INDEX,
        SDK_VARIABLE_TYPE_ASCII,
        SDK_VARIABLE_TYPE_VISIBLE_STRING,
        SDK_VARIABLE_TYPE_OCTET_STRING,
        SDK_VARIABLE_TYPE_BOOLEAN_T,
        SDK_VARIABLE_TYPE_DATA_AND_TIME,
        SDK_VARIABLE_TYPE_EDD_DATE,
        SDK_VARIABLE_TYPE_EDD_DATE_AND_TIME,
        SDK_VARIABLE_TYPE_TIME,
        SDK_VARIABLE_TYPE_TIME_VALUE,
        SDK_VARIABLE_TYPE_ANALOG_SIGNAL,
        SDK_VARIABLE_TYPE_ERROR,
        SDK_VARIABLE_TYPE_EVENT,
        // the kinds that need an item-list lookup
        enum_Enum = SDK_VARIABLE_TYPE_ENUMERATED,
        SDK_ENUM = SDK_VARIABLE_TYPE_ENUMERATED,
        enum_Bitenum = SDK_VARIABLE_TYPE_BIT_ENUMERATED,
        SDK_ENUM_RWCAST = SDK_VARIABLE_TYPE_BIT_ENUMERATED,
        enum_BinaryEnum = SDK_VARIABLE_TYPE_ENUMERATED_BIT,
        SDK_CONSTENUM = SDK_VARIABLE_TYPE_ENUMERATED_BIT,
        enum_UnicodeBitenum = 100,
        SDK_CONSTENUM_RWCAST = enum_UnicodeBitenum
    }

    public enum enumSDKConnectionState
    {
        DISCONNECTED = 0,
        ONLINE = 1,
        Online = ONLINE,
        enConnConnected = ONLINE,
        OFFLINE = 2
    }

    public enum enumSDKQueryDisconnectResult
    {
        sdkQueryDisconnectAllow = 0,
        sdkDisconnectDone = sdkQueryDisconnectAllow,
        sdkQueryDisconnectForbid = 1,
        sdkDisconnectModuleDenied = sdkQueryDisconnectForbid
    }

    public enum enumSDKMessageBoxTypes
    {
        SDK_MSGBOX_INFORMATION = 0,
        enumSDKMessageBoxTypeInformation = SDK_MSGBOX_INFORMATION
    }

    public enum enumSDKMessageBoxButtonGroup
    {
        SDK_MSGBOX_BUTTON_OK = 0,
        enumSDKMessageBoxButtonGroupOk = SDK_MSGBOX_BUTTON_OK
    }

    public enum enumSDKMessageBoxButton
    {
        SDK_MSGBOX_BUTTON_NONE = 0,
        enumSDKMessageBoxButton1 = 1
    }

    public enum enumPanelVariableVarieties
    {
        VARIABLE = 0,
        APP_FUNCTION = 1,
        APP_MENU = 2
    }
    #endregion

    #region interfaces
    public interface ISDKDDObjectID
    {
    }

    public interface ISDKAsyncStatus
    {
        object WorkerData { get; set; }
        object Result { get; set; }
        object OwnerData { get; set; }
        string ErrorInformation { get; set; }
        enumSDKAsyncStatus Status { get; set; }
    }

    public interface ISDKProcessing
    {
        void StartMenu(ISDKDDObjectID pMenu, ISDKAsyncStatus pStatus);
        void EnterMenuObject(ISDKDDObjectID pMenu, ISDKDDObjectID pObject, ISDKAsyncStatus pStatus);
        void ExecuteMenuObject(ISDKDDObjectID pMenu, ISDKDDObjectID pObject, object varValue, ISDKAsyncStatus pStatus);
        void ExitMenuObject(ISDKDDObjectID pMenu, ISDKDDObjectID pObject, ISDKAsyncStatus pStatus);
        void ExitMenu(ISDKDDObjectID pMenu, ISDKAsyncStatus pStatus);
    }

    public interface ISDKDDInformation
    {
        string DataPath { get; }
        int DeviceVersion { get; }
        int ManufacturerID { get; }
        int DeviceID { get; }
        string DDLVersion { get; }
    }

    public interface ISDKDDInformation2 : ISDKDDInformation
    {
        string DtmDescription { get; }
    }

    public interface ISDKManager
    {
        ISDKDDInformation DDInformation { get; }
        ISDKProcessing DDProcessing { get; }
        ISDKDDObjectID GetObjectID(enumSDKAccessType enAccess, string strName);
        void LockGUI();
        void UnlockGUI();
        // Observation of a variable's attribute: no line of the first commit names it; the
        // observers written beside it (VelmeVel.CWGenericObserver) call it. The callback gets
        // lCookie as its handle.
        int StartAttributeObservation(enumSDKAccessType enAccess, string strVariable, enumSDKStdAttributeObserver enAttribute, ISDKObserverCallback pCallback, int lCookie, out int hObserver);
        void StopAttributeObservation(int hObserver);
    }

    public interface ISDKUserInteraction
    {
        bool PrivateDialogEnabled();
        void ErrorMessage(string strTitle, string strText);
        enumSDKMessageBoxButton MessageBox(string strTitle, string strText, enumSDKMessageBoxTypes enType,
            enumSDKMessageBoxButtonGroup enButtons, enumSDKMessageBoxButton enDefault);
    }

    public interface ISDKObserverCallback
    {
        void Update(int hObserver, object varNewValue);
    }

    public interface ISDKLabelModuleCB
    {
        void Update(int hHandle, string bstrCurrentLabel);
        void ReleaseLabelModule();
    }

    public interface ISDKLabelModule
    {
        int Attach(ISDKLabelModuleCB pCallback, string strComponentID);
        void Detach(int hLabelModule);
        int StartLabelObservation(int hLabelModule, enumSDKAccessType enAccess, string strVariable, string strLanguage, string strScope, int lCookie, out int hObserver);
        void StopObservation(int hObserver);
    }

    public interface ISDKLabelModule2 : ISDKLabelModule
    {
        int StartEnumListObservation(int hLabelModule, enumSDKAccessType enAccess, string strVariable, string strLanguage, string strScope, int lCookie, out int hObserver);
        int StartValidEnumListObservation(int hLabelModule, enumSDKAccessType enAccess, string strVariable, string strLanguage, string strScope, bool bValue, int lCookie, out int hObserver);
        int StartTooltipObservation(int hLabelModule, enumSDKAccessType enAccess, string strVariable, string strLanguage, string strScope, int lCookie, out int hObserver);
        int StartHelpFileObservation(int hLabelModule, string strLanguage, int lCookie, out int hObserver);
        int StartHelpTopicObservation(int hLabelModule, enumSDKAccessType enAccess, string strVariable, string strLanguage, string strScope, int lCookie, out int hObserver);
        int StartCurrentEnumItemObservation(int hLabelModule, enumSDKAccessType enAccess, string strVariable, string strLanguage, string strScope, bool bValue, int lCookie, out int hObserver);
    }

    public interface ISDKModule
    {
        void OnConnectionStatusChange(string strBusID, enumSDKConnectionState enStatus);
        void UnlockGUI();
        enumSDKQueryDisconnectResult QueryDestroyModule(string strModuleID);
        void Disconnect();
        void SetPersistentData(object varData);
        enumSDKQueryDisconnectResult QueryDisconnect();
        bool OnIdle(int lCount);
        bool OnPrint(ref object varPrintData, int lType);
        object GetModuleKey();
        void Initialize(string strModuleID, int lFunctionId, string strInitialization, ISDKManager pSDKManager);
        object GetPersistentData();
        void OnLanguageIDChange(string strNewLanguageID);
        bool OnFdtPrint(ref string strXmlDocument);
        void LockGUI();
    }
    #endregion
}
