using System;
using System.Collections;
using System.Windows.Forms;
using SDKTYPELIBLib;
using VelmeVel;
using CWGuiControls.Classes;

namespace CWGuiControls.GenericControl
{
    /// <summary>
    /// A Base* control: the container (or the display it sits in) hands it the component
    /// manager once the host has initialized the container.
    /// </summary>
    internal interface IGenericControl
    {
        void Attach(BaseContainerControl container, IXPComponentManager componentManager);
    }

    /// <summary>
    /// One item of an item list "n=text|n=text".
    /// </summary>
    internal class EnumItem
    {
        private int m_iKey;
        private string m_strText;

        public EnumItem(int iKey, string strText)
        {
            m_iKey = iKey;
            m_strText = strText;
        }

        public int Key
        {
            get { return m_iKey; }
        }

        public string Text
        {
            get { return m_strText; }
        }

        /// <summary>
        /// The text, as a combo box shows its items.
        /// </summary>
        public override string ToString()
        {
            return m_strText;
        }

        /// <summary>
        /// The items of a list "n=text|n=text" in their order; parts without a numeric key are
        /// left out.
        /// </summary>
        public static ArrayList Parse(object list)
        {
            ArrayList items = new ArrayList();
            string strList = list as string;
            if (strList == null || strList.Length == 0)
                return items;

            foreach (string strPart in strList.Split('|'))
            {
                int iPos = strPart.IndexOf('=');
                int iKey;
                if (iPos > 0 && int.TryParse(strPart.Substring(0, iPos).Trim(), out iKey))
                    items.Add(new EnumItem(iKey, strPart.Substring(iPos + 1)));
            }
            return items;
        }

        /// <summary>
        /// The text of the item with the key, or null.
        /// </summary>
        public static string Find(ArrayList items, int iKey)
        {
            foreach (EnumItem item in items)
                if (item.Key == iKey)
                    return item.Text;
            return null;
        }
    }

    /// <summary>
    /// The observations of one Base* control: each is a component of the container's component
    /// manager under its own id, and its updates reach the control through the two delegates on
    /// the container's thread. Release removes them all.
    /// </summary>
    internal class GenericControlLink
    {
        private BaseContainerControl m_Container = null;
        private IXPComponentManager m_ComponentManager = null;
        private ObserverCallbackHelper m_Callback = null;
        private ArrayList m_ComponentNames = new ArrayList();

        public GenericControlLink(BaseContainerControl container, IXPComponentManager componentManager,
                                  OnObserverUpdateDelegate onValueUpdate, OnLabelObserverUpdateDelegate onLabelUpdate)
        {
            m_Container = container;
            m_ComponentManager = componentManager;
            m_Callback = new ObserverCallbackHelper(onValueUpdate, onLabelUpdate);
        }

        /// <summary>
        /// The key of a control's text: its variable, or, when it has none and uses its text as
        /// the key, the designer text without the #'s. Empty when there is nothing to observe.
        /// </summary>
        public static string TextKey(enumSDKLabelUsage enUsage, string strVariable, string strText)
        {
            if (strVariable != null && strVariable.Length > 0)
                return strVariable;
            if (enUsage == enumSDKLabelUsage.UsingTextAsKey && strText != null)
                return strText.Trim('#');
            return string.Empty;
        }

        /// <summary>
        /// Links a control that shows the label text of its key (see TextKey); the link of an
        /// earlier attach is released first.
        /// </summary>
        public static GenericControlLink AttachText(Control control, GenericControlLink oldLink,
            BaseContainerControl container, IXPComponentManager componentManager,
            enumSDKAccessType enAccess, string strScope, enumSDKLabelUsage enUsage, string strVariable)
        {
            if (oldLink != null)
                oldLink.Release();
            GenericControlLink link = new GenericControlLink(container, componentManager, null,
                delegate(int iVariable, enumLabelModuleObserverType enObserver, object newValue)
                {
                    if (enObserver == enumLabelModuleObserverType.Label)
                        control.Text = Convert.ToString(newValue);
                });

            string strKey = TextKey(enUsage, strVariable, control.Text);
            if (strKey.Length > 0)
                link.ObserveText(enAccess, strScope, strKey, enumLabelModuleObserverType.Label);
            return link;
        }

        /// <summary>
        /// Observes a text of the label module: the label or the item list of the key in the
        /// scope, in the component manager's language.
        /// </summary>
        public void ObserveText(enumSDKAccessType enAccess, string strScope, string strKey, enumLabelModuleObserverType enType)
        {
            int iId = SDKComponentObserverDesc.GetNextId();
            AddComponent(iId, new CWLabelModuleObserver(enAccess, strScope, strKey, m_Callback, iId, enType));
        }

        /// <summary>
        /// Observes the value of the variable.
        /// </summary>
        public void ObserveValue(enumSDKAccessType enAccess, string strVariable)
        {
            int iId = SDKComponentObserverDesc.GetNextId();
            AddComponent(iId, new CWSingleObserver(enAccess, strVariable, m_Callback, iId, enumSDKStdAttributeObserver.enValue));
        }

        /// <summary>
        /// Writes a value the user chose through the container.
        /// </summary>
        public bool Write(enumSDKAccessType enAccess, string strVariable, object oValue)
        {
            return m_Container.WriteControlValue(enAccess, strVariable, oValue);
        }

        public void Release()
        {
            m_Callback.Dispose();
            foreach (string strName in m_ComponentNames)
                m_ComponentManager.RemoveComponent(strName);
            m_ComponentNames.Clear();
        }

        private void AddComponent(int iId, IXPComponent component)
        {
            string strName = iId.ToString();
            if (m_ComponentManager.AddComponent(strName, component))
                m_ComponentNames.Add(strName);
        }

        /// <summary>
        /// Collects the Base* controls and the displays below parent; the controls inside a
        /// display are the display's own.
        /// </summary>
        public static void Collect(Control parent, ArrayList controls, ArrayList displays)
        {
            foreach (Control child in parent.Controls)
            {
                if (child is BaseDisplayControl)
                {
                    if (displays != null)
                        displays.Add(child);
                    continue;
                }
                if (child is IGenericControl)
                    controls.Add(child);
                Collect(child, controls, displays);
            }
        }

        /// <summary>
        /// Hands the component manager to the controls. The combo boxes come last: their first
        /// selection is announced with SelectedIndexChanged, whose handlers may read the texts
        /// of the labels beside them, and the texts then have been asked for first.
        /// </summary>
        public static void AttachAll(ArrayList controls, BaseContainerControl container, IXPComponentManager componentManager)
        {
            foreach (IGenericControl control in controls)
                if (!(control is BaseComboBox))
                    control.Attach(container, componentManager);
            foreach (IGenericControl control in controls)
                if (control is BaseComboBox)
                    control.Attach(container, componentManager);
        }
    }
}
