using System;

namespace BrilaRix.Model.LabelEditor
{
    /// <summary>
    /// Event args for the <see cref="LabelGridView.RowColumnChangedEvent"/>
    /// </summary>
    public class RowColumnChangedEventArgs : EventArgs
    {
        /// <summary>
        /// A corresponding content item and its property
        /// </summary>
        public StrippedCodeRowColumn WorkItem
        { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="strippedCodeRowColumn">A corresponding <see cref="StrippedCodeRowColumn"/></param>
        public RowColumnChangedEventArgs(StrippedCodeRowColumn strippedCodeRowColumn)
            : base()
        {
            // The work item names the content item together with the property that changed, and
            // handlers act on it.
            WorkItem = strippedCodeRowColumn;
        }
    }

    /// <summary>
    /// Represents a callback that handles row column changed events.
    /// </summary>
    public delegate void RowColumnChangedEventHandler(object sender, RowColumnChangedEventArgs e);
}
