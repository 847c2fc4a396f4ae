/*
 * Turns a safety-sign name bound in XAML into the matching embedded PNG, for one-way bindings
 * only. Convert builds a pack URI from Folder and the escaped name, then reads and decodes the
 * resource stream. A subclass picks another folder by overriding Folder.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace BrilaRix.Converters
{
    /// <summary>
    /// A safety sign's pictogram by its name: the image Resources/Images/Safety/Images/{name}.png
    /// of the program; null when there is no name or no such image.
    /// </summary>
    public class SafetyImageConverter : IValueConverter
    {
        /// <summary>
        /// SafetyHeaderConverter overrides this to read from Headers instead.
        /// </summary>
        protected virtual string Folder => "Images";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string name = value as string;
            if (string.IsNullOrEmpty(name))
                return null;
            // Example: "High Voltage" in Images gives .../Safety/Images/High%20Voltage.png.
            var uri = new Uri("pack://application:,,,/BrilaRix;component/Resources/Images/Safety/" + Folder + "/" + Uri.EscapeDataString(name) + ".png", UriKind.Absolute);
            try
            {
                var image = new BitmapImage();
                image.BeginInit();
                // OnLoad decodes the whole image during EndInit.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = Application.GetResourceStream(uri)?.Stream;
                image.EndInit();
                return image.StreamSource == null ? null : image;
            }
            catch (IOException)
            {
                // GetResourceStream throws IOException for a missing resource, and that case also
                // gives null.
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
