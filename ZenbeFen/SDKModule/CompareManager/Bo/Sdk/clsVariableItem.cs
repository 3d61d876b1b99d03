/*
 * Represents one tree entry that is either an SDK variable or a menu, and holds the two values
 * being compared for it. LoadVariable starts an asynchronous load through the component manager.
 * For a variable, the observer callbacks collect four attributes in a bit mask, then remove the
 * observer. For a valid enum-like variable they also register a second observer that fetches the
 * item list. Every load path ends by raising OnVariableLoadFinished. Readers later fill slot 0 or
 * 1 with SetValue, and DisplayValue turns each slot into comparable text. clsVariableItemArray is
 * an ArrayList with a typed, range-checked getter.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using SDKTYPELIBLib;

using CWGuiControls.GenericControl;

using VelmeVel;

using ZenbeFen.SDKModule.CompareManager.Bo.General;

namespace ZenbeFen.SDKModule.CompareManager.Bo.Sdk {
    [ComVisible(false)]
    public class clsVariableItem : ZenbeFen.SDKModule.CompareManager.Bo.General.clsBaseClass, IXPObserverCallback, IXPLabelModuleObserverCallback {
        #region constructor, properties & private members

        /// <summary>
        /// Only stores the arguments; attributes, validity and the submenu stay at their defaults
        /// until LoadVariable has run and its callbacks have arrived.
        /// </summary>
        public clsVariableItem(string id, string caption, int treelevel, enumMenuItemType menuitemtype, IXPComponentManager componentmanager) {
            m_Id = id;
            m_TreeLevel = treelevel;
            m_Caption = caption;
            m_MenuItemType = menuitemtype;
            m_ComponentManager = componentmanager;
        }

        public enumMenuItemType MenuItemType {
            get {
                return m_MenuItemType;
            }
        }

        public string Id {
            get {
                return m_Id;
            }
        }

        public int TreeLevel {
            get {
                return m_TreeLevel;
            }
        }

        public string Caption {
            get {
                return m_Caption;
            }
        }

        /// <summary>
        /// Null for a variable item, and null for a menu item until LoadVariable has created the
        /// menu loader.
        /// </summary>
        public clsVariableItemArray ItemArray {
            get {
                clsVariableItemArray vr = null;
                if (m_MenuLoader != null) {
                    vr = m_MenuLoader.ItemArray;
                }
                return vr;
            }
        }

        /// <summary>
        /// False until a load callback sets it: from the Valid attribute for a variable, or from a
        /// non-empty submenu for a menu.
        /// </summary>
        public bool Valid {
            get {
                return m_Valid;
            }
        }

        private string m_Id = "";
        private string m_Caption = "";
        private bool m_Valid = false;
        private int m_TreeLevel = 0;

        private IXPComponentManager m_ComponentManager = null;
        private enumMenuItemType m_MenuItemType = enumMenuItemType.Unknown;

        /// <summary>
        /// Key of the observer component that is currently registered; the same value is passed to
        /// RemoveComponent. It is replaced when the item-list observer is added.
        /// </summary>
        private int m_SDKVariableId = 0;
        /// <summary>
        /// Bit mask of attributes received: 0x1 data type, 0x2 format string, 0x4 label, 0x8 valid;
        /// 0xf means all four have arrived.
        /// </summary>
        private byte m_ParameterSet = 0;
        private enumSDKVariableType m_ParameterVariableType = enumSDKVariableType.SDK_VARIABLE_TYPE_UNKNOWN;
        /// <summary>
        /// Item list received for enum types, read by DisplayValue as "|"-separated "key=label"
        /// entries.
        /// </summary>
        private string m_ParameterItemData = "";
        private string m_ParameterFormatString = "";

        private clsMenuLoader m_MenuLoader = null;

        /// <summary>
        /// One slot per compared dataset, so the dataset argument of SetValue, Value, Unit and
        /// DisplayValue must be 0 or 1; any other index throws IndexOutOfRangeException.
        /// </summary>
        private object[] m_Value = new object[2];
        private string[] m_Unit = { "", "" };
        #endregion

        #region Proxies
        #endregion

        #region Methods
        protected override bool Dispose(bool disposing) {
            return base.Dispose(disposing);
        }

        /// <summary>
        /// Compares display text rather than raw objects. Two empty slots both give "" and count as
        /// equal. Enum values are compared by their labels, and a value with a different unit text
        /// counts as different, e.g. "3 mA" against "3 A".
        /// </summary>
        public bool EqualDatasets() {
            bool bResult = false;
            bResult = (DisplayValue(0) == DisplayValue(1));
            return bResult;
        }

        public void SetValue(int dataset, object value, string unit) {
            m_Value[dataset] = value;
            m_Unit[dataset] = unit;
        }

        public object Value(int dataset) {
            return m_Value[dataset];
        }

        public string Unit(int dataset) {
            return m_Unit[dataset];
        }

        /// <summary>
        /// An empty slot gives "". Otherwise the text is the value plus a space plus the unit, e.g.
        /// 5 and "V" give "5 V". For the four enum types the item list is searched; on a match the
        /// label replaces the whole text and the unit is dropped. With no match the "value unit"
        /// text stays.
        /// </summary>
        public string DisplayValue(int dataset) {
            string vrValue = "";
            if (m_Value[dataset] != null) {
                vrValue = m_Value[dataset].ToString() + " " + m_Unit[dataset];

                switch (m_ParameterVariableType) {
                    case enumSDKVariableType.enum_Enum:
                    case enumSDKVariableType.enum_BinaryEnum:
                    case enumSDKVariableType.enum_Bitenum:
                    case enumSDKVariableType.enum_UnicodeBitenum:
                        string sItemList = m_ParameterItemData;
                        string sItem = "";
                        // The loop ends only because NextString shortens sItemList on each call
                        // until it is empty.
                        while (sItemList != "") {
                            sItem = clsToolFunctions.NextString(ref sItemList, "|");
                            // The key before "=" is compared with the value text. Afterwards sItem
                            // holds the rest, the label. Example: list "1=On|0=Off" with value 0
                            // gives "Off".
                            if (m_Value[dataset].ToString() == clsToolFunctions.NextString(ref sItem, "=")) {
                                vrValue = sItem;
                                break;
                            }
                        }
                        break;
                }
            }
            return vrValue;
        }

        /// <summary>
        /// The return value only says whether the load was started; completion comes later through
        /// OnVariableLoadFinished. Unknown and Method items return false and never raise that
        /// event.
        /// </summary>
        public bool LoadVariable() {
            bool bResult = false;
            switch (m_MenuItemType) {
                case enumMenuItemType.Variable:
                    // A fresh id is taken for each load so that the component key does not collide
                    // with other observers.
                    m_SDKVariableId = SDKComponentObserverDesc.GetNextId();
                    // Asks for data type, label, format string and validity;
                    // IXPObserverCallback.OnUpdate receives them one by one.
                    bResult = m_ComponentManager.AddComponent(m_SDKVariableId.ToString(), new CWSingleObserver(enumSDKAccessType.enum_ReadSDKVariable, m_Id, this, m_SDKVariableId,
                                enumSDKStdAttributeObserver.enum_StdAttributeDataType,
enumSDKStdAttributeObserver.enum_StdAttributeLabel, enumSDKStdAttributeObserver.enum_StdAttributeFormatString, enumSDKStdAttributeObserver.enum_StdAttributeValid

                                ));
                    break;
                case enumMenuItemType.Menu:
                    m_MenuLoader = new clsMenuLoader(m_ComponentManager, m_Id, m_TreeLevel, false);
                    // Subscribed before StartLoad, so a completion raised from inside StartLoad
                    // still reaches OnMenuLoaded.
                    m_MenuLoader.OnMenuLoaded += new DelegateOnMenuLoaded(OnMenuLoaded);
                    bResult = m_MenuLoader.StartLoad();
                    break;
                case enumMenuItemType.Unknown:
                    bResult = false;
                    break;
                case enumMenuItemType.Method:
                    bResult = false;
                    break;
            }
            return bResult;
        }

        #endregion

        #region IXPObserverCallBack Members

        /// <summary>
        /// Each attribute sets its own bit, so a repeated update of the same attribute does not
        /// move the load forward. Once the mask reaches 0xf the attribute observer is removed. A
        /// valid enum-like variable then needs its item list before it counts as loaded. Any other
        /// type, or an invalid variable, finishes with true.
        /// </summary>
        void IXPObserverCallback.OnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue) {
            switch (enObserver) {
                case enumSDKStdAttributeObserver.enum_StdAttributeDataType:
                    m_ParameterSet |= 0x1;
                    m_ParameterVariableType = (enumSDKVariableType)Convert.ToInt32(newValue);
                    break;
                case enumSDKStdAttributeObserver.enum_StdAttributeFormatString:
                    m_ParameterSet |= 0x2;
                    m_ParameterFormatString = newValue.ToString();
                    break;
                case enumSDKStdAttributeObserver.enum_StdAttributeLabel:
                    m_ParameterSet |= 0x4;
                    m_Caption = newValue.ToString();
                    break;
                case enumSDKStdAttributeObserver.enum_StdAttributeValid:
                    m_ParameterSet |= 0x8;
                    m_Valid = Convert.ToBoolean(newValue);
                    break;
            }
            // 0xf is the largest value the four bits can form, so this test passes only after all
            // four attributes have arrived.
            if (m_ParameterSet >= 0xf) {
                m_ComponentManager.RemoveComponent(m_SDKVariableId.ToString());

                if (m_Valid) {
                    switch (m_ParameterVariableType) {
                        case enumSDKVariableType.enum_Enum:
                        case enumSDKVariableType.enum_BinaryEnum:
                        case enumSDKVariableType.enum_Bitenum:
                        case enumSDKVariableType.enum_UnicodeBitenum:
                            // Overwriting the id means that the later RemoveComponent in the
                            // label-module callback removes this new observer, not the one removed
                            // just above.
                            m_SDKVariableId = SDKComponentObserverDesc.GetNextId();
                            if (m_ComponentManager.AddComponent(m_SDKVariableId.ToString(), new CWLabelModuleObserver(enumSDKAccessType.enum_ReadSDKVariable, "GLOBAL", m_Id, this, m_SDKVariableId,
                                            enumLabelModuleObserverType.EnumItemList
                                        )) == false) {
                                // If the item-list observer cannot be registered, the load ends
                                // here with false; no item list is read.
                                if (OnVariableLoadFinished != null) {
                                    OnVariableLoadFinished(this, false);
                                }
                            }
                            break;
                        default:
                            if (OnVariableLoadFinished != null) {
                                OnVariableLoadFinished(this, true);
                            }
                            break;
                    }
                } else {
                    if (OnVariableLoadFinished != null) {
                        OnVariableLoadFinished(this, true);
                    }
                }
            }
        }
        #endregion

        #region IXPLabelModuleObserverCallback Members
        /// <summary>
        /// Stores the raw item-list text for DisplayValue, removes the item-list observer and
        /// reports success. The text is kept unparsed until display time.
        /// </summary>
        void IXPLabelModuleObserverCallback.OnUpdate(int iVariable, enumLabelModuleObserverType enObserver, object newValue) {
            m_ParameterItemData = newValue.ToString();
            m_ComponentManager.RemoveComponent(m_SDKVariableId.ToString());
            if (OnVariableLoadFinished != null) {
                OnVariableLoadFinished(this, true);
            }
        }
        #endregion

        #region MenuLoader Events
        /// <summary>
        /// Unsubscribes first, so a later load event from the same loader does not reach this item
        /// again. The menu counts as valid only when it has at least one child item, and the
        /// loader's success flag is forwarded unchanged.
        /// </summary>
        private void OnMenuLoaded(object source, bool successflag) {
            m_MenuLoader.OnMenuLoaded -= new DelegateOnMenuLoaded(OnMenuLoaded);
            m_Caption = m_MenuLoader.MenuLabel;
            m_Valid = (m_MenuLoader.ItemArray.Count > 0);
            if (OnVariableLoadFinished != null) {
                OnVariableLoadFinished(this, successflag);
            }
        }
        #endregion

        #region events
        /// <summary>
        /// Listeners must be attached before LoadVariable, since the event may be raised from the
        /// callbacks that LoadVariable sets off.
        /// </summary>
        internal event DelegateOnVariableLoadFinished OnVariableLoadFinished;
        #endregion
    }

    /// <summary>
    /// The typed indexer hides ArrayList's indexer only when the object is used through this type.
    /// Its getter returns null for an index out of range or a non-clsVariableItem element, while
    /// the setter still throws for an index out of range.
    /// </summary>
    [ComVisible(false)]
    public class clsVariableItemArray : ArrayList {
        public clsVariableItemArray() {
        }

        public new clsVariableItem this[int index] {
            get {
                clsVariableItem vi = null;
                if (index >= 0 && index < base.Count) {
                    vi = base[index] as clsVariableItem;
                }
                return vi;
            }
            set {
                base[index] = value;
            }
        }

    }
}
