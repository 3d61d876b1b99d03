/*
 * Declares, hidden from COM, an enumeration of label-module attributes and two callback interfaces
 * whose OnUpdate gets a variable number, which attribute changed and its new value.
 */
using System.Windows.Forms;
using SDKTYPELIBLib;

namespace VelmeVel
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum enumLabelModuleObserverType
    {
        Label,
        ValidEnumItemList,
        EnumItemList,
        Tooltip,
        HelpFile,
        HelpTopic,
        CurrentEnumItem
    };

    [System.Runtime.InteropServices.ComVisible(false)]
    public interface IXPObserverCallback
    {
        void OnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue);
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public interface IXPLabelModuleObserverCallback
    {
        /// <summary>
        /// Same shape as IXPObserverCallback, but the changed attribute is named by the enumeration
        /// above.
        /// </summary>
        void OnUpdate(int iVariable, enumLabelModuleObserverType enObserver, object newValue);

    }
}
