/*
 * Converts legacy Barcode records into BarcodeItem objects for the new label model, through one
 * shared instance taken from Instance. ConvertLegacyBarcodes maps a list through
 * ConvertLegacyBarcode. That method copies the text fields directly and turns each numeric legacy
 * code into a new-model value with the protected Get* helpers: some index into Enum.GetValues,
 * some look up fixed dictionaries, and the rest compare against zero. Once the item is built, the
 * legacy font is turned into metadata and written into the item's new Style.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DbBootstrap.Migration.Model;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.Runtime.Legacy.Metadata;
using BrilaRix.Runtime.Legacy.Metadata.Model;

namespace BrilaRix.Runtime.Legacy.Converters
{
    /// <summary>
    /// Converter class for barcodes. Normal usage of LegacyBarcodeConverter 
    /// is as follows:
    /// Fill BarcodeItem with data using ConvertLegacyBarcodes
    /// </summary>
    public class LegacyBarcodeConverter
    {
        private static readonly object SyncRoot = new object();
        /// <summary>
        /// Volatile together with the locked second null check in Instance lets threads that race
        /// on first access share a single instance.
        /// </summary>
        private static volatile LegacyBarcodeConverter _instance;
        /// <summary>
        /// Maps legacy supplement codes 0, 1 and 2; any other code throws KeyNotFoundException in
        /// GetSupplementSymbology.
        /// </summary>
        private readonly Dictionary<int, SupplementSymbology> _supplementSymbologyMap = new Dictionary<int, SupplementSymbology>()
        {
            {0, SupplementSymbology.None},
            {1, SupplementSymbology.TwoDigit},
            {2, SupplementSymbology.FiveDigit}
        };

        /// <summary>
        /// Keys are the legacy checksum numbers, with 10310 standing for the combined Mod103 plus
        /// Mod10 check; an unlisted number throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<int, ChecksumType> _checksumTypeMap = new Dictionary<int, ChecksumType>()
        {
            {0, ChecksumType.None},
            {10, ChecksumType.Mod10},
            {11, ChecksumType.Mod11},
            {16, ChecksumType.Mod16},
            {43, ChecksumType.Mod43},
            {103, ChecksumType.Mod103},
            {47, ChecksumType.TwoCode47},
            {10310, ChecksumType.Mod103Mod10}
        };

        private LegacyBarcodeConverter()
        {
        }

        public static LegacyBarcodeConverter Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new LegacyBarcodeConverter();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Converts a list of barcodes that can use either one of the legacy types
        /// and converts the elements to the type of BarcodeItem so that they can be used in the new model.
        /// </summary>
        public List<BarcodeItem> ConvertLegacyBarcodes(List<Barcode> legacyBarcodes)
        {
            // Null or empty input gives a new empty list, so callers never receive null.
            List<BarcodeItem> convertedBarcodes = new List<BarcodeItem>();
            if (legacyBarcodes != null && legacyBarcodes.Count > 0)
            {
                convertedBarcodes.AddRange(legacyBarcodes.Select(ConvertLegacyBarcode));
            }

            return convertedBarcodes;
        }

        /// <summary>
        /// Converts a barcode in legacy type and returns a new type called BarcodeItem.
        /// </summary>
        public BarcodeItem ConvertLegacyBarcode(Barcode legacyBarcode)
        {
            // Id is copied from the legacy record, but Uid is a fresh GUID, so converting the same
            // barcode twice gives equal Ids and different Uids.
            var barcodeItem = new BarcodeItem
            {
                //type and font metadata
                Id = legacyBarcode.Id, //only use legacy id here
                Style = new BrilaRix.Model.Style(),

                //barcode properties
                Caption = legacyBarcode.Code,
                Symbology = GetBarcodeSymbology(legacyBarcode),
                SupplementCode = legacyBarcode.SuppCode,
                StartPrefix = legacyBarcode.Prefix,
                StopPrefix = legacyBarcode.Suffix,
                SupplementSymbology = GetSupplementSymbology(legacyBarcode),
                ChecksumType = GetChecksumType(legacyBarcode),
                PdfSecurity = GetPdfSecurityType(legacyBarcode),
                BarDimensions = new BrilaRix.Model.Size() {Width = legacyBarcode.BarWidth, Height = legacyBarcode.BarHeight},
                BarRatio = GetBarRatio(legacyBarcode),
                Inline = true,
                HumanReadableText = GetHumanReadableText(legacyBarcode),
                CaptionPosition = GetCaptionPosition(legacyBarcode),
                CaptionAlign = GetCaptionAlign(legacyBarcode),

                Uid = Guid.NewGuid().ToString()
            };
            // Style has to be created in the initializer above, because the font metadata is
            // written into that existing object and not assigned as a new one.
            var fontMetadata = LegacyFontMetadataBuilder.Instance.BuildFontMetadata(legacyBarcode.Font);
            LegacyFontMetadataConverter.Instance.FillStyleWithFontMetadata(barcodeItem.Style, fontMetadata);
            return barcodeItem;
        }

        /// <summary>
        /// SymbologyId is used as a position in Enum.GetValues, which is ordered by underlying
        /// value; an id outside that range makes GetValue throw IndexOutOfRangeException.
        /// </summary>
        protected BarcodeSymbology GetBarcodeSymbology(Barcode oldBarcode)
        {
            return (BarcodeSymbology)Enum.GetValues(typeof(BarcodeSymbology)).GetValue(oldBarcode.SymbologyId);
        }

        protected SupplementSymbology GetSupplementSymbology(Barcode oldBarcode)
        {
            return _supplementSymbologyMap[oldBarcode.SuppSymbology];
        }

        protected ChecksumType GetChecksumType(Barcode oldBarcode)
        {
            // For a Code39 barcode with checksum 43 the result is returned here; every other case
            // goes to the dictionary lookup.
            if (BarcodeSymbology.Code39.Equals(GetBarcodeSymbology(oldBarcode)))
            {
                if (oldBarcode.ChecksumType.Equals(43))
                {
                    return ChecksumType.Mod43;
                }
            }
            return _checksumTypeMap[oldBarcode.ChecksumType];
        }

        /// <summary>
        /// Positive codes are shifted down by one, so 3 selects position 2; zero or a negative code
        /// selects position 7 of the value-ordered enum array.
        /// </summary>
        protected PdfSecurityType GetPdfSecurityType(Barcode oldBarcode)
        {
            return (PdfSecurityType)Enum.GetValues(typeof(PdfSecurityType)).
                GetValue(oldBarcode.PdfSecurity > 0 ? (oldBarcode.PdfSecurity - 1) : 7);
        }

        /// <summary>
        /// WideNarrowRatio is a direct position in the value-ordered BarRatio values, so
        /// out-of-range ratios throw.
        /// </summary>
        protected BarRatio GetBarRatio(Barcode oldBarcode)
        {
            return (BarRatio)Enum.GetValues(typeof(BarRatio)).
                GetValue(oldBarcode.WideNarrowRatio);
        }

        protected bool GetHumanReadableText(Barcode oldBarcode)
        {
            return oldBarcode.HumanReadable > 0;
        }

        protected CaptionPosition GetCaptionPosition(Barcode oldBarcode)
        {
            // Any positive Position puts the caption on top, while zero or a negative value puts
            // it below.
            return oldBarcode.Position > 0 ? CaptionPosition.Top : CaptionPosition.Bottom;
        }

        protected Allign GetCaptionAlign(Barcode oldBarcode)
        {
            switch (oldBarcode.Alignment)
            {
                case 0:
                    return Allign.Left;
                case 1:
                    return Allign.Center;
                case 2:
                    return Allign.Right;
                // Alignment codes other than 0, 1 and 2 fall back to centered and do not throw.
                default:
                    return Allign.Center;
            }
        }
    }
}
