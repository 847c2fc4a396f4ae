/*
 * Renders image items. The constructor loads image bytes from a document image reference, from
 * base64 text in Src, or by BlobId from the current document or the project's documents. It
 * decodes the bytes, inverts the colours when the item asks for it, and passes the result through
 * ImageUtil.SaveImage. It then loads the returned Uri as a BitmapImage. During Render, ScaleItem
 * can push a centred scale to keep the source aspect ratio, and DrawItem stretches the image over
 * the item's final box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Utils;
using log4net;
using BrilaRix.ViewModel;
using System.IO;
using Style = BrilaRix.Model.Style;

namespace BrilaRix.PrintDoc
{
    public class ImageRenderer : FloatItemRenderer<ImageItem>
    {
        private static log4net.ILog AnotarLogger = log4net.LogManager.GetLogger("BrilaRix.PrintDoc.ImageRenderer");
        protected ImageSource ImgSrc;
        protected Document document;
        protected ImageUtil ImageUtil = ImageUtil.GetInstance();

        public ImageRenderer(RenderingContext renderingContext, ImageItem item, Style style, Document document = null) : base(renderingContext, item, style)
        {
            this.document = document;
            // With neither Src nor BlobId set, ImgSrc stays null, and both ScaleItem and DrawItem
            // return without drawing.
            if (!string.IsNullOrEmpty(Item.Src) || Item.BlobId != null)
            {
                InitImageSrc();
            }
        }

        protected void InitImageSrc()
        {
            byte[] imgData = null;

            if (Item.Src != null && !string.IsNullOrEmpty(Item.Src))
            {
                if (Item.Src.StartsWith("document://images"))
                {
                    // The image name is the text after the last slash. First throws
                    // InvalidOperationException if no store key equals it.
                    var imgName = Item.Src.Substring(Item.Src.LastIndexOf("/") + 1);

                    imgData = document.ImageStore.First(x => x.Key.Equals(imgName)).Value;
                }
                else
                {
                    // Any other Src is read as base64, with everything up to the last comma
                    // dropped first.
                    imgData = Decode(GetBase64String(Item.Src));
                }
            }
            else
            {
                imgData = GetImage(Item.BlobId);
            }

            ImgSrc = CreateImageSource(imgData, Item.BlobId);
        }

        /// <summary>
        /// The current document's ImageStore is searched first, then each document of the project
        /// held by LabelEditorViewModel. KeyNotFoundException is thrown if none has the id.
        /// </summary>
        protected byte[] GetImage(string blobId)
        {
            if (document.ImageStore.ContainsKey(blobId))
            {
                return document.ImageStore[blobId];
            }
            foreach (var d in ViewModel.LabelEditorViewModel.Project.Documents)
            {
                if (d.ImageStore.ContainsKey(blobId))
                {
                    return d.ImageStore[blobId];
                }
            }
            throw new KeyNotFoundException("Image was not found in the project");
        }

        protected string GetBase64String(string data)
        {
            // For example, "abc,xyz" yields "xyz", while text with no comma comes back unchanged.
            int dataBegin = data.LastIndexOf(',');

            if (dataBegin >= 0)
            {
                data = data.Substring(dataBegin + 1);
            }
            return data;
        }

        protected override void DrawItem()
        {
            if (ImgSrc == null)
            {
                return;
            }

            // The box starts at the origin and uses the width and height left after the margin and
            // border steps.
            var bounds = new Rect(new System.Windows.Size(Item.Width.GetValueOrDefault(), Item.Height.GetValueOrDefault()));

            RenderingContext.Canvas.DrawImage(ImgSrc, bounds);
        }

        protected override void ScaleItem()
        {
            if (!Item.AspectRatio || ImgSrc == null)
            {
                return;
            }

            var bounds = new Rect(new System.Windows.Size(Item.Width.GetValueOrDefault(), Item.Height.GetValueOrDefault()));

            var srcAspectRatio = ImgSrc.Width / ImgSrc.Height;
            var bndAspectRatio = bounds.Width / bounds.Height;

            // Example: a 200x100 source (2.0) in a 100x100 box (1.0) gives ratio 2, so x stays 1
            // and y scales by 0.5 about the centre, drawing 100x50. A 100x200 source gives ratio
            // 0.5, scaling x by 0.5 instead.
            var ratio = srcAspectRatio / bndAspectRatio;

            RenderingContext.Push(new ScaleTransform(
                ratio < 1 ? ratio : 1,
                ratio > 1 ? 1 / ratio : 1,
                bounds.CenterX(),
                bounds.CenterY()));
        }

        protected byte[] Decode(string src)
        {
            return Convert.FromBase64String(src);
        }

        protected ImageSource CreateImageSource(byte[] data, string imageBlobId)
        {
            AnotarLogger.DebugFormat("Method: 'ImageSource CreateImageSource(Byte[], String)'. Line: ~129. " + "CreateImageSource: data->{0}", data == null ? -1 : data.Length);
            var codec = BitmapDecoder.Create(new MemoryStream(data), BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);
            // Only the first frame of the decoded image is used.
            BitmapSource imageSource = codec.Frames[0];
            if (ShouldInvertImage())
            {
                if (imageBlobId != null)
                {
                    // The "-i" suffix keeps the inverted variant under a different id than the
                    // plain image passed to SaveImage.
                    imageBlobId += "-i";
                }
                // Both branches hand SaveImage a delegate that produces bytes. The Uri it returns,
                // not the decoded frame, becomes the final image source.
                imageSource = CreateBitmapImage(ImageUtil.SaveImage(() => InvertImage(imageSource), imageBlobId));
            }
            else
            {
                imageSource = CreateBitmapImage(ImageUtil.SaveImage(() => data, imageBlobId));
            }

            return imageSource;
        }

        protected BitmapImage CreateBitmapImage(Uri uri)
        {
            var resolution = RenderingContext.Resolution;

            var img = new BitmapImage();
            img.BeginInit();
            img.UriSource = uri;
            img.EndInit();

            return img;
        }

        private BitmapSource InvertImage(BitmapSource imageSource)
        {
            int bitmapBits = imageSource.Format.BitsPerPixel;
            // Partial bytes round up: 10 pixels at 1 bit per pixel give 1.25, plus 0.5 makes 1.75,
            // which rounds to 2 bytes.
            int bitmapStride = (int)Math.Round(imageSource.PixelWidth * bitmapBits / 8.0 + 0.5);
            WriteableBitmap bitmap = new WriteableBitmap(imageSource);
            // The buffer is sized to the row stride, enough for one row at any pixel format.
            byte[] rowBits = new byte[bitmapStride];
            Int32Rect rowRect = new Int32Rect(0, 0, imageSource.PixelWidth, 1);

            // Each row is copied out, inverted and written back in place, one pixel row at a time.
            for (int y = 0; y < imageSource.PixelHeight; y++)
            {

                rowRect.Y = y;

                bitmap.CopyPixels(rowRect, rowBits, bitmapStride, 0);

                InvertColors(rowBits, bitmapBits);

                bitmap.WritePixels(rowRect, rowBits, bitmapStride, 0);
            }

            return bitmap;
        }

        protected void InvertColors(byte[] row, int bitsPerPixel)
        {
            for (int i = 0; i < row.Length; i++)
            {
                // At 32 bits per pixel the fourth byte of each pixel is left alone; at any other
                // depth every byte is inverted, so 0x10 becomes 0xEF.
                if ((bitsPerPixel == 32 && (i % 4) != 3) || bitsPerPixel != 32)
                {
                    row[i] = (byte)~row[i];
                }
            }
        }

        protected virtual bool ShouldInvertImage()
        {
            // Any nonzero Invert value turns inversion on.
            return Item.Invert != 0;
        }
    }
}
