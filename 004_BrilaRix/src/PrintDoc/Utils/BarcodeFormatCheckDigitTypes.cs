using BrilaRix.Model.LabelNs;
using System.Collections.Generic;

namespace BrilaRix.PrintDoc.Utils
{
    /// <summary>
    /// Lookup of which checksum types each symbology accepts.
    /// </summary>
    internal class BarcodeFormatCheckDigitTypes
    {
        // what check digit types are supported by which barcode types.
        public static readonly Dictionary<BarcodeSymbology, List<ChecksumType>> SymbologyToChecksumMap = new Dictionary<BarcodeSymbology, List<ChecksumType>>
        {
            { BarcodeSymbology.Unknown, new List<ChecksumType>{ ChecksumType.Unknown, ChecksumType.Default, ChecksumType.Code16k } },
            { BarcodeSymbology.Code128A, new List<ChecksumType>{ ChecksumType.Code128SetA } },
            { BarcodeSymbology.Code128B, new List<ChecksumType>{ ChecksumType.Code128SetB } },
            { BarcodeSymbology.Code128C, new List<ChecksumType>{ ChecksumType.Code128SetC } },
            { BarcodeSymbology.Code128, new List<ChecksumType>{ ChecksumType.Mod103} },
            { BarcodeSymbology.Code39, new List<ChecksumType>{ ChecksumType.Unknown, ChecksumType.Mod43 } },
            { BarcodeSymbology.Code39Extended, new List<ChecksumType>{ ChecksumType.Unknown, ChecksumType.Mod43 } },
            { BarcodeSymbology.Code93, new List<ChecksumType>{ ChecksumType.Code93 } },
            { BarcodeSymbology.Code93Extended, new List<ChecksumType>{ ChecksumType.Code93 } },
            { BarcodeSymbology.CodablockF, new List<ChecksumType>{ ChecksumType.Unknown } },
            { BarcodeSymbology.InterleavedTwoOfFive, new List<ChecksumType>{ ChecksumType.Default } },
            { BarcodeSymbology.ITF14, new List<ChecksumType>{ ChecksumType.Default } },
            { BarcodeSymbology.Code39FullASCII, new List<ChecksumType>{ ChecksumType.Mod43, ChecksumType.Mod103 } },
            { BarcodeSymbology.Codabar, new List<ChecksumType>{ ChecksumType.Unknown, ChecksumType.Default } },
            { BarcodeSymbology.MSIPlessey, new List<ChecksumType>() { ChecksumType.Unknown, ChecksumType.Default, ChecksumType.Mode11, ChecksumType.Mod103Mod10, ChecksumType.Mode11Mode10 } },
            { BarcodeSymbology.Code16K, new List<ChecksumType>{ ChecksumType.Unknown } },
            { BarcodeSymbology.GS1_128, new List<ChecksumType>{ ChecksumType.Code128SetC } },
            { BarcodeSymbology.UPCA, new List<ChecksumType>{ ChecksumType.Default } },
            { BarcodeSymbology.UPCE, new List<ChecksumType>{ ChecksumType.Default } },
            { BarcodeSymbology.ISBN, new List<ChecksumType>{ ChecksumType.Default } },
            { BarcodeSymbology.EAN14, new List<ChecksumType>{ ChecksumType.Default } },
            { BarcodeSymbology.SSCC18, new List<ChecksumType>{ ChecksumType.Unknown } }
        };
    }
}
