using System;

namespace BrilaRix.Model.LabelEditor
{
    /// <summary>
    /// Represents a callback that handles row column changed events.
    /// </summary>
    public delegate void RowColumnChangedEventHandler(object sender, RowColumnChangedEventArgs e);
}
