namespace BrilaRix.Model.LabelEditor
{
    /// <summary>
    /// Item selection mode
    /// </summary>
    public enum SelectionMode
    {
        /// <summary>
        /// Only one item can be selected
        /// </summary>
        SINGLE,

        /// <summary>
        /// Multiple items can be selected
        /// </summary>
        MULTIPLE,

        /// <summary>
        /// Multiple items can be selected horizontaly and verticaly providing the entire grid cell content is selected
        /// </summary>
        MULTIPLEHV,

        /// <summary>
        /// Multiple items can be selected horizontaly only
        /// </summary>
        MULTIPLEH,

        /// <summary>
        /// Multiple items can be selected verticaly only
        /// </summary>
        MULTIPLEV
    }
}
