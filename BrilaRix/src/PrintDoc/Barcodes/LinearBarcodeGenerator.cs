/*
 * Renders one-dimensional barcode items into bitmaps with the IDAutomation linear control.
 * GetBarcode builds a control with a white background, black bars and captions, and the caller's
 * dpi. It then applies symbology, checksum, caption text and bar size in that order, reads the
 * picture and hands it to the base conversion. An item is supported only if its symbology is in
 * the per-instance set, and its caption text comes from the first checksum encoder in the list
 * that accepts the item.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using IDAutomation.Windows.Forms.LinearBarCode;
using log4net;
using BrilaRix.Model.LabelNs;
using BrilaRix.Model;
using BrilaRix.PrintDoc.Gdi;

namespace BrilaRix.PrintDoc.Barcodes
{
    using Font = System.Drawing.Font;

    public class LinearBarcodeGenerator : BaseBarcodeGenerator
    {
        /// <summary>
        /// Used only to log a font family that cannot be created.
        /// </summary>
        private static readonly ILog AnotarLogger = LogManager.GetLogger(typeof(LinearBarcodeGenerator));
        protected TextUtils TextUtils = TextUtils.GetInstance();
        protected PenUtil PenUtil = PenUtil.GetInstance();
        /// <summary>
        /// Each symbology here has a case in ConvertSymbologies; one added here without a matching
        /// case there makes GetBarcode throw InvalidOperationException.
        /// </summary>
        protected HashSet<BarcodeSymbology> SupportedSymbologies = new HashSet<BarcodeSymbology>
        {
            BarcodeSymbology.Codabar,
            BarcodeSymbology.Code128Auto,
            BarcodeSymbology.Code128A,
            BarcodeSymbology.Code128B,
            BarcodeSymbology.Code128C,
            BarcodeSymbology.Code39,
            BarcodeSymbology.Code39Extended,
            BarcodeSymbology.Code93,
            BarcodeSymbology.Code93Extended,
            BarcodeSymbology.Interleaved2Of5,
            BarcodeSymbology.Ucc128,
            BarcodeSymbology.HibcHibcLic,
            BarcodeSymbology.MsiPlessey,
            BarcodeSymbology.EanJan8,
            BarcodeSymbology.PostNetZipPlus4,
            BarcodeSymbology.EanJan13,
            BarcodeSymbology.UpcESystem0,
            BarcodeSymbology.UpcESystem1,
            BarcodeSymbology.UpcA,
        };
        /// <summary>
        /// Order matters: GetChecksumEncoder takes the first encoder whose IsSupported accepts the
        /// item, and NoChecksumEncoder accepts everything, so anything placed after it is never
        /// chosen.
        /// </summary>
        protected IList<IChecksumEncoder> ChecksumEncoders = new List<IChecksumEncoder>
        {
            new CodabarChecksumEncoder(),
            new Code39ChecksumEncoder(),
            new Code39ExtendedChecksumEncoder(),
            new Code93ChecksumEncoder(),
            new Code93ExtendedChecksumEncoder(),
            new NoChecksumEncoder()
		};
        #region Overrides of BaseBarcodeGenerator
        public override bool IsBarcodeSupported(BarcodeItem barcodeItem)
        {
            return barcodeItem != null && SupportedSymbologies.Contains(barcodeItem.Symbology);
        }
        public override System.Windows.Media.Imaging.BitmapSource GetBarcode(BarcodeItem barcodeItem, Unit unit, float dpi, out bool valid)
        {
            // SetXDimension later overwrites XDimensionCM, so 0.01 holds only until then.
            Barcode barcode = new Barcode(true)
            {
                BackColor = Color.White,
                ForeColor = Color.Black,
                CaptionBottomColor = Color.Black,
                CaptionTopColor = Color.Black,
                XDimensionCM = 0.01f,
                Resolution = Resolutions.CustomDPI,
                ResolutionCustomDPI = dpi,
                TopMarginCM = 0,
                LeftMarginCM = 0
            };
            // ConvertSymbologies runs first because it throws for an unmapped symbology and, for
            // Codabar, writes default start and stop characters onto the item.
            ConvertSymbologies(barcodeItem, barcode);
            SetChecksum(barcode, barcodeItem);
            SetTextProperties(barcode, barcodeItem);
            SetXDimension(barcode, barcodeItem, unit);
            var image = barcode.BMPPicture;
            return GetBarcodeInternal(image, out valid);
        }
        #endregion
        /// <summary>
        /// SetTextProperties sets DataToEncode again for every item, so the caption is encoded
        /// either way; what matters here is whether the control appends a check character.
        /// </summary>
        protected void SetChecksum(Barcode barcode, BarcodeItem barcodeItem)
        {
            if(barcodeItem.ChecksumType == ChecksumType.None)
            {
                barcode.CheckCharacter = false;
                barcode.DataToEncode = barcodeItem.Caption;
            }
            else
            {
                barcode.CheckCharacter = true;
            }
        }
        protected void SetXDimension(Barcode barcode, BarcodeItem barcodeItem, Unit unit)
        {
            var barDimensions = barcodeItem.BarDimensions;
            // Dividing the millimetre result by 10 gives centimetres, the unit these control
            // properties take, so 2 mm becomes 0.2 cm.
            barcode.XDimensionCM = (float) (MeasureUtil.ConvertMeasure(barDimensions.Width, Unit.Millimeters, unit)/10);
            barcode.BarHeightCM = (float) (MeasureUtil.ConvertMeasure(barDimensions.Height, Unit.Millimeters, unit) / 10);
        }
        /// <summary>
        /// Maps the caption alignment to a GDI+ string alignment; any Allign value other than the
        /// three handled cases throws.
        /// </summary>
        protected StringAlignment GetTextAlignment(Allign align)
        {
            switch (align)
            {
                case Allign.Center:
                    return StringAlignment.Center;
                case Allign.Left:
                    return StringAlignment.Near;
                case Allign.Right:
                    return StringAlignment.Far;
                default:
                    throw new InvalidOperationException();
            }
        }
        protected void SetTextProperties(Barcode barcode, BarcodeItem barcodeItem)
        {
            // The caption is encoded exactly as given; the checksum encoder only shapes the
            // human-readable text.
            barcode.DataToEncode = barcodeItem.Caption;
            var text = GetChecksumEncoder(barcodeItem).GetDataWithChecksum(barcodeItem);
            // The control's own text is switched off, so only the caption set below is drawn, and
            // nothing at all when HumanReadableText is false.
            barcode.ShowText = false;
            if(!barcodeItem.HumanReadableText)
            {
                return;
            }
            // One font serves both positions, but only the position chosen by CaptionPosition
            // receives text.
            var font = CreateFont(barcodeItem.Style);
            barcode.CaptionFontAbove = font;
            barcode.CaptionFontBelow = font;
            // Any position other than Bottom puts the caption above the bars.
            if (barcodeItem.CaptionPosition == CaptionPosition.Bottom)
            {
                barcode.CaptionBelow = text;
                barcode.CaptionBottomAlignment = GetTextAlignment(barcodeItem.CaptionAlign);
            }
            else
            {
                barcode.CaptionAbove = text;
                barcode.CaptionTopAlignment = GetTextAlignment(barcodeItem.CaptionAlign);
            }
            // Without a style color the captions keep the black set in GetBarcode; if GetColor
            // returns no value, GetValueOrDefault yields a color with all four channels zero,
            // which is fully transparent.
            if(barcodeItem.Style.Color != null)
            {
                var color = PenUtil.GetColor(barcodeItem.Style.Color).GetValueOrDefault();
                var drawingColor = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
                barcode.CaptionBottomColor = drawingColor;
                barcode.CaptionTopColor = drawingColor;
            }
        }
        protected Font CreateFont(Style style)
        {
            // A missing font size falls back to the system default font size.
            var fontSize = style.FontSize.HasValue ? style.FontSize.Value : SystemFonts.DefaultFont.Size;
            Font font;
            try
            {
                // The FontFamily constructor throws for a family name that is not installed; the
                // catch then falls back to Arial at the same size.
                font = new Font(new FontFamily(style.FontFamily), fontSize);
            }
            catch(Exception)
            {
                AnotarLogger.DebugFormat("Unable to create font {0}. 'Arial' will be used instead.", style.FontFamily);
                font = new Font(new FontFamily("Arial"), fontSize);
            }
            return font;
        }
        protected void ConvertSymbologies(BarcodeItem barcodeItem, Barcode barcode)
        {
            switch (barcodeItem.Symbology)
            {
                case BarcodeSymbology.Codabar:
                    barcode.SymbologyID = Symbologies.CODABAR;
                    // Empty start or stop characters default to A and B and are written back onto
                    // the item, so rendering changes the item itself.
                    if (string.IsNullOrEmpty(barcodeItem.StartPrefix))
                    {
                        barcodeItem.StartPrefix = "A";
                    }
                    if (string.IsNullOrEmpty(barcodeItem.StopPrefix))
                    {
                        barcodeItem.StopPrefix = "B";
                    }
                    barcode.CODABARStartChar = barcodeItem.StartPrefix;
                    barcode.CODABARStopChar = barcodeItem.StopPrefix;
                    break;
                // All four Code 128 variants map to the same control symbology, so the chosen
                // subset is not passed on.
                case BarcodeSymbology.Code128Auto:
                case BarcodeSymbology.Code128A:
                case BarcodeSymbology.Code128B:
                case BarcodeSymbology.Code128C:
                    barcode.SymbologyID = Symbologies.CODE128;
                    break;
                case BarcodeSymbology.Code39:
                    barcode.SymbologyID = Symbologies.CODE39;
                    break;
                case BarcodeSymbology.Code39Extended:
                    barcode.SymbologyID = Symbologies.CODE39Extended;
                    break;
                case BarcodeSymbology.Code93:
                    barcode.SymbologyID = Symbologies.CODE93;
                    break;
                case BarcodeSymbology.Code93Extended:
                    barcode.SymbologyID = Symbologies.CODE93Extended;
                    break;
                case BarcodeSymbology.Interleaved2Of5:
                    barcode.SymbologyID = Symbologies.ITF;
                    break;
                case BarcodeSymbology.Ucc128:
                    barcode.SymbologyID = Symbologies.EAN128UCCITF14;
                    break;
                case BarcodeSymbology.HibcHibcLic:
                    barcode.SymbologyID = Symbologies.CODE39;
                    break;
                case BarcodeSymbology.MsiPlessey:
                    barcode.SymbologyID = Symbologies.MSI;
                    break;
                case BarcodeSymbology.EanJan8:
                    barcode.SymbologyID = Symbologies.EAN8;
                    break;
                case BarcodeSymbology.PostNetZipPlus4:
                    barcode.SymbologyID = Symbologies.CODE128;
                    break;
                case BarcodeSymbology.EanJan13:
                    barcode.SymbologyID = Symbologies.EAN13;
                    break;
                // The two UPC-E number systems share one symbology and differ only in UPCESystem.
                case BarcodeSymbology.UpcESystem0:
                    barcode.SymbologyID = Symbologies.UPCE;
                    barcode.UPCESystem = "0";
                    break;
                case BarcodeSymbology.UpcESystem1:
                    barcode.SymbologyID = Symbologies.UPCE;
                    barcode.UPCESystem = "1";
                    break;
                case BarcodeSymbology.UpcA:
                    barcode.SymbologyID = Symbologies.UPCA;
                    break;
                default:
                    throw new InvalidOperationException(barcodeItem.Symbology + " symbology is not supported");
            }
        }
        protected IChecksumEncoder GetChecksumEncoder(BarcodeItem barcodeItem)
        {
            // First throws InvalidOperationException when no encoder accepts the item, which
            // cannot happen while NoChecksumEncoder is in the list.
            return ChecksumEncoders.First(x => x.IsSupported(barcodeItem));
        }
    }
}
