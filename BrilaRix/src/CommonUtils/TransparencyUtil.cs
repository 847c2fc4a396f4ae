/*
 * Scales the alpha of every pixel by an opacity factor and returns a new Bgra32 bitmap; the source
 * is converted to Bgra32 first if needed.
 */
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace BrilaRix.CommonUtils
{
    public static class TransparencyUtil
    {
        /// <summary>
        /// Get a BitmapSource with transparency.
        /// </summary>
        /// <param name="source">Source</param>
        public static BitmapSource ApplyTransparency(BitmapSource source, double opacity)
        {
            if (source.Format != PixelFormats.Bgra32)
            {
                source = new FormatConvertedBitmap(source, PixelFormats.Bgra32, null, 0);
            }

            // This gives the bytes per row, rounded up. At 32 bits per pixel, a width of 10 gives
            // (320+7)/8 = 40.
            int stride = (source.PixelWidth * source.Format.BitsPerPixel + 7) / 8;
            byte[] pixels = new byte[source.PixelHeight * stride];
            source.CopyPixels(pixels, stride, 0);
            for (int i = 0; i < pixels.Length; i += 4)
            {
                // Alpha is the fourth byte of each BGRA pixel. With opacity 0.5, an alpha of 200
                // becomes 100.
                pixels[i + 3] = (byte)(pixels[i + 3] * opacity);
            }
            return BitmapSource.Create(source.PixelWidth, source.PixelHeight, source.DpiX, source.DpiY, PixelFormats.Bgra32, null, pixels, stride);
        }

    }
}
