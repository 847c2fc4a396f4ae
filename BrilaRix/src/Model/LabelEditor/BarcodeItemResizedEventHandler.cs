using BrilaRix.Model.LabelNs;
using System;

namespace BrilaRix.Model.LabelEditor
{
    /// <summary>
    /// Represents a callback that handles resized events.
    /// </summary>
    public delegate void BarcodeItemResizedEventHandler(object sender, BarcodeItemResizedEventArgs e);
}
