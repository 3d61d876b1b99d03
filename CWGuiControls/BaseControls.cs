/*
 * WinForms controls that a BaseContainerControl fills in once the host is ready: the container
 * calls each one's IGenericControl.Attach with its component manager. Attach builds a
 * GenericControlLink carrying the control's two callbacks, one for values and one for label-module
 * texts, and picks what to observe from the control's properties. The callbacks then set Text, the
 * selection or Checked. The combo box and radio button also write the user's choice back through
 * the link, but only in WRITEVALUE mode. A cached value plus a has-value flag lets a value that
 * arrives before its item list be shown later. Guard flags keep the controls' own updates from
 * being announced or written back, and Dispose releases the link.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using SDKTYPELIBLib;
using VelmeVel;
using CWGuiControls.Classes;

namespace CWGuiControls.GenericControl
{
    /// <summary>
    /// A label with the text of its variable from the label module. A multistate label shows
    /// the item of its variable's item list that SetValue selects; a label that shows the value
    /// and observes more than its label shows its variable's value (as item text when
    /// multistate).
    /// </summary>
    public class BaseLabel : Label, IGenericControl
    {
        /// <summary>
        /// Passed as the access type of every ObserveText and ObserveValue call this label makes.
        /// </summary>
        private enumSDKAccessType m_enAccessType = enumSDKAccessType.SA_WRITE;
        private EnumBaseLabelType m_enLabelType = EnumBaseLabelType.ltLabel;
        private enumSDKLabelUsage m_enLabelUsage = enumSDKLabelUsage.unknown;
        private enumWriteValueMode m_enWriteValueMode = enumWriteValueMode.Stop;
        private string m_strVariableName = string.Empty;
        /// <summary>
        /// Scope of the label-module text observation; the default holds unless the designer sets
        /// another.
        /// </summary>
        private string m_strScope = "GLOBAL";
        private string m_strSupplement = string.Empty;
        private bool m_bUseValidity = false;
        private bool m_bOnlyLabelObserver = false;

        private GenericControlLink m_Link = null;
        /// <summary>
        /// The item list of a multistate label; null until it arrives.
        /// </summary>
        private ArrayList m_Items = null;
        /// <summary>
        /// Key of the item to show; meaningful only while m_bHasValue is set, so a default 0 is
        /// never taken for a real value.
        /// </summary>
        private int m_iValue = 0;
        private bool m_bHasValue = false;

        #region properties
        public enumSDKAccessType AccessType
        {
            get { return m_enAccessType; }
            set { m_enAccessType = value; }
        }

        public EnumBaseLabelType LabelType
        {
            get { return m_enLabelType; }
            set { m_enLabelType = value; }
        }

        public enumSDKLabelUsage LabelUsage
        {
            get { return m_enLabelUsage; }
            set { m_enLabelUsage = value; }
        }

        /// <summary>
        /// Kept only: a label writes nothing.
        /// </summary>
        public enumWriteValueMode WriteValueMode
        {
            get { return m_enWriteValueMode; }
            set { m_enWriteValueMode = value; }
        }

        public string VariableName
        {
            get { return m_strVariableName; }
            set { m_strVariableName = value; }
        }

        public string Scope
        {
            get { return m_strScope; }
            set { m_strScope = value; }
        }

        public string Supplement
        {
            get { return m_strSupplement; }
            set { m_strSupplement = value; }
        }

        public bool UseValidity
        {
            get { return m_bUseValidity; }
            set { m_bUseValidity = value; }
        }

        /// <summary>
        /// Only the text is observed, never the value.
        /// </summary>
        public bool OnlyLabelObserver
        {
            get { return m_bOnlyLabelObserver; }
            set { m_bOnlyLabelObserver = value; }
        }
        #endregion

        /// <summary>
        /// A multistate label shows the item with this key; shown once its item list is there.
        /// </summary>
        public void SetValue(int iValue)
        {
            // The value is stored even when no item list has arrived yet; OnTextUpdate calls
            // ShowState again once the list comes, so the order of value and list does not matter.
            m_iValue = iValue;
            m_bHasValue = true;
            ShowState();
        }

        private void ShowState()
        {
            // Both parts are needed: without a list there is nothing to look the key up in, and
            // without a value the default key 0 would wrongly select an item. On a label that is
            // not multistate m_Items is never filled, because only multistate labels observe the
            // item list, so SetValue changes nothing it shows.
            if (m_Items != null && m_bHasValue)
            {
                string strText = EnumItem.Find(m_Items, m_iValue);
                // When Find gives null for the key, the label is cleared rather than left showing
                // the previous item's text.
                Text = (strText != null) ? strText : string.Empty;
            }
        }

        void IGenericControl.Attach(BaseContainerControl container, IXPComponentManager componentManager)
        {
            // A second Attach replaces the existing link instead of adding a second set of
            // observers beside it.
            ReleaseLink();
            m_Link = new GenericControlLink(container, componentManager,
                new OnObserverUpdateDelegate(OnValueUpdate), new OnLabelObserverUpdateDelegate(OnTextUpdate));

            // The key comes from the usage, the variable name and the current Text; an empty key
            // skips text observation, while the value may still be observed below.
            string strKey = GenericControlLink.TextKey(m_enLabelUsage, m_strVariableName, Text);
            // Only a ValueOnly label with a variable, and not restricted to its label, shows a
            // value. For example, a plain ValueOnly label observes only the value, so no label
            // text overwrites it, while a multistate ValueOnly label observes both the item list
            // and the value.
            bool bShowValue = m_enLabelUsage == enumSDKLabelUsage.enSDKLabelUsageValueOnly &&
                              !m_bOnlyLabelObserver && m_strVariableName.Length > 0;

            if (strKey.Length > 0)
            {
                // A multistate label always needs the item list, with or without a value, because
                // the value is only a key that the list turns into text.
                if (m_enLabelType == EnumBaseLabelType.Multistate)
                    m_Link.ObserveText(m_enAccessType, m_strScope, strKey, enumLabelModuleObserverType.EnumItemList);
                else if (!bShowValue)
                    m_Link.ObserveText(m_enAccessType, m_strScope, strKey, enumLabelModuleObserverType.Label);
            }
            // Value observation depends only on bShowValue, not on the key, so it also runs when
            // the text key is empty.
            if (bShowValue)
                m_Link.ObserveValue(m_enAccessType, m_strVariableName);
        }

        private void OnTextUpdate(int iVariable, enumLabelModuleObserverType enObserver, object newValue)
        {
            // Plain label text is copied straight in; observer types other than the two handled
            // here are ignored.
            if (enObserver == enumLabelModuleObserverType.Label)
            {
                Text = Convert.ToString(newValue);
            }
            else if (enObserver == enumLabelModuleObserverType.EnumItemList)
            {
                // The new list replaces the old one and the current value is looked up again, so
                // the shown text follows every list update.
                m_Items = EnumItem.Parse(newValue);
                ShowState();
            }
        }

        private void OnValueUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
        {
            // A multistate label takes the value as an integer key through SetValue; any other
            // label shows the value's string form, and Convert.ToString gives "" for null.
            if (m_enLabelType == EnumBaseLabelType.Multistate)
                SetValue(Convert.ToInt32(newValue));
            else
                Text = Convert.ToString(newValue);
        }

        private void ReleaseLink()
        {
            if (m_Link != null)
            {
                m_Link.Release();
                m_Link = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The link is released only on explicit disposal, not on the finalizer path.
            if (disposing)
                ReleaseLink();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A button with the text of its variable from the label module; Handling enables it.
    /// </summary>
    public class BaseButton : Button, IGenericControl
    {
        /// <summary>
        /// Used only when the text observation is set up through AttachText.
        /// </summary>
        private enumSDKAccessType m_enAccessType = enumSDKAccessType.SA_WRITE;
        private enumHandling m_enHandling = enumHandling.Enabled;
        private enumSDKLabelUsage m_enLabelUsage = enumSDKLabelUsage.unknown;
        private string m_strVariableName = string.Empty;
        private string m_strScope = "GLOBAL";
        private bool m_bUseHandling = false;
        private bool m_bUseValidity = false;
        private bool m_bUseValueColor = false;
        private Color m_ValueColor = Color.Empty;
        private bool m_bOnlyLabelObserver = false;

        private GenericControlLink m_Link = null;

        /// <summary>
        /// The designers make the buttons 20 pixels high, where Mono's own button painting leaves
        /// the text out (it does not fit its padded text area); the system style draws it.
        /// </summary>
        public BaseButton()
        {
            FlatStyle = FlatStyle.System;
        }

        #region properties
        public enumSDKAccessType AccessType
        {
            get { return m_enAccessType; }
            set { m_enAccessType = value; }
        }

        public enumHandling Handling
        {
            get { return m_enHandling; }
            set
            {
                m_enHandling = value;
                // Only Enabled enables the button, and every other Handling value disables it;
                // UseHandling is not consulted here.
                Enabled = (value == enumHandling.Enabled);
            }
        }

        public enumSDKLabelUsage LabelUsage
        {
            get { return m_enLabelUsage; }
            set { m_enLabelUsage = value; }
        }

        public string VariableName
        {
            get { return m_strVariableName; }
            set { m_strVariableName = value; }
        }

        public string Scope
        {
            get { return m_strScope; }
            set { m_strScope = value; }
        }

        public bool UseHandling
        {
            get { return m_bUseHandling; }
            set { m_bUseHandling = value; }
        }

        public bool UseValidity
        {
            get { return m_bUseValidity; }
            set { m_bUseValidity = value; }
        }

        public bool UseValueColor
        {
            get { return m_bUseValueColor; }
            set { m_bUseValueColor = value; }
        }

        public Color ValueColor
        {
            get { return m_ValueColor; }
            set { m_ValueColor = value; }
        }

        public bool OnlyLabelObserver
        {
            get { return m_bOnlyLabelObserver; }
            set { m_bOnlyLabelObserver = value; }
        }
        #endregion

        void IGenericControl.Attach(BaseContainerControl container, IXPComponentManager componentManager)
        {
            // AttachText receives the old link and returns the one to keep. The button observes
            // only its text, never a value, and writes nothing.
            m_Link = GenericControlLink.AttachText(this, m_Link, container, componentManager,
                m_enAccessType, m_strScope, m_enLabelUsage, m_strVariableName);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_Link != null)
            {
                // Nulling the field keeps a repeated Dispose from releasing the link twice.
                m_Link.Release();
                m_Link = null;
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A combo box with the items of the item list of ItemVariable (or VariableName); the value
    /// is the key of the selected item. With WriteValueMode WRITEVALUE it shows the value of
    /// VariableName and writes the item the user selects.
    /// </summary>
    public class BaseComboBox : ComboBox, IGenericControl
    {
        /// <summary>
        /// The combo's texts and value are those of the DTM's data set.
        /// </summary>
        private const enumSDKAccessType _cenAccessType = enumSDKAccessType.SA_WRITE;

        /// <summary>
        /// The setter of Handling keeps Enabled in step; the default matches an enabled control.
        /// </summary>
        private enumHandling m_enHandling = enumHandling.Enabled;
        private string m_strItemVariable = string.Empty;
        private Color m_ReadOnlyBackColor = Color.Empty;
        private string m_strScope = "GLOBAL";
        private string m_strVariableName = string.Empty;
        private enumSDKShowEnumItems m_enShowEnumItems = enumSDKShowEnumItems.sseiEnumTextValue;
        private bool m_bShowToBeWrittenState = false;
        /// <summary>
        /// A combo writes only when asked for: its value may belong to the program (SetValue).
        /// </summary>
        private enumWriteValueMode m_enWriteValueMode = enumWriteValueMode.Stop;

        private GenericControlLink m_Link = null;
        /// <summary>
        /// Value cache independent of the items, so a value set or observed before the item list
        /// arrives is kept and selected later.
        /// </summary>
        private int m_iValue = 0;
        private bool m_bHasValue = false;
        /// <summary>
        /// Set while the combo itself changes its selection, which then is not announced.
        /// </summary>
        private bool m_bSelecting = false;

        #region properties
        public enumHandling Handling
        {
            get { return m_enHandling; }
            set
            {
                m_enHandling = value;
                Enabled = (value == enumHandling.Enabled);
            }
        }

        public string ItemVariable
        {
            get { return m_strItemVariable; }
            set { m_strItemVariable = value; }
        }

        public Color ReadOnlyBackColor
        {
            get { return m_ReadOnlyBackColor; }
            set { m_ReadOnlyBackColor = value; }
        }

        public string Scope
        {
            get { return m_strScope; }
            set { m_strScope = value; }
        }

        public string VariableName
        {
            get { return m_strVariableName; }
            set { m_strVariableName = value; }
        }

        public enumSDKShowEnumItems ShowEnumItems
        {
            get { return m_enShowEnumItems; }
            set { m_enShowEnumItems = value; }
        }

        public bool ShowToBeWrittenState
        {
            get { return m_bShowToBeWrittenState; }
            set { m_bShowToBeWrittenState = value; }
        }

        public enumWriteValueMode WriteValueMode
        {
            get { return m_enWriteValueMode; }
            set { m_enWriteValueMode = value; }
        }
        #endregion

        /// <summary>
        /// The key of the selected item; before the items are there, the value last set. Without
        /// either, oValue stays as it is.
        /// </summary>
        public void GetValue(ref object oValue)
        {
            // The selection takes precedence over the cache. For example, after SetValue(3) with
            // no items yet, GetValue returns 3, and with neither a selection nor a value the
            // caller's default comes back untouched.
            if (SelectedIndex >= 0)
                oValue = ((EnumItem)SelectedItem).Key;
            else if (m_bHasValue)
                oValue = m_iValue;
        }

        /// <summary>
        /// Selects the item with the key (an enum value is taken as its number), or, before the
        /// items are there, once they arrive; SelectedIndexChanged is raised in any case.
        /// </summary>
        public void SetValue(object oValue)
        {
            m_iValue = Convert.ToInt32(oValue);
            m_bHasValue = true;
            SelectValue();
            // The event is raised even when no item matched or the selection did not change, so
            // listeners can always read GetValue after a SetValue.
            OnSelectedIndexChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Selects the item of the value without announcing it; true when the selection changed.
        /// </summary>
        private bool SelectValue()
        {
            // Captured so the return value can report whether the index moved.
            int iOldIndex = SelectedIndex;
            int iIndex = -1;
            if (m_bHasValue)
            {
                // The scan does not stop at a match, so with duplicate keys the last matching item
                // wins. Without a value, or with no item matching, the index stays -1 and any
                // selection is cleared; for example, keys 0, 1 and 2 with value 5 clear the
                // selection.
                for (int i = 0; i < Items.Count; i++)
                    if (((EnumItem)Items[i]).Key == m_iValue)
                        iIndex = i;
            }

            // The guard makes OnSelectedIndexChanged return early, so this programmatic change
            // neither overwrites m_iValue nor raises the event.
            m_bSelecting = true;
            SelectedIndex = iIndex;
            m_bSelecting = false;
            // Only the index is compared. After the items are reloaded, the same index holding a
            // different item counts as unchanged.
            return iIndex != iOldIndex;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // Suppressed changes neither update the cache nor reach base event handlers.
            if (m_bSelecting)
                return;
            // A selection copies its key into the cache. An index of -1 leaves the cache alone, so
            // the value survives the items being cleared.
            if (SelectedIndex >= 0)
            {
                m_iValue = ((EnumItem)SelectedItem).Key;
                m_bHasValue = true;
            }
            base.OnSelectedIndexChanged(e);
        }

        protected override void OnSelectionChangeCommitted(EventArgs e)
        {
            // WinForms raises SelectionChangeCommitted for user selections, so values the program
            // sets through SetValue or that come from the observer are not written back.
            base.OnSelectionChangeCommitted(e);
            if (m_Link != null && m_enWriteValueMode == enumWriteValueMode.WRITEVALUE &&
                m_strVariableName.Length > 0 && SelectedIndex >= 0)
            {
                // The key of the chosen item is written, not its text.
                m_Link.Write(_cenAccessType, m_strVariableName, ((EnumItem)SelectedItem).Key);
            }
        }

        void IGenericControl.Attach(BaseContainerControl container, IXPComponentManager componentManager)
        {
            ReleaseLink();
            m_Link = new GenericControlLink(container, componentManager,
                new OnObserverUpdateDelegate(OnValueUpdate), new OnLabelObserverUpdateDelegate(OnTextUpdate));

            // The items come from ItemVariable; when it is empty, the list of VariableName itself
            // is used.
            string strItemVariable = (m_strItemVariable.Length > 0) ? m_strItemVariable : m_strVariableName;
            if (strItemVariable.Length > 0)
                m_Link.ObserveText(_cenAccessType, m_strScope, strItemVariable, enumLabelModuleObserverType.EnumItemList);
            // The value is observed only in WRITEVALUE mode; in any other mode the value belongs
            // to the program through SetValue.
            if (m_enWriteValueMode == enumWriteValueMode.WRITEVALUE && m_strVariableName.Length > 0)
                m_Link.ObserveValue(_cenAccessType, m_strVariableName);
        }

        /// <summary>
        /// New items (as after a language change) keep the value; the first selection they make
        /// possible is announced.
        /// </summary>
        private void OnTextUpdate(int iVariable, enumLabelModuleObserverType enObserver, object newValue)
        {
            if (enObserver != enumLabelModuleObserverType.EnumItemList)
                return;

            // Remembered so that only a selection the new list makes possible for the first time
            // is announced below.
            bool bHadSelection = SelectedIndex >= 0;
            // Clearing the items resets SelectedIndex to -1; the guard keeps that reset and the
            // refill from being announced or touching the cache.
            m_bSelecting = true;
            BeginUpdate();
            Items.Clear();
            foreach (EnumItem item in EnumItem.Parse(newValue))
                Items.Add(item);
            EndUpdate();
            m_bSelecting = false;

            // Looks up the cached key in the new list. A selection that existed before is restored
            // without an event.
            SelectValue();
            // For example, SetValue(2) before any items leaves nothing selected; when a list
            // containing key 2 arrives, it is selected here and announced.
            if (!bHadSelection && SelectedIndex >= 0)
                OnSelectedIndexChanged(EventArgs.Empty);
        }

        private void OnValueUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
        {
            // An observed value is cached even when no item matches it, so a later item list can
            // still select it.
            m_iValue = Convert.ToInt32(newValue);
            m_bHasValue = true;
            // Announced only when the selected index actually moved, so a repeated value raises no
            // event.
            if (SelectValue())
                OnSelectedIndexChanged(EventArgs.Empty);
        }

        private void ReleaseLink()
        {
            if (m_Link != null)
            {
                m_Link.Release();
                m_Link = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                ReleaseLink();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A check box with the text of its variable from the label module.
    /// </summary>
    public class BaseCheckBox : CheckBox, IGenericControl
    {
        /// <summary>
        /// Used only for the text observation set up by AttachText; the Checked state is neither
        /// observed nor written.
        /// </summary>
        private enumSDKAccessType m_enAccessType = enumSDKAccessType.SA_WRITE;
        private enumSDKLabelUsage m_enLabelUsage = enumSDKLabelUsage.unknown;
        private string m_strVariableName = string.Empty;
        private string m_strScope = "GLOBAL";
        private bool m_bOnlyLabelObserver = false;
        private bool m_bShowToBeWrittenState = false;
        private bool m_bUseHandling = false;
        private bool m_bUseValidity = false;

        private GenericControlLink m_Link = null;

        #region properties
        public enumSDKAccessType AccessType
        {
            get { return m_enAccessType; }
            set { m_enAccessType = value; }
        }

        public enumSDKLabelUsage LabelUsage
        {
            get { return m_enLabelUsage; }
            set { m_enLabelUsage = value; }
        }

        public string VariableName
        {
            get { return m_strVariableName; }
            set { m_strVariableName = value; }
        }

        public string Scope
        {
            get { return m_strScope; }
            set { m_strScope = value; }
        }

        public bool OnlyLabelObserver
        {
            get { return m_bOnlyLabelObserver; }
            set { m_bOnlyLabelObserver = value; }
        }

        public bool ShowToBeWrittenState
        {
            get { return m_bShowToBeWrittenState; }
            set { m_bShowToBeWrittenState = value; }
        }

        public bool UseHandling
        {
            get { return m_bUseHandling; }
            set { m_bUseHandling = value; }
        }

        public bool UseValidity
        {
            get { return m_bUseValidity; }
            set { m_bUseValidity = value; }
        }
        #endregion

        void IGenericControl.Attach(BaseContainerControl container, IXPComponentManager componentManager)
        {
            // Same helper and parameters as the button and group box; the check box's own value is
            // not linked to any variable here.
            m_Link = GenericControlLink.AttachText(this, m_Link, container, componentManager,
                m_enAccessType, m_strScope, m_enLabelUsage, m_strVariableName);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_Link != null)
            {
                // Nulling the field keeps a repeated Dispose from releasing the link twice.
                m_Link.Release();
                m_Link = null;
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// One choice of an enumerated variable: its text is the item text of CheckValue, it is
    /// checked while the variable's value equals CheckValue, and, with WriteValueMode
    /// WRITEVALUE, checking it writes CheckValue to the variable.
    /// </summary>
    public class BaseRadioButton : RadioButton, IGenericControl
    {
        /// <summary>
        /// The choices are those of a device variable, which has no module scope.
        /// </summary>
        private const string _cstrScope = "GLOBAL";

        private enumSDKAccessType m_enAccessType = enumSDKAccessType.SA_WRITE;
        /// <summary>
        /// The key this button stands for: it selects its text in the item list, decides when the
        /// button is checked, and is the value written.
        /// </summary>
        private int m_iCheckValue = 0;
        private EnumBaseLabelType m_enLabelType = EnumBaseLabelType.ltLabel;
        private enumSDKLabelUsage m_enLabelUsage = enumSDKLabelUsage.unknown;
        private string m_strVariableName = string.Empty;
        private bool m_bShowToBeWrittenState = false;
        private bool m_bUseValidity = false;
        /// <summary>
        /// Writes only when asked for.
        /// </summary>
        private enumWriteValueMode m_enWriteValueMode = enumWriteValueMode.Stop;

        private GenericControlLink m_Link = null;
        /// <summary>
        /// Set while the observed value checks the button, which then writes nothing.
        /// </summary>
        private bool m_bUpdating = false;

        #region properties
        public enumSDKAccessType AccessType
        {
            get { return m_enAccessType; }
            set { m_enAccessType = value; }
        }

        public int CheckValue
        {
            get { return m_iCheckValue; }
            set { m_iCheckValue = value; }
        }

        public EnumBaseLabelType LabelType
        {
            get { return m_enLabelType; }
            set { m_enLabelType = value; }
        }

        public enumSDKLabelUsage LabelUsage
        {
            get { return m_enLabelUsage; }
            set { m_enLabelUsage = value; }
        }

        public string VariableName
        {
            get { return m_strVariableName; }
            set { m_strVariableName = value; }
        }

        public bool ShowToBeWrittenState
        {
            get { return m_bShowToBeWrittenState; }
            set { m_bShowToBeWrittenState = value; }
        }

        public bool UseValidity
        {
            get { return m_bUseValidity; }
            set { m_bUseValidity = value; }
        }

        public enumWriteValueMode WriteValueMode
        {
            get { return m_enWriteValueMode; }
            set { m_enWriteValueMode = value; }
        }
        #endregion

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            // Only a change to checked writes, so a button that becomes unchecked writes nothing.
            // Changes made by OnValueUpdate are skipped through m_bUpdating. For example, with
            // CheckValue 2, a user checking the button writes 2.
            if (Checked && !m_bUpdating && m_Link != null &&
                m_enWriteValueMode == enumWriteValueMode.WRITEVALUE && m_strVariableName.Length > 0)
            {
                m_Link.Write(m_enAccessType, m_strVariableName, m_iCheckValue);
            }
        }

        void IGenericControl.Attach(BaseContainerControl container, IXPComponentManager componentManager)
        {
            ReleaseLink();
            m_Link = new GenericControlLink(container, componentManager,
                new OnObserverUpdateDelegate(OnValueUpdate), new OnLabelObserverUpdateDelegate(OnTextUpdate));

            // Both observations need the variable. The text scope is always the constant, because
            // this control has no Scope property.
            if (m_strVariableName.Length > 0)
            {
                m_Link.ObserveText(m_enAccessType, _cstrScope, m_strVariableName, enumLabelModuleObserverType.EnumItemList);
                m_Link.ObserveValue(m_enAccessType, m_strVariableName);
            }
        }

        private void OnTextUpdate(int iVariable, enumLabelModuleObserverType enObserver, object newValue)
        {
            if (enObserver == enumLabelModuleObserverType.EnumItemList)
            {
                // The whole list is parsed only to find this button's own text; when CheckValue
                // has no item, the previous text stays.
                string strText = EnumItem.Find(EnumItem.Parse(newValue), m_iCheckValue);
                if (strText != null)
                    Text = strText;
            }
        }

        private void OnValueUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
        {
            // The guard keeps the check that the observed value makes from being written back by
            // OnCheckedChanged. For example, with CheckValue 2, a value of 2 checks the button and
            // any other value unchecks it.
            m_bUpdating = true;
            Checked = (Convert.ToInt32(newValue) == m_iCheckValue);
            m_bUpdating = false;
        }

        private void ReleaseLink()
        {
            if (m_Link != null)
            {
                // Released before a new link is made, and again on disposal; the field is nulled
                // so neither path releases it twice.
                m_Link.Release();
                m_Link = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                ReleaseLink();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A group box with the text of its variable from the label module.
    /// </summary>
    public class BaseGroupBox : GroupBox, IGenericControl
    {
        /// <summary>
        /// Passed with the scope and usage to AttachText for the caption; the group box observes no
        /// value.
        /// </summary>
        private enumSDKAccessType m_enAccessType = enumSDKAccessType.SA_WRITE;
        private EnumBaseLabelType m_enLabelType = EnumBaseLabelType.ltLabel;
        private enumSDKLabelUsage m_enLabelUsage = enumSDKLabelUsage.unknown;
        private string m_strVariableName = string.Empty;
        private string m_strScope = "GLOBAL";
        private bool m_bOnlyLabelObserver = false;
        private bool m_bUseValidity = false;
        private enumWriteValueMode m_enWriteValueMode = enumWriteValueMode.Stop;

        private GenericControlLink m_Link = null;

        #region properties
        public enumSDKAccessType AccessType
        {
            get { return m_enAccessType; }
            set { m_enAccessType = value; }
        }

        public EnumBaseLabelType LabelType
        {
            get { return m_enLabelType; }
            set { m_enLabelType = value; }
        }

        public enumSDKLabelUsage LabelUsage
        {
            get { return m_enLabelUsage; }
            set { m_enLabelUsage = value; }
        }

        public string VariableName
        {
            get { return m_strVariableName; }
            set { m_strVariableName = value; }
        }

        public string Scope
        {
            get { return m_strScope; }
            set { m_strScope = value; }
        }

        public bool OnlyLabelObserver
        {
            get { return m_bOnlyLabelObserver; }
            set { m_bOnlyLabelObserver = value; }
        }

        public bool UseValidity
        {
            get { return m_bUseValidity; }
            set { m_bUseValidity = value; }
        }

        /// <summary>
        /// Kept only: a group box writes nothing.
        /// </summary>
        public enumWriteValueMode WriteValueMode
        {
            get { return m_enWriteValueMode; }
            set { m_enWriteValueMode = value; }
        }
        #endregion

        void IGenericControl.Attach(BaseContainerControl container, IXPComponentManager componentManager)
        {
            // The caption comes through the same helper as the button and check box; the old link
            // is handed in and the returned link is kept.
            m_Link = GenericControlLink.AttachText(this, m_Link, container, componentManager,
                m_enAccessType, m_strScope, m_enLabelUsage, m_strVariableName);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_Link != null)
            {
                // Nulling the field keeps a repeated Dispose from releasing the link twice.
                m_Link.Release();
                m_Link = null;
            }
            base.Dispose(disposing);
        }
    }
}
