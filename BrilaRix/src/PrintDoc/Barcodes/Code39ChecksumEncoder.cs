/*
 * Appends a Code 39 modulo-43 check character: each caption character's value is its position in
 * the 43-character table, and the values are summed and reduced mod 43.
 */
using BrilaRix.Model.LabelNs;

namespace BrilaRix.PrintDoc.Barcodes
{
	public class Code39ChecksumEncoder : IChecksumEncoder
	{
		private ModChecksumEncoder _modChecksumEncoder = new ModChecksumEncoder("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%", 43);

		public bool IsSupported(BarcodeItem barcodeItem)
		{
			return (barcodeItem.Symbology == BarcodeSymbology.Code39
			        && barcodeItem.ChecksumType == ChecksumType.Mod43);
		}

		public string GetDataWithChecksum(BarcodeItem barcodeItem)
		{
			// Any caption character outside the table makes GetCharIndex throw.
			return barcodeItem.Caption + _modChecksumEncoder.GetCheckSum(barcodeItem.Caption);
		}
	}
}
