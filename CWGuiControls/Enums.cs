namespace CWGuiControls
{
    /// <summary>
    /// Whether a control may be operated: the controls are enabled or disabled by it.
    /// </summary>
    public enum enumHandling
    {
        Disabled = 0,
        Disable = Disabled,
        Enabled = 1,
        Enable = Enabled
    }

    /// <summary>
    /// Where the text of a control comes from.
    /// </summary>
    public enum enumSDKLabelUsage
    {
        /// <summary>
        /// The label of VariableName from the label module.
        /// </summary>
        unknown = 0,
        NONE = unknown,
        DefaultFromSDK = unknown,
        /// <summary>
        /// As the default; a control without VariableName takes its designer text ("#Save#")
        /// without the #'s as the key.
        /// </summary>
        UsingTextAsKey = 1,
        /// <summary>
        /// The value of VariableName instead of its label, where the value is observed.
        /// </summary>
        enSDKLabelUsageValueOnly = 2
    }

    /// <summary>
    /// When a control writes a value the user chose to its variable.
    /// </summary>
    public enum enumWriteValueMode
    {
        /// <summary>
        /// At once, through the container's write menu.
        /// </summary>
        WRITEVALUE = 0,
        enWVModeValueSimpleCommand = WRITEVALUE,
        WaitForStatus = 1,
        Control = 2,
        /// <summary>
        /// Never.
        /// </summary>
        Stop = 3
    }
}

namespace CWGuiControls.GenericControl
{
    /// <summary>
    /// What a label shows.
    /// </summary>
    public enum EnumBaseLabelType
    {
        /// <summary>
        /// The text of its variable.
        /// </summary>
        ltLabel = 0,
        Text = ltLabel,
        DIA_Name = ltLabel,
        NONE = ltLabel,
        eBLTNone = ltLabel,
        /// <summary>
        /// Multistate: the item of its variable's item list that SetValue (or the observed
        /// value) selects.
        /// </summary>
        ltCaption = 1,
        Multistate = ltCaption,
        eBLTSDKToolTip = ltCaption,
        LEFT = 2
    }

    /// <summary>
    /// How a combo box shows the items of its item list.
    /// </summary>
    public enum enumSDKShowEnumItems
    {
        sseiEnumTextValue = 0,
        INDEXANDVALUE = 1
    }
}
