/*
 * Renders pipe-marker previews as WPF bitmaps, with the binding parameter choosing what to draw.
 * Parameter 1 composes a label strip from a list of LabelPart, 2 shows the selection's top image
 * and 3 its flow arrow, both fitted into 120x120. Each path builds a System.Drawing bitmap, saves
 * it to a memory stream and loads that stream into a BitmapImage with OnLoad caching. The label
 * strip is drawn in two passes over the same parts: one sums the widths to size the bitmap and one
 * draws. Both passes must therefore size each part the same way.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using BrilaRix.ViewModel;

namespace BrilaRix.Converters
{
    public class PipemarkerImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            String converted;
            System.Windows.Media.Imaging.BitmapImage bmp;
            System.Drawing.Image image;
		    System.Drawing.Bitmap bitmap;

            // Convert.ToInt32 accepts the parameter either as a string from XAML or as a number;
            // any value other than 1, 2 or 3 yields null.
            int param = System.Convert.ToInt32(parameter);
            switch (param)
            {
                case 1:
                    bitmap = CreateBitmap((List<LabelPart>) value);
                    // A null or empty part list gives no bitmap, so the binding receives null.
                    if (bitmap == null) return null;
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                    {
                        bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                        ms.Position = 0;
                        System.Windows.Media.Imaging.BitmapImage image2 = new System.Windows.Media.Imaging.BitmapImage();
                        image2.BeginInit();
                        image2.StreamSource = ms;
                        image2.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                        image2.EndInit();
                        return image2;
                    }
                case 2://Top
                    converted = ((PipemarkerSelection)value).ImagePath;
                    // A selection without an ImagePath yields an empty string rather than null.
                    if (converted == null)
                        return "";
                    // The image is loaded from its absolute URI, converted to a GDI+ bitmap and
                    // fitted into 120x120 before being re-encoded as BMP.
                    image = ScaleImage(BitmapImage2Bitmap(new System.Windows.Media.Imaging.BitmapImage(new Uri(converted, UriKind.Absolute))), 120, 120);
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                    {
                        image.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                        ms.Position = 0;
                        bmp = new System.Windows.Media.Imaging.BitmapImage();
                        bmp.BeginInit();
                        bmp.StreamSource = ms;
                        bmp.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                        bmp.EndInit();
                    }
                    return bmp;
                case 3://Flow Arrow
                    converted = PipemarkerSelection.getArrowImageFile((PipemarkerSelection) value);
                    image = ScaleImage(BitmapImage2Bitmap(new System.Windows.Media.Imaging.BitmapImage(new Uri(converted, UriKind.Absolute))), 120, 120);
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                    {
                        image.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                        ms.Position = 0;
                        bmp = new System.Windows.Media.Imaging.BitmapImage();
                        bmp.BeginInit();
                        bmp.StreamSource = ms;
                        bmp.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                        bmp.EndInit();
                    }
                    return bmp;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Only the first text part (Type 1) decides the result; later text parts are never
        /// checked, and a list with no text part gives false.
        /// </summary>
        private bool TextLengthSearch(List<LabelPart> parts)
        {
            foreach(var item in parts)
            {
                if(item.Type == 1)
                {
                    return item.Value.Length >= 14;
                }
            }
            return false;
        }

        private Bitmap CreateBitmap(List<LabelPart> parts)
        {
            if (parts == null || parts.Count <= 0)
                return null;

            Bitmap objBmpImage = new Bitmap(1, 1);

            int width = 0;

            var objGraphics = Graphics.FromImage(objBmpImage);

            // A first text of 14 or more characters switches to 28 px text and 32 px tall images,
            // instead of 72 px text and 75 px images.
            bool lengthCheck = TextLengthSearch(parts);
            int fontHeight = lengthCheck ? 28 : 72;
            int imageHeight = lengthCheck ? 32 : 75;

            var verySmallFont = new Font("Arial", fontHeight, FontStyle.Bold, GraphicsUnit.Pixel);

            // This first pass only measures: text through MeasureString and images by scaling
            // them. Parts of any other Type add no width.
            foreach (LabelPart item in parts)
            {
                switch (item.Type)
                {
                    case 1://text
                        width += (int)objGraphics.MeasureString(item.Value, verySmallFont).Width;
                        break;
                    case 2://image
                        System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(item.Value, UriKind.Absolute));
                        // The image's own Width is passed as the width bound, which keeps the
                        // ratio at most about 1 when its WPF width matches its pixel width. Tall
                        // images then shrink to imageHeight and short ones are not enlarged.
                        var image = ScaleImage(BitmapImage2Bitmap(bitmapImage), (int)bitmapImage.Width, imageHeight);
                        width += image.Width;
                        break;
                }
            }

            // The 1x1 bitmap only served to obtain a Graphics for measuring; here it is replaced
            // by a bitmap sized to the summed width and the chosen height.
            objBmpImage = new Bitmap(objBmpImage, new Size(width, imageHeight));
            objGraphics = System.Drawing.Graphics.FromImage(objBmpImage);
            objGraphics.Clear(Color.White);
            objGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            objGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

            SolidBrush brush = new SolidBrush(Color.FromArgb(102, 102, 102));

            int realWidth = 0;
            foreach (LabelPart item in parts)
            {
                // From the second part on, a 1 px light gray line is drawn before each part, and
                // the x offset advances past it.
                if (realWidth > 0)
                {
                    objGraphics.FillRectangle(Brushes.LightGray, realWidth, 0, 1, imageHeight);
                    realWidth++;
                }
                switch (item.Type)
                {
                    case 1://text
                        objGraphics.DrawString(item.Value, verySmallFont, brush, realWidth, 0);
                        realWidth += (int)objGraphics.MeasureString(item.Value, verySmallFont).Width;
                        break;
                    case 2://image
                        System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(item.Value, UriKind.Absolute));
                        Image image = ScaleImage(BitmapImage2Bitmap(bitmapImage), (int)bitmapImage.Width, imageHeight);
                        objGraphics.DrawImage(image, realWidth, 0);
                        realWidth += image.Width;
                        break;
                }
            }

            objGraphics.Flush();

            return objBmpImage;
        }
		/// <summary>
		/// Encodes the WPF image to BMP in memory and copies the decoded Bitmap into another one,
		/// so the returned bitmap no longer reads from the stream that the using block disposes.
		/// </summary>
		public static Bitmap BitmapImage2Bitmap(System.Windows.Media.Imaging.BitmapImage bitmapImage)
		{
			using (System.IO.MemoryStream outStream = new System.IO.MemoryStream())
			{
				System.Windows.Media.Imaging.BitmapEncoder enc = new System.Windows.Media.Imaging.BmpBitmapEncoder();
				enc.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bitmapImage));
				enc.Save(outStream);
				return new Bitmap(new Bitmap(outStream));
			}
		}
		/// <summary>
		/// Fits the image inside maxWidth x maxHeight while keeping its aspect ratio. For 300x150
		/// into 120x120 the ratios are 0.4 and 0.8, the smaller wins, and the result is 120x60.
		/// Sizes are truncated to whole pixels, and images smaller than the box are enlarged.
		/// </summary>
		public static Bitmap ScaleImage(Image image, int maxWidth, int maxHeight)
        {
            var ratioX = (double)maxWidth / image.Width;
            var ratioY = (double)maxHeight / image.Height;
            var ratio = Math.Min(ratioX, ratioY);

            var newWidth = (int)(image.Width * ratio);
            var newHeight = (int)(image.Height * ratio);

            var newImage = new System.Drawing.Bitmap(newWidth, newHeight);
            System.Drawing.Graphics.FromImage(newImage).DrawImage(image, 0, 0, newWidth, newHeight);
            return new Bitmap(newImage);
        }

        /// <summary>
        /// Conversion is one-way; binding back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
