// Stand-in for the IDAutomation Data Matrix control, IDAutomation.Windows.Forms.DataMatrixBarcode.DataMatrixBarcode
// (this is not the real library): only the members 004's DatamatrixGenerator calls. It is not a
// WinForms control here, only the object that makes the picture: ZXing.Net encodes the symbol (ECC
// 200, square) and BMPPicture draws it black on white at 96 dots per inch (004 sets no
// resolution or colours for Data Matrix) with each module XDimensionCM wide.
using System.Collections.Generic;
using System.Drawing;
using ZXing;
using ZXing.Datamatrix.Encoder;

namespace IDAutomation.Windows.Forms.DataMatrixBarcode
{
    public class DataMatrixBarcode
    {
        private const float Dpi = 96f;

        /// <summary>
        /// The argument is accepted and not used: 004 always passes true and nothing it does
        /// depends on it.
        /// </summary>
        public DataMatrixBarcode(bool unused)
        {
            DataToEncode = string.Empty;
            XDimensionCM = 0.06f;
            TopMarginCM = 0.2f;
            LeftMarginCM = 0.2f;
        }

        public string DataToEncode { get; set; }

        /// <summary>Side of one module, in centimetres (rounded to whole pixels, at least one); 0.06 unless set.</summary>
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
                var hints = new Dictionary<EncodeHintType, object>
                {
                    { EncodeHintType.DATA_MATRIX_SHAPE, SymbolShapeHint.FORCE_SQUARE }
                };
                var matrix = SymbolPainter.Encode(DataToEncode, BarcodeFormat.DATA_MATRIX, hints);
                int module = SymbolPainter.ModulePixels(XDimensionCM, Dpi);
                return SymbolPainter.PaintSymbol(matrix, module, module, SymbolPainter.ToPixels(LeftMarginCM, Dpi),
                    SymbolPainter.ToPixels(TopMarginCM, Dpi), Color.Black, Color.White, Dpi);
            }
        }
    }
}
