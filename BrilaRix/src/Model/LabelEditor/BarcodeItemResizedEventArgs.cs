/*
 * Carries a barcode item's id and the resized barcode item itself as event data, with explicit
 * JSON property names for serialization.
 */
namespace BrilaRix.Model.LabelEditor
{
	using System;
	using System.Windows;

	using Newtonsoft.Json;
	using BrilaRix.Model.LabelNs;

	public class BarcodeItemResizedEventArgs : EventArgs
    {
		#region Properties

        [JsonProperty("itemId")]
        public string ItemId { get; set; }

		[JsonProperty("item")]
		public BarcodeItem Item { get; set; }

		#endregion
	}
}
