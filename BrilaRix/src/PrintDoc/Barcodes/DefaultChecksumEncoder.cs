/*
 * Implements IChecksumEncoder. It checks a barcode's symbology and checksum type against the
 * BarcodeFormatCheckDigitTypes table, then passes generation of the data plus check digits to
 * CheckDigitGenerator.
 */
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrilaRix.PrintDoc.Barcodes
{
    internal class DefaultChecksumEncoder : IChecksumEncoder
    {
        public bool IsSupported(BarcodeItem barcodeItem)
        {
            if (barcodeItem == null)
            {
                return false;
            }

            // First try to retrieve the list from the lookup.
            bool found = BarcodeFormatCheckDigitTypes.SymbologyToChecksumMap.TryGetValue(barcodeItem.Symbology, out List<ChecksumType> supportedTypes);

            // A symbology with no row in the map is reported as unsupported instead of throwing.
            if(!found)
            {
                return false;
            }

            // This is an exact enum match, so ChecksumType.None passes only where it is listed,
            // for example Code39 but not Code128A.
            return supportedTypes.Contains(barcodeItem.ChecksumType);
        }

        public string GetDataWithChecksum(BarcodeItem barcodeItem)
        {
            return CheckDigitGenerator.GetDataWithChecksum(barcodeItem);
        }
    }
}
