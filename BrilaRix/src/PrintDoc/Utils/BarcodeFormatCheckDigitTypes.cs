/*
 * Static lookup of the checksum types each barcode symbology accepts.
 * DefaultChecksumEncoder.IsSupported reads it with TryGetValue and then List.Contains.
 */
using BrilaRix.Model.LabelNs;
using System.Collections.Generic;

namespace BrilaRix.PrintDoc.Utils
{
    /// <summary>
    /// A symbology missing from the dictionary is unsupported for every checksum type. Listing None
    /// makes the check digit optional, as for Code39, Codabar and MsiPlessey. Rows without None,
    /// such as UpcA with only Mod10, cause an item set to None to be reported as unsupported.
    /// MsiPlessey is the only row with four choices, and Mod103Mod10 appears only there.
    /// </summary>
    internal class BarcodeFormatCheckDigitTypes
    {
        // what check digit types are supported by which barcode types.
        public static readonly Dictionary<BarcodeSymbology, List<ChecksumType>> SymbologyToChecksumMap = new Dictionary<BarcodeSymbology, List<ChecksumType>>
        {
            { BarcodeSymbology.Code128A, new List<ChecksumType>{ ChecksumType.Mod103 } },
            { BarcodeSymbology.Code128B, new List<ChecksumType>{ ChecksumType.Mod103 } },
            { BarcodeSymbology.Code128C, new List<ChecksumType>{ ChecksumType.Mod103 } },
            { BarcodeSymbology.Code128Auto, new List<ChecksumType>{ ChecksumType.Mod103} },
            { BarcodeSymbology.Code39, new List<ChecksumType>{ ChecksumType.None, ChecksumType.Mod43 } },
            { BarcodeSymbology.Code39Extended, new List<ChecksumType>{ ChecksumType.None, ChecksumType.Mod43 } },
            { BarcodeSymbology.Code93, new List<ChecksumType>{ ChecksumType.TwoCode47 } },
            { BarcodeSymbology.Code93Extended, new List<ChecksumType>{ ChecksumType.TwoCode47 } },
            { BarcodeSymbology.Interleaved2Of5, new List<ChecksumType>{ ChecksumType.Mod10 } },
            { BarcodeSymbology.Codabar, new List<ChecksumType>{ ChecksumType.None, ChecksumType.Mod10 } },
            { BarcodeSymbology.MsiPlessey, new List<ChecksumType>() { ChecksumType.None, ChecksumType.Mod10, ChecksumType.Mod11, ChecksumType.Mod103Mod10 } },
            { BarcodeSymbology.Ucc128, new List<ChecksumType>{ ChecksumType.Mod103 } },
            { BarcodeSymbology.UpcA, new List<ChecksumType>{ ChecksumType.Mod10 } },
            { BarcodeSymbology.UpcESystem0, new List<ChecksumType>{ ChecksumType.Mod10 } },
            { BarcodeSymbology.EanJan13, new List<ChecksumType>{ ChecksumType.Mod10 } },
        };
    }
}
