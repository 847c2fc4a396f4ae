/*
 * Drives a printer job through Win32 GDI. It creates a device context for PrinterName with DevMode
 * and starts a document. For each page it opens a System.Drawing Graphics, lets DrawPage draw, and
 * ends the page, stopping when DrawPage returns false. Drawing goes either straight to the printer
 * or into RenderingBitmap, which is then copied to the page in strips. Between pages an optional
 * ResetDevmode delegate may change the settings, which are applied with ResetDC. After a drawing
 * error the document is still ended, and then Print throws.
 */
using System;
using System.Diagnostics;
using BrilaRix.Model;
using BrilaRix.PrintDoc.Gdi;
using BrilaRix.PrintDoc.Gdi.WinGdi;
using BrilaRix.PrintDoc.Utils;
using System.Printing;
using System.Windows;

using TempFileUtil = BrilaRix.PrintDoc.Utils.TempFileUtil;
using System.Drawing;
using System.Drawing.Imaging;

namespace BrilaRix.PrintDoc
{
    /// <summary>
    /// T is the caller's context object, passed unchanged to both delegates.
    /// </summary>
    public class DocumentPrinter<T>: IDisposable
    {
        #region Properties

        public string PrinterName { get; set; }
        public byte[] DevMode { get; set; }
        public int CurrentPage {get; protected set;}
        public BitmapInfo RenderingBitmap { get; set; }
        public T DrawingContext { get; set; }
        public string PrintJobName { get; set; }
        public DrawPageDelegate DrawPage { get; set; }
        public ResetDevmodeDelegate ResetDevmode{get;set;}

        #endregion

        /// <summary>
        /// PrinterName, DevMode and DrawPage must be set first; the device context stays open until
        /// Dispose.
        /// </summary>
        public void Print()
        {
            InitGraphics();
            StartDocument();
            var hasMorePage = true;
            while (hasMorePage)
            {
                StartPage();
                hasMorePage = DrawPageInternal();
                EndPage(hasMorePage);
            }
            EndDocument();
            // Thrown only after EndDocument, so the job is closed even when a page failed.
            if(_errorMessage != null)
            {
                throw new InvalidOperationException(_errorMessage);
            }
        }

        private void EndDocument()
        {
        	if (WinGdi.EndDoc(_hdc) <= 0)
        	{
        		throw new InvalidOperationException("!!!!! Unable end document");
        	}
        }

        private void EndPage(bool hasMorePage)
        {
            // The Graphics is flushed and disposed before GDI EndPage, so all of its drawing
            // reaches the device context first.
            _graphics.Flush();
            _graphics.Dispose();
            _graphics = null;
            if(WinGdi.EndPage(_hdc) <= 0)
            {
                throw new InvalidOperationException("!!!!! Unable end page");
            }
            // Runs only when another page follows. ResetDC returns the handle to use from then on,
            // so _hdc is replaced.
            if(ResetDevmode != null & hasMorePage)
            {
                ResetDevmode(DevMode, CurrentPage, DrawingContext);
                _hdc = WinGdi.ResetDC(_hdc, DevMode);
            }

        }

        private void StartPage()
        {
            // A new Graphics is created for every page and released in EndPage.
            _graphics = System.Drawing.Graphics.FromHdc(_hdc);
            if (WinGdi.StartPage(_hdc) <= 0)
            {
                throw new InvalidOperationException("!!!!! Unable start page");
            }
        }

        private void StartDocument()
        {
            var docInfo = new DocInfo(PrintJobName);
        	if (WinGdi.StartDoc(_hdc, ref docInfo) <= 0)
			{
			    throw new InvalidOperationException("Unable to start printing. GDI function StartDoc has failed");
			}
        }

        private void InitGraphics()
        {
            _hdc = WinGdi.CreateDC(null, PrinterName, null, DevMode);
            IntPtr zero = IntPtr.Zero;
            if (zero.Equals(_hdc))
            {
                throw new InvalidOperationException("Unable create DC");
            }
        }

        #region Methods

        protected bool DrawPageInternal()
        {
            Console.WriteLine("printing page-> {0}", CurrentPage);
            System.Drawing.Graphics g;
            if(RenderingBitmap != null)
            {
                g = System.Drawing.Graphics.FromImage(RenderingBitmap.Bitmap);
            }else
                g = _graphics;
            try
            {
                g.Clear(System.Drawing.Color.White);
                // The page number is passed and then incremented, so the first call gets 0 and the
                // next call gets 1.
                var result = DrawPage(g, CurrentPage++, DrawingContext);
                g.Flush();
                if(RenderingBitmap != null)
                    DrawImage(_graphics, RenderingBitmap.Bitmap);
                return result;
            }
            catch (Exception e)
            {
                Trace.WriteLine("Print: Failed due to error " + e);
                _errorMessage = e.Message;
            }
            finally
            {
                // Only the bitmap Graphics is disposed here; the printer Graphics is disposed in
                // EndPage.
                if(RenderingBitmap != null)
                    g.Dispose();
            }
            return false;
        }

        protected void DrawImage(System.Drawing.Graphics g, Bitmap bitmap)
        {
            var width = bitmap.Width;
            var height = bitmap.Height;
            var start = 0;
            var hres = bitmap.HorizontalResolution;
            // With the page unit set to inches, scaling by 1/dpi turns pixel coordinates into
            // their physical size; at 180 dpi, 180 pixels span one inch.
            g.PageUnit = System.Drawing.GraphicsUnit.Inch;
            using (var matrix = new System.Drawing.Drawing2D.Matrix(1 / hres, 0, 0, 1 / hres, 0, 0))
                g.MultiplyTransform(matrix);

            //To make it work we must split bitmap vertically in 10 parts, 
            //otherwise it will not render on the printer - printer graphics engine simply can't process
            //so big image in one piece
            if (height > 100)
            {
                var partStartHeight = height/10;
                for (int i = 0; i < 10; i++)
                {
                    g.DrawImage(bitmap,
                        new System.Drawing.Rectangle(0, start, width, partStartHeight),
                        new System.Drawing.Rectangle(0, start, width, partStartHeight),
                        System.Drawing.GraphicsUnit.Pixel);
                    start += partStartHeight;    
                }
            }
            // Draws the rows the strips did not cover, or the whole image when it is 100 pixels
            // high or less. For a height of 1005, each strip is 100 rows, ten strips cover 1000
            // rows, and the last 5 rows are drawn here.
            if (start < height)
            {
                g.DrawImage(bitmap,
                    new System.Drawing.Rectangle(0, start, width, height - start),
                    new System.Drawing.Rectangle(0, start, width, height -start),
                    System.Drawing.GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// Creates a 16-bit System.Drawing bitmap whose pixels live in a file-backed GDI bitmap
        /// stored in a temporary file. Its pixel size is the converted page size times the dpi,
        /// rounded up.
        /// </summary>
        protected BitmapInfo CreateCompatibleBitmap(Format format)
        {
            var bitmapFilename = TempFileUtil.GetInstance().CreateTempFile("print-img", ".bin");
            var pageSize = format.Page.Size;
            PageResolution resolution = null;
            var dpi = 180;
            if (resolution != null)
            {
                dpi = resolution.X ?? 180;
            }
            var width = (int) Math.Ceiling(MeasureUtil.GetInstance().ConvertMeasure(pageSize.Width,Unit.Millimeters, format.Unit)*dpi);
            var height = (int) Math.Ceiling(MeasureUtil.GetInstance().ConvertMeasure(pageSize.Height,Unit.Millimeters, format.Unit)*dpi);
            var bitmap = GdiFunctions.CreateFileMappedBitmap(bitmapFilename, width, height, dpi);
            var bmDataBits = IntPtr.Zero;
            if (bmDataBits.Equals(bitmap))
            {
                throw new InvalidOperationException("Unable allocate memory for the bitmap");
            }
            var dataBits = GdiFunctions.GetBitmapDataBits(bitmap);
            // The stride of 2*width bytes, rounded up to a multiple of four, matches 16 bits per pixel in RGB565
            // with rows padded to four bytes, so it depends on the layout CreateFileMappedBitmap gives.
            var bmp = new System.Drawing.Bitmap(width, height, (2*width + 3) / 4 * 4, PixelFormat.Format16bppRgb565, dataBits);
            bmp.SetResolution(dpi, dpi);
            return new BitmapInfo(bmp, bitmap, bitmapFilename);
        }

        #endregion

        #region Fields

        protected PrintDebugUtil PrintDebugUtil = PrintDebugUtil.GetInstance();
        protected FormatUtil FormatUtil = FormatUtil.GetInstance();
        private System.Drawing.Graphics _graphics;
        private IntPtr _hdc;
        private string _errorMessage;

        #endregion

        #region Methods

        /// <summary>
        /// The handles are reset after release, so a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_graphics != null)
            {
                _graphics.Dispose();
            }
            _graphics = null;
            var zero = IntPtr.Zero;
            if (!zero.Equals(_hdc) && !WinGdi.DeleteDC(_hdc))
            {
                Trace.WriteLine("!!!Unable delete DC");
            }
            _hdc = zero;
        }

        #endregion

        #region Types

        public delegate bool DrawPageDelegate(System.Drawing.Graphics g, int currentPage, T context);

        public delegate void ResetDevmodeDelegate(byte[] devmode, int currentPage, T context);

        #endregion

    }
}
