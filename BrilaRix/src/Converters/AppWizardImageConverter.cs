/*
 * Turns a wizard model into the picture shown for it, and converts packed ARGB integers to and
 * from WPF colors. An enabled wizard loads its image straight from the application's pack
 * resources. A disabled wizard's image is grayed and overlaid with a frame whose white is made
 * transparent, then re-encoded through ToBitmapImage. The int/color pair relies on BitConverter
 * byte order, so on a little-endian machine the alpha sits in the highest byte of the int.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using Color = System.Windows.Media.Color;

namespace BrilaRix.Converters
{
    public class AppWizardImageConverter : IValueConverter
    {
        #region Public Static Methods

        public static System.Windows.Media.Imaging.BitmapImage ToBitmapImage(Bitmap bitmap)
        {
			// The PNG is written to memory and read back from position 0. OnLoad caching makes
			// EndInit decode the whole stream, so the BitmapImage stays usable after the using
			// block disposes the stream.
			using (MemoryStream outStream = new MemoryStream())
            {
                bitmap.Save(outStream, System.Drawing.Imaging.ImageFormat.Png);
				outStream.Position = 0;

				System.Windows.Media.Imaging.BitmapImage image2 = new System.Windows.Media.Imaging.BitmapImage();
				image2.BeginInit();
				image2.StreamSource = outStream;
				image2.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
				image2.EndInit();
				return image2;
			}
		}
        #endregion

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var selectedWizard = (BrilaRix.Model.Wizard.Wizard)value;
            // Escaping keeps names with spaces or reserved characters valid inside the pack URI,
            // e.g. "my wizard.png" becomes "my%20wizard.png".
            String escapedImageName = System.Uri.EscapeDataString(selectedWizard.Image);
            System.Uri imgUri = new System.Uri("pack://application:,,,/BrilaRix;component/Resources/Images/Wizards/" + escapedImageName, System.UriKind.Absolute);
            if (!selectedWizard.Enabled)
            {
                System.Uri imgUriFrame = new System.Uri("pack://application:,,,/BrilaRix;component/Resources/Images/noimage_150x150_2.png", System.UriKind.Absolute);
				// The wizard image and the frame are both stretched to 210x210, so drawing the
				// frame at the origin covers the grayed picture exactly.
				Bitmap selectedImage = new Bitmap(Image.FromStream(System.Windows.Application.GetResourceStream(imgUri).Stream), 210, 210);
                GrayScale(selectedImage);
                Bitmap frame = new Bitmap(Image.FromStream(System.Windows.Application.GetResourceStream(imgUriFrame).Stream), 210, 210);
                frame.MakeTransparent(System.Drawing.Color.White);

                Bitmap combinedImages = new Bitmap(210, 210);

                using (Graphics grfx = Graphics.FromImage(combinedImages))
                {
                    grfx.DrawImage(selectedImage, new Point(0, 0));
                    grfx.DrawImage(frame, new Point(0, 0));
                }

                return ToBitmapImage(combinedImages);
            }
            return new System.Windows.Media.Imaging.BitmapImage(imgUri);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #region Private Instance Methods

        /// <summary>
        /// Each pixel becomes the integer mean of its three color channels with alpha kept, e.g.
        /// R200 G100 B50 gives 350/3 = 116 for all three.
        /// </summary>
        private static void GrayScale(System.Drawing.Bitmap image)
        {
            int imageWidth = image.Width;
            int imageHeight = image.Height;
            for (int y = 0; y < imageHeight; y++)
            {
                for (int x = 0; x < imageWidth; x++)
                {
                    System.Drawing.Color color = image.GetPixel(x, y);
                    var a = color.A;
                    var r = color.R;
                    var g = color.G;
                    var b = color.B;

                    int value = (r + g + b) / 3;

                    image.SetPixel(x, y, System.Drawing.Color.FromArgb(a, value, value, value));
                }
            }
        }
        #endregion
    }


    public class ColorToIntConverter : IValueConverter
    {
        #region Convert
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
	        int i = (int) value;
	        if (i == 16777215)
	        {
		        Console.WriteLine();
	        }
			// On a little-endian machine c[0] is the lowest byte, so 0xFF336699 maps to A=FF,
			// R=33, G=66, B=99.
			byte[] c = BitConverter.GetBytes(i);

            return Color.FromArgb(c[3], c[2], c[1], c[0]);
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
	        var wpfColor = (Color) value;
	        // Writes the channels lowest byte first, mirroring Convert, so a color round-trips to
	        // the same int.
	        return BitConverter.ToInt32(new byte[]{ wpfColor.B ,wpfColor.G, wpfColor.R,wpfColor.A }, 0);
        }

        #endregion
    }
}
