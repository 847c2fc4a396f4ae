// Stand-in for the IDAutomation PDF417 control, IDAutomation.Windows.Forms.PDF417Barcode.PDF417Barcode
// (this is not the real library): only the members 004's Pdf417Barcode generator calls. It is not
// a WinForms control here, only the object that makes the picture: ZXing.Net encodes the symbol
// (its rows are four modules high) at the chosen error correction level and BMPPicture draws it
// with each module XDimensionCM wide at the chosen resolution.
using System;
using System.Collections.Generic;
using System.Drawing;
using ZXing;

namespace IDAutomation.Windows.Forms.PDF417Barcode
{
    public class PDF417Barcode
    {
        /// <summary>
        /// The argument is accepted and not used: 004 always passes true and nothing it does
        /// depends on it.
        /// </summary>
        public PDF417Barcode(bool unused)
        {
            BackColor = Color.White;
            ForeColor = Color.Black;
            DataToEncode = string.Empty;
            Resolution = Resolutions.CustomDPI;
            ResolutionCustomDPI = 96f;
            XDimensionCM = 0.03f;
            TopMarginCM = 0.2f;
            LeftMarginCM = 0.2f;
            PDFErrorCorrectionLevel = 2;
        }

        public string DataToEncode { get; set; }

        public Color BackColor { get; set; }

        public Color ForeColor { get; set; }

        public Resolutions Resolution { get; set; }

        /// <summary>Dots per inch of BMPPicture when Resolution is CustomDPI.</summary>
        public float ResolutionCustomDPI { get; set; }

        /// <summary>Width of one module, in centimetres (rounded to whole pixels, at least one).</summary>
        public float XDimensionCM { get; set; }

        /// <summary>PDF417 error correction level, 0 to 8 (2 unless set).</summary>
        public int PDFErrorCorrectionLevel { get; set; }

        /// <summary>Empty space above and below the symbol, in centimetres.</summary>
        public float TopMarginCM { get; set; }

        /// <summary>Empty space left and right of the symbol, in centimetres.</summary>
        public float LeftMarginCM { get; set; }

        /// <summary>A new picture of the symbol.</summary>
        public Bitmap BMPPicture
        {
            get
            {
                if (PDFErrorCorrectionLevel < 0 || PDFErrorCorrectionLevel > 8)
                {
                    throw new ArgumentException("PDF417 error correction level must be 0 to 8, not " + PDFErrorCorrectionLevel + ".");
                }
                var hints = new Dictionary<EncodeHintType, object>
                {
                    { EncodeHintType.ERROR_CORRECTION, PDFErrorCorrectionLevel }
                };
                var matrix = SymbolPainter.Encode(DataToEncode, BarcodeFormat.PDF_417, hints);
                float dpi = ResolutionCustomDPI > 0 ? ResolutionCustomDPI : 96f;
                int module = SymbolPainter.ModulePixels(XDimensionCM, dpi);
                return SymbolPainter.PaintSymbol(matrix, module, module, SymbolPainter.ToPixels(LeftMarginCM, dpi),
                    SymbolPainter.ToPixels(TopMarginCM, dpi), ForeColor, BackColor, dpi);
            }
        }
    }
}
