using BrilaRix.Model.LabelNs;
using System;

namespace BrilaRix.Model.LabelEditor
{
    /// <summary>
    /// Event args for the <see cref="LabelGridView.ResizedEvent"/>
    /// </summary>
    public class BarcodeItemResizedEventArgs : EventArgs
    {
        /// <summary>
        /// A resized item.
        /// </summary>
        public BarcodeItem Item { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="barcodeItem">A resized item</param>
        public BarcodeItemResizedEventArgs(BarcodeItem barcodeItem)
            : base()
        {
            // The event carries a reference to the item itself, so handlers see its current state
            // rather than a snapshot.
            this.Item = barcodeItem;
        }
    }

    /// <summary>
    /// Represents a callback that handles resized events.
    /// </summary>
    public delegate void BarcodeItemResizedEventHandler(object sender, BarcodeItemResizedEventArgs e);
}
