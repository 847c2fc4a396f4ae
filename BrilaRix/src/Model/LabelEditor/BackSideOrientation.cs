namespace BrilaRix.Model.LabelEditor
{
    /// <summary>
    /// Orientation of the label back side that defines how the content item on the back side
    /// is displayed.
    /// <para>
    /// The label back side consists of content items that are simally a reverse image of the content items on the front side.
    /// </para>
    /// </summary>
    public enum BackSideOrientation
    {
        /// <summary>
        /// Back side content items are displayed the same way as content items on the front side
        /// </summary>
        Normal,

        /// <summary>
        /// Back side content items are displayed as a revers image of content items on the front side
        /// </summary>
        Inverted
    }
}
