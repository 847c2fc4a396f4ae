/*
 * Creates an inline ImageItem whose height matches one line of the given font. The line height is
 * the font size times the WPF FontFamily line spacing, rounded up. The image's pixel size comes
 * from decoding its bytes with System.Drawing, and the width is scaled to keep the original aspect
 * ratio. The class is a lazily created singleton.
 */
namespace BrilaRix.Runtime.Legacy.Metadata
{
    using BrilaRix.Model;
    using BrilaRix.Model.LabelNs;
    using BrilaRix.Runtime.Legacy.Metadata.Model;
    using System;
    using System.IO;
    using System.Windows.Media;
    using ImageMetadata = BrilaRix.Runtime.Legacy.Metadata.Model.ImageMetadata;

    public class LegacyImageMetadataConverter
    {
        private static readonly object SyncRoot = new object();
        private static volatile LegacyImageMetadataConverter _instance;

        private LegacyImageMetadataConverter()
        {
        }

        public static LegacyImageMetadataConverter Instance
        {
            get
            {
                if (_instance != null) return _instance;
                lock (SyncRoot)
                {
                    if (_instance == null)
                        _instance = new LegacyImageMetadataConverter();
                }

                return _instance;
            }
        }

        public ImageItem ConvertImageMetadata(FontMetadata font, ImageMetadata image, BrilaRix.Model.Format format)
        {
            var fontFamily = new FontFamily(font.Family);
            // Example: size 12 with a LineSpacing of 1.15 gives 13.8, which Math.Ceiling rounds up
            // to 14.
            double fontSize = font.Size * fontFamily.LineSpacing;
            var imgHeight = Math.Ceiling(fontSize);
            int width;
            int height;

            // Only the decoded width and height are kept; they become OriginWidth and OriginHeight
            // and drive the width scaling.
            using (var ms = new MemoryStream(image.ImageData))
            {
                var i = System.Drawing.Image.FromStream(ms);
                width = i.Width;
                height = i.Height;
            }

            float newHeight;
            float newWidth;
            // Both branches multiply the rounded line height by 1.3333333333 and differ only in
            // the divisor, so a line height of 14 gives about 0.194 in the Inches branch. The
            // width is that height times the pixel width over the pixel height.
            if (format.Unit == Unit.Inches)
            {
                newHeight = Convert.ToSingle(imgHeight * 1.3333333333 / 96.0000000000011);
                newWidth = Convert.ToSingle(newHeight / height * width);
            }
            else
            {
                newHeight = Convert.ToSingle(imgHeight * 1.3333333333 / 3.779528);
                newWidth = Convert.ToSingle(newHeight / height * width);
            }

            // The new Style has only its Id set, taken from the font metadata, and every call gets
            // a fresh Guid as Uid.
            var imageItem = new ImageItem
            {
                BlobId = image.UID,
                Height = newHeight,
                Width = newWidth,
                Inline = true,
                OriginWidth = width,
                OriginHeight = height,
                Angle = 0,
                Style = new Style { Id = font.Id },
                AspectRatio = false,
                Uid = Guid.NewGuid().ToString()               
            };
            return imageItem;
        }
    }
}
