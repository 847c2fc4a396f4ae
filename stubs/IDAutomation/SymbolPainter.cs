// Part of the stand-in for the IDAutomation barcode libraries (this is not the real library): the
// drawing shared by the stand-in controls. ZXing.Net encodes the data into a matrix of modules
// (one cell per narrow bar, space or square); this class turns centimetre sizes into pixels at the
// control's resolution and paints the modules onto a System.Drawing bitmap.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using ZXing;
using ZXing.Common;

namespace IDAutomation.Windows.Forms
{
    internal static class SymbolPainter
    {
        private const float CentimetresPerInch = 2.54f;

        /// <summary>A length in centimetres as whole pixels at the given resolution.</summary>
        internal static int ToPixels(float centimetres, float dpi)
        {
            if (centimetres <= 0 || dpi <= 0)
            {
                return 0;
            }
            return (int)Math.Round(centimetres / CentimetresPerInch * dpi);
        }

        /// <summary>
        /// The width of one module in whole pixels (at least one), so that every bar of the same
        /// width is drawn with the same number of pixels.
        /// </summary>
        internal static int ModulePixels(float xDimensionCentimetres, float dpi)
        {
            return Math.Max(1, ToPixels(xDimensionCentimetres, dpi));
        }

        /// <summary>
        /// Encodes the data with ZXing.Net at its natural size: one matrix cell per module, no
        /// quiet zone (the controls add their own margins).
        /// </summary>
        internal static BitMatrix Encode(string data, BarcodeFormat format, IDictionary<EncodeHintType, object> hints)
        {
            if (string.IsNullOrEmpty(data))
            {
                throw new ArgumentException("There is no data to encode (DataToEncode is empty).");
            }
            var allHints = new Dictionary<EncodeHintType, object>();
            if (hints != null)
            {
                foreach (var hint in hints)
                {
                    allHints[hint.Key] = hint.Value;
                }
            }
            allHints[EncodeHintType.MARGIN] = 0;
            return new MultiFormatWriter().encode(data, format, 0, 0, allHints);
        }

        /// <summary>A new bitmap of the given size and resolution, filled with the background colour.</summary>
        internal static Bitmap NewBitmap(int width, int height, float dpi, Color background)
        {
            var bitmap = new Bitmap(Math.Max(1, width), Math.Max(1, height), PixelFormat.Format32bppArgb);
            if (dpi > 0)
            {
                bitmap.SetResolution(dpi, dpi);
            }
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(background);
            }
            return bitmap;
        }

        /// <summary>
        /// Paints the dark modules of the matrix with their top-left corner at (left, top); each
        /// matrix cell becomes moduleWidth by moduleHeight pixels.
        /// </summary>
        internal static void PaintModules(Graphics graphics, BitMatrix matrix, int left, int top, int moduleWidth, int moduleHeight, Color foreground)
        {
            using (var brush = new SolidBrush(foreground))
            {
                for (int y = 0; y < matrix.Height; y++)
                {
                    int x = 0;
                    while (x < matrix.Width)
                    {
                        if (!matrix[x, y])
                        {
                            x++;
                            continue;
                        }
                        int runStart = x;
                        while (x < matrix.Width && matrix[x, y])
                        {
                            x++;
                        }
                        graphics.FillRectangle(brush, left + runStart * moduleWidth, top + y * moduleHeight,
                            (x - runStart) * moduleWidth, moduleHeight);
                    }
                }
            }
        }

        /// <summary>
        /// A whole two-dimensional symbol: the matrix with a margin of marginLeft pixels left and
        /// right and marginTop pixels above and below.
        /// </summary>
        internal static Bitmap PaintSymbol(BitMatrix matrix, int moduleWidth, int moduleHeight, int marginLeft, int marginTop,
            Color foreground, Color background, float dpi)
        {
            int width = 2 * marginLeft + matrix.Width * moduleWidth;
            int height = 2 * marginTop + matrix.Height * moduleHeight;
            var bitmap = NewBitmap(width, height, dpi, background);
            using (var graphics = Graphics.FromImage(bitmap))
            {
                PaintModules(graphics, matrix, marginLeft, marginTop, moduleWidth, moduleHeight, foreground);
            }
            return bitmap;
        }
    }
}
