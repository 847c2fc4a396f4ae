using System;
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;
using BrilaRix.Runtime.Utils;

namespace BrilaRix.PrintDoc.Utils
{
	/// <summary>
	/// Provides operations with images supporting real image operations and cache.
	/// </summary>
	public class ImageUtil
	{
		/// <summary>
		/// Returns image util singleton
		/// </summary>
		/// <returns>image util singleton</returns>
		public static ImageUtil GetInstance()
		{
			// The instance is created by the static field initializer at the end of the class, so
			// every caller shares one cache and one TempFileUtil.
			return Instance;
		}

		protected TempFileUtil TempFileUtil = TempFileUtil.GetInstance();

		/// <summary>
		/// default constructor.
		/// </summary>
		protected ImageUtil()
		{
		}

		/// <summary>
		/// Saves (caches) an image in a temp file using imageBlobId. If the cached file is missing
		/// or empty, imageSupplier is executed on demand and the supplied object is saved
		/// in the cache under specified imageBlobId.
		/// </summary>
		/// <param name="imageSupplier">a function returns image object</param>
		/// <param name="imageBlobId">string key uniquely identifying image resourse used as a file name</param>
		/// <returns>image file URI</returns>
		public Uri SaveImage(Func<object> imageSupplier, string imageBlobId)
		{
			string fileName;
			if (imageBlobId != null)
			{
				// The blob id is used verbatim as the file name, so the same id always maps to the
				// same file and a non-empty existing file is reused without calling imageSupplier.
				// The file is registered for cleanup even when no watch is open.
				fileName = TempFileUtil.TempDir + "\\" + imageBlobId;
				TempFileUtil.RegisterTempFile(fileName);
			}
			else
			{
				// Without an id a new random name is made on each call, so nothing is reused.
				fileName = TempFileUtil.CreateTempFile("img", "");
			}

			FileInfo file = new FileInfo(fileName);
			// A zero-length file counts as missing, so a file left empty by an earlier write is
			// generated again.
			if (!file.Exists || file.Length == 0)
			{
				object image = imageSupplier();

				FileStream fs = System.IO.File.Create(fileName);
				try
				{
					// Objects of any other type leave an empty file, which the length check above
					// will try to fill on the next call.
					if (image is byte[])
					{
						byte[] bytes = (byte[]) image;
						fs.Write(bytes, 0, bytes.Length);
					}
					else if (image is BitmapSource)
					{
						BitmapSource bmp = (BitmapSource) image;
						PngBitmapEncoder encoder = new PngBitmapEncoder();
						encoder.Frames.Add(BitmapFrame.Create(bmp));

						encoder.Save(fs);
					}
				}
				finally
				{
					fs.Close();
				}
			}

			return new Uri(fileName, UriKind.Absolute);
		}

		/// <summary>
		/// Creates BitmapImage from data and caches is using imageId
		/// </summary>
		/// <param name="data">BitmapSource | RenderTargetBitmap | byte[]</param>
		/// <param name="imageId">image ID</param>
		/// <returns>BitmapImage object</returns>
		public System.Windows.Media.ImageSource CreateAndCacheImageSource(object data, string imageId)
		{
			return new BitmapImage(SaveImage(() => data, imageId));
		}

		/// <summary>
		/// Generates image with text
		/// </summary>
		/// <param name="s">text string</param>
		/// <returns>BitmapSource object</returns>
		public BitmapSource GenerateImage(string s)
		{
			// Fixed 960x480 red image with white text wrapped inside a 10-pixel margin.
			Bitmap b = new Bitmap(960, 480);
			using (Graphics g = Graphics.FromImage(b))
			{
				System.Drawing.Font f = new System.Drawing.Font(new System.Drawing.FontFamily("Arial"), 34, System.Drawing.FontStyle.Regular);

				g.Clear(Color.Red);

				g.DrawString(s, f, Brushes.White, new RectangleF(10, 10, 940, 460));
				g.Flush();
			}

			return ConvertBitmapToSource(b);
		}

		public BitmapSource ConvertBitmapToSource(Bitmap bmp)
		{
			// The handle releases the GDI bitmap from GetHbitmap when the using block ends; by
			// then the BitmapSource holds its own copy of the pixels.
			using (SafeHBitmapHandle handle = new SafeHBitmapHandle(bmp.GetHbitmap(), true))
			{
				BitmapSource source =
					System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(handle.DangerousGetHandle(), IntPtr.Zero,
					                                                             System.Windows.Int32Rect.Empty,
					                                                             BitmapSizeOptions.FromWidthAndHeight(bmp.Width,
					                                                                                                  bmp.Height));

				// Freezing lets the source be used from threads other than the one that created
				// it.
				source.Freeze();
				return source;
			}
		}

		protected static ImageUtil Instance = new ImageUtil();
	}
}
