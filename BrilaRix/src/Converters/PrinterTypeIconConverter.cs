/*
 * Turns a Base64-encoded image string into a frozen WPF BitmapImage for binding, and returns null
 * for a null or empty string. The value must be a string, since the cast throws otherwise, and
 * malformed Base64 makes FromBase64String throw. Conversion back is not supported.
 */
using System;
using System.IO;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace BrilaRix.Converters
{
    public class PrinterTypeIconConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            string strValue = (string)value;

            if (!string.IsNullOrEmpty(strValue))
            {
                return Base64StringToBitmap(strValue);
            }

            return null;
        }

        public static BitmapImage Base64StringToBitmap(string base64String)
        {
            using (var ms = new MemoryStream(System.Convert.FromBase64String(base64String)))
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.StreamSource = ms;
                // OnLoad decodes during EndInit, so the stream can close; Freeze makes the image
                // usable from other threads.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture) { throw new System.NotSupportedException(); }
    }
}
