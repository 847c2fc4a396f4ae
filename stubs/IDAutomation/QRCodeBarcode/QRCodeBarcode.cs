// Stand-in for the IDAutomation QR Code control, IDAutomation.Windows.Forms.QRCodeBarcode.QRCodeBarcode
// (this is not the real library): only the members 004's QrCodeGenerator calls. It is not a
// WinForms control here, only the object that makes the picture: ZXing.Net encodes the symbol
// (error correction level M; UTF-8 when the data has characters beyond Latin-1) and BMPPicture
// draws it with each module XDimensionCM wide at the chosen resolution.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ZXing;
using ZXing.QrCode.Internal;

namespace IDAutomation.Windows.Forms.QRCodeBarcode
{
    public class QRCodeBarcode
    {
        /// <summary>
        /// The argument is accepted and not used: 004 always passes true and nothing it does
        /// depends on it.
        /// </summary>
        public QRCodeBarcode(bool unused)
        {
            BackColor = Color.White;
            ForeColor = Color.Black;
            DataToEncode = string.Empty;
            Resolution = Resolutions.CustomDPI;
            ResolutionCustomDPI = 96f;
            XDimensionCM = 0.06f;
            TopMarginCM = 0.2f;
            LeftMarginCM = 0.2f;
        }

        public string DataToEncode { get; set; }

        public Color BackColor { get; set; }

        public Color ForeColor { get; set; }

        public Resolutions Resolution { get; set; }

        /// <summary>Dots per inch of BMPPicture when Resolution is CustomDPI.</summary>
        public float ResolutionCustomDPI { get; set; }

        /// <summary>Side of one module, in centimetres (rounded to whole pixels, at least one).</summary>
        public float XDimensionCM { get; set; }

        /// <summary>Empty space above and below the symbol, in centimetres.</summary>
        public float TopMarginCM { get; set; }

        /// <summary>Empty space left and right of the symbol, in centimetres.</summary>
        public float LeftMarginCM { get; set; }

        /// <summary>A new picture of the symbol.</summary>
        public Bitmap BMPPicture
        {
            get
            {
                string data = DataToEncode ?? string.Empty;
                var hints = new Dictionary<EncodeHintType, object>
                {
                    { EncodeHintType.ERROR_CORRECTION, ErrorCorrectionLevel.M }
                };
                if (data.Any(c => c > '\u00FF'))
                {
                    hints[EncodeHintType.CHARACTER_SET] = "UTF-8";
                }
                var matrix = SymbolPainter.Encode(data, BarcodeFormat.QR_CODE, hints);
                float dpi = ResolutionCustomDPI > 0 ? ResolutionCustomDPI : 96f;
                int module = SymbolPainter.ModulePixels(XDimensionCM, dpi);
                return SymbolPainter.PaintSymbol(matrix, module, module, SymbolPainter.ToPixels(LeftMarginCM, dpi),
                    SymbolPainter.ToPixels(TopMarginCM, dpi), ForeColor, BackColor, dpi);
            }
        }
    }
}
