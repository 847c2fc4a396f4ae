using System;
using System.Drawing;

namespace BrilaRix.PrintDoc
{
    /// <summary>
    /// A page bitmap drawn into memory mapped from a temporary file: the System.Drawing view of
    /// it, the GDI bitmap handle and the file behind it.
    /// </summary>
    public class BitmapInfo
    {
        public BitmapInfo(Bitmap bitmap, IntPtr hBitmap, string fileName)
        {
            Bitmap = bitmap;
            HBitmap = hBitmap;
            FileName = fileName;
        }

        public Bitmap Bitmap { get; private set; }

        public IntPtr HBitmap { get; private set; }

        public string FileName { get; private set; }
    }
}
