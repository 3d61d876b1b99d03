/*
 * Loads one device menu asynchronously and flattens its contents into a list of clsVariableItem
 * objects. StartLoad registers an observer for the menu's help, label and validity attributes.
 * OnUpdate collects them, builds a clsMenuItemArray from the help value and starts
 * ReadNextMenuItem. That method loads one variable or sub-menu item at a time, and
 * OnVariableLoadFinished appends the loaded item and its own items before asking for the next, so
 * only one load is outstanding at a time. OnMenuLoaded reports true when the rows are exhausted or
 * the id is not a valid menu, and false when a load fails.
 */
using System;
using VelmeVel;
using SDKTYPELIBLib;

namespace ZenbeFen.SDKModule.CompareManager.Bo.Sdk
{
	/// <summary>
	/// Summary description for clsMenuLoader.
	/// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class clsMenuLoader : ZenbeFen.SDKModule.CompareManager.Bo.General.clsBaseClass, IXPObserverCallback
    {
        internal event DelegateOnMenuLoaded OnMenuLoaded;

        private string m_Id = "";
        private int m_TreeLevel = 0;
        /// <summary>
        /// When true, the menu itself is added as the first item at m_TreeLevel; its rows always go
        /// one level deeper.
        /// </summary>
        private bool m_CreateRootMenu = false;

        private clsVariableItemArray m_ItemArray = null;
        private IXPComponentManager m_ComponentManager = null;
        private int m_SDKVariableId = 0;

        private clsMenuItemArray m_Menu = null;
        /// <summary>
        /// Index of the next menu row to load. It advances before each load starts, so the
        /// completion callback continues from the following row.
        /// </summary>
        private int m_MenuCurrentIndex = 0;
        private object m_MenuObject = null;
        private string m_MenuLabel = "";
        private bool m_MenuValidity = false;
        /// <summary>
        /// Bit mask of the attributes received so far: 1 is the label, 2 the help and 4 the
        /// validity. A value of 7 means all three have arrived, in any order.
        /// </summary>
        private byte m_MenuReadState = 0;


        public clsMenuLoader(IXPComponentManager componentmanager, string id, int treelevel, bool createrootmenu)
        {
            m_Id = id;
            m_TreeLevel = treelevel;
            m_ComponentManager = componentmanager;
            m_ItemArray = new clsVariableItemArray();
            m_CreateRootMenu = createrootmenu;

        }

        protected override bool Dispose(bool disposing)
        {
            m_ItemArray = null;
            m_ComponentManager = null;
            return base.Dispose(disposing);
        }

        /// <summary>
        /// Gets a fresh id, registers the observer under it and returns AddComponent's result; the
        /// menu data then arrives through OnUpdate.
        /// </summary>
        public bool StartLoad()
        {
            bool returnvalue = false;
            CWSingleObserver observer = null;
            observer = new CWSingleObserver(enumSDKAccessType.enumSdkAccess_DTM, m_Id, this, m_SDKVariableId, enumSDKStdAttributeObserver.enumSdkAttribute_Help, enumSDKStdAttributeObserver.enumSdkAttribute_Label, enumSDKStdAttributeObserver.enumSdkAttribute_Validity);
            m_SDKVariableId = CWGuiControls.GenericControl.SDKComponentObserverDesc.GetNextId();
            returnvalue = m_ComponentManager.AddComponent(m_SDKVariableId.ToString(), observer);

            return returnvalue;
        }


        private void AddToItemArray(clsVariableItem cls)
        {
            m_ItemArray.Add(cls);
        }

        private void ReadNextMenuItem()
        {
            clsVariableItem cls = null;

            // Past the last row, the walk is complete and the collected items are in ItemArray.
            if (m_MenuCurrentIndex >= m_Menu.Count)
            {
                // loading of menu structure finished 
                if (OnMenuLoaded != null)
                {
                    OnMenuLoaded(this, true);
                }
            }
            else
            {
                switch (m_Menu[m_MenuCurrentIndex].MenuItemType)
                {
                    case enumMenuItemType.Variable:
                        cls = new clsVariableItem(m_Menu[m_MenuCurrentIndex].Id, "", m_TreeLevel + 1, m_Menu[m_MenuCurrentIndex].MenuItemType, m_ComponentManager);
                        cls.OnVariableLoadFinished += new DelegateOnVariableLoadFinished(OnVariableLoadFinished);
                        m_MenuCurrentIndex++;
                        // A load that cannot start ends the whole walk with false, and the rows
                        // after it are not visited.
                        if (!cls.LoadVariable())
                        {
                            if (OnMenuLoaded != null)
                            {
                                OnMenuLoaded(this, false);
                            }
                        }
                        break;
                    // Functions are not loaded; the walk moves straight to the next row.
                    case enumMenuItemType.Method:
                        m_MenuCurrentIndex++;
                        ReadNextMenuItem();
                        break;
                    case enumMenuItemType.Menu:
                        cls = new clsVariableItem(m_Menu[m_MenuCurrentIndex].Id, "", m_TreeLevel + 1, m_Menu[m_MenuCurrentIndex].MenuItemType, m_ComponentManager);
                        cls.OnVariableLoadFinished += new DelegateOnVariableLoadFinished(OnVariableLoadFinished);
                        m_MenuCurrentIndex++;
                        if (!cls.LoadVariable())
                        {
                            if (OnMenuLoaded != null)
                            {
                                OnMenuLoaded(this, false);
                            }
                        }
                        break;
                    default:
                        m_MenuCurrentIndex++;
                        ReadNextMenuItem();
                        break;
                }
            }

        }

        #region IXPObserverCallback Member

        public void OnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
        {
            switch (enObserver)
            {
                case enumSDKStdAttributeObserver.enumSdkAttribute_Help:
                    m_MenuObject = newValue;
                    // The help attribute carries the menu array itself.
                    m_MenuReadState |= 2;
                    break;
                case enumSDKStdAttributeObserver.enumSdkAttribute_Label:
                    m_MenuLabel = newValue.ToString();
                    m_MenuReadState |= 1;
                    break;
                case enumSDKStdAttributeObserver.enumSdkAttribute_Validity:
                    m_MenuValidity = Convert.ToBoolean(newValue);
                    m_MenuReadState |= 4;
                    break;
            }
            if (m_MenuReadState == 7)
            {
                // The observer is removed once all three values are in, before any items are
                // loaded.
                m_ComponentManager.RemoveComponent(m_SDKVariableId.ToString());
                if (m_MenuValidity)
                {
                    m_Menu = new clsMenuItemArray(m_MenuObject, m_MenuLabel);
                    if (m_CreateRootMenu)
                    {
                        AddToItemArray(new clsVariableItem(m_Id, m_MenuLabel, m_TreeLevel, enumMenuItemType.Menu, m_ComponentManager));
                    }
                    // An empty but valid menu finishes at once, holding only the root item if one
                    // was requested.
                    if (m_Menu.Count == 0)
                    {
                        if (OnMenuLoaded != null)
                        {
                            OnMenuLoaded(this, true);
                        }
                    }
                    else
                    {
                        m_MenuCurrentIndex = 0;
                        ReadNextMenuItem();
                    }
                }
                else
                {
                    // is not a menu -> finish
                    if (OnMenuLoaded != null)
                    {
                        OnMenuLoaded(this, true);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// The handler unsubscribes first so that the item no longer calls back into this loader.
        /// </summary>
        private void OnVariableLoadFinished(object source, bool successflag)
        {
            ((clsVariableItem)source).OnVariableLoadFinished -= new DelegateOnVariableLoadFinished(OnVariableLoadFinished);
            // A failed load stops the walk and reports false. An item that loads successfully but
            // is not valid is skipped, and the walk continues.
            if (successflag)
            {
                clsVariableItem cls = (clsVariableItem)source;
                cls.OnVariableLoadFinished -= new DelegateOnVariableLoadFinished(OnVariableLoadFinished);
                if (cls.Valid)
                {
                    clsVariableItemArray tmparray = cls.ItemArray;
                    // The item goes in first, followed by its own items, so the result is
                    // flattened depth first. For rows V1 and M2 the list becomes V1, M2, then M2's
                    // items, after the root item if there is one.
                    AddToItemArray(cls);
                    if (tmparray != null)
                    {
                        for (int i = 0; i < tmparray.Count; i++)
                        {
                            AddToItemArray(tmparray[i]);
                        }
                    }
                }

                ReadNextMenuItem();
            }
            else
            {
                if (OnMenuLoaded != null)
                {
                    OnMenuLoaded(this, false);
                }
            }
        }


        public string Id
        {
            get
            {

                return m_Id;
            }
        }

        public string MenuLabel
        {
            get
            {

                return m_MenuLabel;
            }
        }

        /// <summary>
        /// Set to null by Dispose.
        /// </summary>
        public clsVariableItemArray ItemArray
        {
            get
            {

                return m_ItemArray;
            }
        }
    }
}
