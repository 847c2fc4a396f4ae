/*
 * Builds WPF previews of a safety sign from a SafetySelection, with the binding parameter choosing
 * the whole sign, just its header, or just its image fitted into 120x120. Convert first copies the
 * label size from the selected format into the selection and sets viewWidth and delta. Every draw
 * method uses these two fields to map label units to preview pixels, so they must be set before
 * CreateBitmap runs. The layout is computed in label units: initHeader and initImage load the
 * pictures and store their sizes on the selection. drawHeader, drawImage and drawLegend then
 * convert those units to pixels and draw. The selection is mutated along the way, including its
 * sizes, images and legend text casing.
 */
using BrilaRix.Model;
using BrilaRix.PrintDoc;
using BrilaRix.ViewModel;
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Data;
using Font = System.Drawing.Font;
using Size = System.Drawing.Size;

namespace BrilaRix.Converters
{
    public class SafetySignsImageConverter : IValueConverter
    {
        #region Private Instance Variables

        /// <summary>
        /// Preview size in pixels. The height stays 150, and Convert recomputes the width from the
        /// label's aspect ratio on each call.
        /// </summary>
        private float viewWidth = 100;
		private float viewHeight = 150;

        /// <summary>
        /// Factor from label pixels at DPI to preview pixels, chosen so that the label height maps
        /// to viewHeight; Convert sets it on each call.
        /// </summary>
        private float delta;

        private MeasureUtil measureUtil = MeasureUtil.GetInstance();
        #endregion

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Box that the header-only and image-only previews are fitted into.
            float maxWidthImage = 120;
            float maxHeightImage = 120;

            if (value == null)
                return null;

            float width, height;
            Image image;
            SafetySelection safety = (SafetySelection)value;
            if (safety.SelectedFormat != null)
            {
                safety.Width = safety.SelectedFormat.Dimensions.Label.Width;
                safety.Height = safety.SelectedFormat.Dimensions.Label.Height;

                // Keeps the label's aspect ratio at a fixed preview height, e.g. a 4 by 6 label
                // gives 150*4/6 = 100 px wide.
                viewWidth = (viewHeight * safety.SelectedFormat.Dimensions.Label.Width) / safety.SelectedFormat.Dimensions.Label.Height;

                // If the label height measures 576 px at 96 DPI, delta is 150/576, so the full
                // label height draws as 150 preview pixels.
                delta = viewHeight / measureUtil.GetMeasureInPixels(safety.SelectedFormat.Dimensions.Label.Height, safety.SelectedFormat, DPI);
            }
            else
            {
                // Without a selected format no size is known, so nothing is drawn.
                return null;
            }

            int param = System.Convert.ToInt32(parameter);
            switch (param)
            {
                case 1:
                    Bitmap bmp = CreateBitmap(safety);
                    if (bmp == null) return null;
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                    {
                        bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                        ms.Position = 0;
                        System.Windows.Media.Imaging.BitmapImage image2 = new System.Windows.Media.Imaging.BitmapImage();
                        image2.BeginInit();
                        image2.StreamSource = ms;
                        image2.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                        image2.EndInit();
                        return image2;
                    }
                case 2:
                    SafetyHeaderConverter converterHeader = new SafetyHeaderConverter();
                    // The header comes from HeaderPath when it is set, otherwise from the current
                    // legend's Header through SafetyHeaderConverter. With neither source, image is
                    // null and so is the result.
                    image = getImage(safety.HeaderPath, safety.CurrentLegend != null ? (System.Windows.Media.Imaging.BitmapImage) converterHeader.Convert(safety.CurrentLegend.Header, null, null, null) : null);
                    if (image == null) return null;
                    // Fitting keeps the aspect ratio. The sizes are truncated to whole pixels
                    // before the exact-size ScaleImage.
                    float[] headerSizes = getOptimalImageSize(image, maxWidthImage, maxHeightImage);
                    width = (int)headerSizes[0]; height = (int)headerSizes[1];
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                    {
                        ScaleImage(image, System.Convert.ToInt32(width), System.Convert.ToInt32(height)).Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                        ms.Position = 0;
                        System.Windows.Media.Imaging.BitmapImage image2 = new System.Windows.Media.Imaging.BitmapImage();
                        image2.BeginInit();
                        image2.StreamSource = ms;
                        image2.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                        image2.EndInit();
                        return image2;
                    }
                case 3:
                    SafetyImageConverter converterImage = new SafetyImageConverter();
                    // Same flow as the header case, using ImagePath or else the legend's Image
                    // through SafetyImageConverter.
                    image = getImage(safety.ImagePath, safety.CurrentLegend != null ? (System.Windows.Media.Imaging.BitmapImage) converterImage.Convert(safety.CurrentLegend.Image, null, null, null) : null);
                    if (image == null) return null;
                    float[] imageSizes = getOptimalImageSize(image, maxWidthImage, maxHeightImage);
                    width = (int)imageSizes[0]; height = (int)imageSizes[1];
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                    {
                        ScaleImage(image, System.Convert.ToInt32(width), System.Convert.ToInt32(height)).Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                        ms.Position = 0;
                        System.Windows.Media.Imaging.BitmapImage image2 = new System.Windows.Media.Imaging.BitmapImage();
                        image2.BeginInit();
                        image2.StreamSource = ms;
                        image2.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                        image2.EndInit();
                        return image2;
                    }
                default:
                    return null;
            }

        }

        #region Public Methods
        /// <summary>
        /// Lays out the sign in label units and then draws it in preview pixels. Each known
        /// FormatType sizes the canvas through initObjImage; any other FormatType returns the
        /// untouched 1x1 starter bitmap.
        /// </summary>
        private Bitmap CreateBitmap(SafetySelection safety)
        {
            if (safety == null)
                return null;
            Bitmap objBmpImage = new Bitmap(1, 1);
            float[] optimalImageSizes;

            Graphics objGraphics = Graphics.FromImage(objBmpImage);
            switch (safety.FormatType)
            {
			    case 1:
				    //Normal
					initObjImage(ref objBmpImage, viewWidth, viewHeight, ref objGraphics);

					initHeader(safety);
                    drawHeader(objGraphics, safety, 0, 0, safety.HeaderWidth, safety.HeaderHeight);

                    initImage(safety);
                    // The normal layout stacks header, image and legend. The image gets the height
                    // left after one third is reserved for the legend and, unless the header is
                    // preprinted, after the header as well. E.g. Height 6 and HeaderHeight 2 leave
                    // 6 - 2 - 2 = 2 for the image.
                    if (safety.Configure.PreprintedHeader)
                        safety.ImageHeight = safety.Height - safety.Height/ 3;
                    else
                        safety.ImageHeight = safety.Height - safety.Height / 3 - safety.HeaderHeight;

                    safety.ImageWidth = safety.Width;
                    if (safety.Image != null)
                    {
                        // ImageWidth and ImageHeight become the fitted size, and that fitted
                        // height also decides where the legend starts.
                        optimalImageSizes = getOptimalImageSize(safety.Image, safety.ImageWidth, safety.ImageHeight);

                        safety.ImageWidth = optimalImageSizes[0];
                        safety.ImageHeight = optimalImageSizes[1];

                        float im_w = safety.ImageWidth, im_h = safety.ImageHeight;
                        // With a preprinted header, the header height was not reserved above. The
                        // drawn image is therefore refitted into a box shorter by HeaderHeight,
                        // while the stored size keeps the larger fit.
                        if (safety.Configure.PreprintedHeader)
                        {
                            optimalImageSizes = getOptimalImageSize(safety.Image, safety.ImageWidth, safety.ImageHeight - safety.HeaderHeight);
                            im_w = optimalImageSizes[0]; im_h = optimalImageSizes[1];
                        }
                        drawImage(objGraphics, safety, (safety.Width - im_w) / 2, safety.HeaderHeight, im_w, im_h);
                    }

                    // The legend starts right below the fitted image and takes the remaining
                    // height, so a short image leaves more room for text.
                    float previousItemsHeight = safety.HeaderHeight + safety.ImageHeight;
                    
                    drawLegend(objGraphics, safety, 0, previousItemsHeight, safety.Width, safety.Height - previousItemsHeight);
                    break;
                case 2:
					//Folded
					initHeader(safety);
                    initObjImage(ref objBmpImage, viewWidth, viewHeight, ref objGraphics);
                    drawHeader(objGraphics, safety, 0, 0, safety.HeaderWidth, safety.HeaderHeight);
                    // The folded layout puts the legend in the left half below the header, and the
                    // image centered in the right half.
                    drawLegend(objGraphics, safety, 0, safety.HeaderHeight, safety.Width / 2, safety.Height - safety.HeaderHeight);

                    initImage(safety);

                    if (safety.Configure.PreprintedHeader)
                        safety.ImageHeight = safety.Height;
                    else
                        safety.ImageHeight = safety.Height - safety.HeaderHeight;

                    safety.ImageWidth = safety.Width / 2;

                    if (safety.Image != null)
                    {
                        optimalImageSizes = getOptimalImageSize(safety.Image, safety.ImageWidth, safety.ImageHeight);

                        safety.ImageWidth = optimalImageSizes[0];
                        safety.ImageHeight = optimalImageSizes[1];


                        float im_w = safety.ImageWidth, im_h = safety.ImageHeight;
                        if (safety.Configure.PreprintedHeader)
                        {
                            optimalImageSizes = getOptimalImageSize(safety.Image, safety.ImageWidth, safety.ImageHeight - safety.HeaderHeight);
                            im_w = optimalImageSizes[0]; im_h = optimalImageSizes[1];
                        }
                        // x centers the image within the right half; y centers it in the space
                        // below the header.
                        drawImage(objGraphics, safety, safety.Width / 2 + (safety.Width / 2 - im_w) / 2, safety.HeaderHeight + (safety.Height - safety.HeaderHeight - im_h) / 2, im_w, im_h);
                    }
                    using (System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black, safety.DelimeterWidth))
                    {
                        // The divider runs down the middle of the view, from the bottom of the
                        // header (converted to preview pixels) to the bottom of the view.
                        objGraphics.DrawLine(pen, viewWidth / 2, measureUtil.GetMeasureInPixels(safety.HeaderHeight, safety.SelectedFormat, DPI) * delta, viewWidth / 2, viewHeight);
                    }
                    break;
                // The wrap-around and stand-alone layouts draw no image; the legend fills the full
                // width below the header.
                case 3:
                    //Wrap Around on Pipe
                    initObjImage(ref objBmpImage, viewWidth, viewHeight, ref objGraphics);
					initHeader(safety);
                    drawHeader(objGraphics, safety, 0, 0, safety.HeaderWidth, safety.HeaderHeight);
                    drawLegend(objGraphics, safety, 0, safety.HeaderHeight, safety.Width, safety.Height - safety.HeaderHeight);
                    break;
                case 4:
	                //Stand Alone
	                initHeader(safety);
					initObjImage(ref objBmpImage, viewWidth, viewHeight, ref objGraphics);
					drawHeader(objGraphics, safety, 0, 0, safety.HeaderWidth, safety.HeaderHeight);
					drawLegend(objGraphics, safety, 0, safety.HeaderHeight, safety.Width, safety.Height - safety.HeaderHeight);
					break;
            }
            objGraphics.Flush();
            return objBmpImage;
        }

        /// <summary>
        /// Replaces the caller's bitmap and Graphics through ref with a white, anti-aliased canvas
        /// of the view size. The float sizes are rounded with Convert.ToInt32.
        /// </summary>
        private static void initObjImage(ref Bitmap objBmpImage, float width, float height, ref Graphics objGraphics)
        {
            objBmpImage = new Bitmap(objBmpImage, new Size(System.Convert.ToInt32(width), System.Convert.ToInt32(height)));
            objGraphics = System.Drawing.Graphics.FromImage(objBmpImage);
            objGraphics.Clear(Color.White);

            objGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            objGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
        }

        private void drawLegend(Graphics objGraphics, SafetySelection safety, float x, float y, float width, float height)
        {
            if (safety.LegendText != null)
            {
                // Positions and sizes arrive in label units and are turned into preview pixels:
                // first measured in pixels at DPI, then scaled by delta.
                x = measureUtil.GetMeasureInPixels(x, safety.SelectedFormat, DPI) * delta;
                y = measureUtil.GetMeasureInPixels(y, safety.SelectedFormat, DPI) * delta;
                width = measureUtil.GetMeasureInPixels(width, safety.SelectedFormat, DPI) * delta;
                height = measureUtil.GetMeasureInPixels(height, safety.SelectedFormat, DPI) * delta;

                StringFormat format = new StringFormat();
                format.Alignment = safety.AlignTextLeft ? StringAlignment.Near : StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;

                System.Globalization.TextInfo textInfo = new System.Globalization.CultureInfo("en-US", false).TextInfo;

                // The casing is written back into the selection. With ANSICaseFormatting the text
                // is lowered and title-cased, e.g. "HIGH VOLTAGE" becomes "High Voltage";
                // otherwise it is made all upper case.
                safety.LegendText = safety.ANSICaseFormatting ? textInfo.ToTitleCase(safety.LegendText.ToLower()) : safety.LegendText.ToUpper();
                Font stringFont = null;
                // Shrinks the font from DEFAULT_SIZE in 0.5 px steps until the text fits both
                // width and height. If no size fits, the last font tried, at 0.5 px, is used.
                for (float size = DEFAULT_SIZE; size > 0; size -= 0.5f)
                {
                    stringFont = new Font("Arial", size, FontStyle.Bold, GraphicsUnit.Pixel);
                    SizeF textSize = objGraphics.MeasureString(safety.LegendText, stringFont);
                    if (textSize.Width <= width && textSize.Height <= height)
                        break;
                }

                SolidBrush brush = new SolidBrush(Color.FromArgb(102, 102, 102));

                objGraphics.DrawString(safety.LegendText,
                    stringFont,
                    brush, new RectangleF(x, y, width, height), format);
            }
        }

        /// <summary>
        /// The image source order is ImagePath first, then the current legend's Image through
        /// SafetyImageConverter. With neither, safety.Image keeps whatever it held before.
        /// </summary>
        private void initImage(SafetySelection safety)
        {
            SafetyImageConverter converter = new SafetyImageConverter();
            if (safety.ImagePath != null)
                safety.Image = getImage(safety.ImagePath, null);
            else
			if (safety.CurrentLegend != null)
                safety.Image = getImage(null, (System.Windows.Media.Imaging.BitmapImage)converter.Convert(safety.CurrentLegend.Image, null, null, null));
        }

        private void drawImage(Graphics objGraphics, SafetySelection safety, float x, float y, float width, float height)
        {
            if (safety.Image != null)
            {
                x = measureUtil.GetMeasureInPixels(x, safety.SelectedFormat, DPI) * delta;
                y = measureUtil.GetMeasureInPixels(y, safety.SelectedFormat, DPI) * delta;
                width = measureUtil.GetMeasureInPixels(width, safety.SelectedFormat, DPI) * delta;
                height = measureUtil.GetMeasureInPixels(height, safety.SelectedFormat, DPI) * delta;
                // The image is stretched to exactly the given size, so callers pass a size already
                // fitted to the image's aspect ratio.
                objGraphics.DrawImage(ScaleImage(safety.Image, System.Convert.ToInt32(width), System.Convert.ToInt32(height)),
                    x, y);
            }
        }

        /// <summary>
        /// Loads the header and sets HeaderWidth to the label width, with HeaderHeight taken from
        /// the picture's aspect ratio. E.g. Width 4 and a 400x100 picture give a HeaderHeight of
        /// 4*100/400 = 1.
        /// </summary>
        private void initHeader(SafetySelection safety)
        {
            SafetyHeaderConverter converter = new SafetyHeaderConverter();
            if (safety.Configure.PreprintedHeader)
            {
				// A preprinted header takes its picture from the preview configuration. If that
				// yields nothing, HeaderWidth and HeaderHeight keep their earlier values.
				safety.Header = getImage(null, (System.Windows.Media.Imaging.BitmapImage)converter.Convert(safety.Configure.Preview.HeaderImage, null, null, null));
				if (safety.Header != null)
                {
                    safety.HeaderWidth = safety.Width;
                    safety.HeaderHeight = (safety.HeaderWidth * safety.Header.Height) / safety.Header.Width;
                }
            }
            else
            {
                if (safety.HeaderPath != null)
                    safety.Header = getImage(safety.HeaderPath, null);
                else if (safety.CurrentLegend != null)
                    safety.Header = getImage(null, (System.Windows.Media.Imaging.BitmapImage)converter.Convert(safety.CurrentLegend.Header + ((safety.Configure.PrinterType == MarkPrintType.CUT || safety.Configure.PrinterType == MarkPrintType.FOLDED_TAPE) ? "_tran" : ""), null, null, null));

                if (safety.Header != null)
                {
                    safety.HeaderWidth = safety.Width;
                    safety.HeaderHeight = (safety.HeaderWidth * safety.Header.Height) / safety.Header.Width;
                }
                else
                {
                    // Without any header picture, a third of the label height is reserved for the
                    // gray placeholder that drawHeader draws.
                    safety.HeaderWidth = safety.Width;
                    safety.HeaderHeight = safety.Height / 3;
                }
            }
        }

        /// <summary>
        /// Converts the header rectangle from label units to preview pixels, then draws the header
        /// stretched to that rectangle, or a placeholder when no header was loaded.
        /// </summary>
        private void drawHeader(Graphics objGraphics, SafetySelection safety, float x, float y, float width, float height)
        {
            x = measureUtil.GetMeasureInPixels(x, safety.SelectedFormat, DPI) * delta;
            y = measureUtil.GetMeasureInPixels(y, safety.SelectedFormat, DPI) * delta;
            width = measureUtil.GetMeasureInPixels(width, safety.SelectedFormat, DPI) * delta;
            height = measureUtil.GetMeasureInPixels(height, safety.SelectedFormat, DPI) * delta;
            if (safety.Header != null)
            {
                objGraphics.DrawImage(ScaleImage(safety.Header, System.Convert.ToInt32(width), System.Convert.ToInt32(height)), x, y);
            }
            else
            {
                Pen pen = new System.Drawing.Pen(System.Drawing.Color.Gray);
                // The placeholder is filled 5 px short of the header height and outlined 1 px
                // inside the fill's width and height.
                objGraphics.FillRectangle(Brushes.LightGray, x, y, System.Convert.ToInt32(width), System.Convert.ToInt32(height - 5));
                objGraphics.DrawRectangle(pen, x, y, System.Convert.ToInt32(width - 1), System.Convert.ToInt32(height - 6));
                pen.Dispose();
            }
        }

        /// <summary>
        /// With a fileName, loads the image from that URI, re-encodes the decoded frame as PNG and
        /// reads it into a GDI+ Bitmap. Otherwise it converts the given BitmapImage, and it returns
        /// null when both arguments are null.
        /// </summary>
        public static Image getImage(string fileName, System.Windows.Media.Imaging.BitmapImage image)
        {
            Image outImage = null;
            if (fileName != null)
            {
                Uri imageUri = new Uri(fileName, UriKind.Absolute);
                System.Windows.Media.Imaging.BitmapEncoder pngEncoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
                pngEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(imageUri));
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    pngEncoder.Save(ms);
                    outImage = new Bitmap(ms);
                }
            }
            else
            if (image != null)
                outImage = PipemarkerImageConverter.BitmapImage2Bitmap(image);

            return outImage;
        }

        /// <summary>
        /// Unlike PipemarkerImageConverter.ScaleImage, which keeps the aspect ratio, this stretches
        /// to exactly newWidth x newHeight and returns a copy of the drawn bitmap.
        /// </summary>
        public static Bitmap ScaleImage(Image image, int newWidth, int newHeight)
        {
            Bitmap newImage = new Bitmap(newWidth, newHeight);
            Graphics.FromImage(newImage).DrawImage(image, 0, 0, newWidth, newHeight);
            return new Bitmap(newImage);
        }

        /// <summary>
        /// Returns the largest [width, height] with the image's aspect ratio that fits inside
        /// maxWidth x maxHeight. Landscape 300x150 in 120x120 gives a height of 150/300*120 = 60,
        /// so 120x60; portrait 100x400 gives a width of 100/400*120 = 30, so 30x120. Square images
        /// take the else branch.
        /// </summary>
        public static float[] getOptimalImageSize(Image image, float maxWidth, float maxHeight)
        {
            float[] outSize = new float[] { maxWidth, maxHeight };

            if (image.Width > image.Height)
            {
                outSize[1] = (image.Height * 1.0f / image.Width) * maxWidth;
                if (outSize[1] > maxHeight)
                {
                    outSize[0] = (image.Width * 1.0f / image.Height) * maxHeight;
                    outSize[1] = maxHeight;
                }
            }
            else
            {
                outSize[0] = (image.Width * 1.0f / image.Height) * maxHeight;
                if (outSize[0] > maxWidth)
                {
                    outSize[0] = maxWidth;
                    outSize[1] = (image.Height * 1.0f / image.Width) * maxWidth;
                }
            }

            return outSize;
        }

        #endregion

        #region Public Const
        /// <summary>
        /// Starting legend font size in pixels, which drawLegend shrinks until the text fits.
        /// </summary>
        public const float DEFAULT_SIZE = 11;
		/// <summary>
		/// Resolution passed to MeasureUtil when turning label measures into pixels.
		/// </summary>
		public const int DPI = 96;

		#endregion
		/// <summary>
		/// Conversion is one-way; binding back throws.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
