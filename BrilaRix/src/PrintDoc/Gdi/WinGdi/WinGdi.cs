using System;
using System.Runtime.InteropServices;

namespace BrilaRix.PrintDoc.Gdi.WinGdi
{
    /// <summary>
    /// The gdi32 printing calls: a printer device context from a DEVMODE, and the document and
    /// page brackets around what is drawn on it.
    /// </summary>
    public static class WinGdi
    {
        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr CreateDC(string driver, string device, string output, byte[] devMode);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr ResetDC(IntPtr hdc, byte[] devMode);

        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        public static extern int StartDoc(IntPtr hdc, ref DocInfo docInfo);

        [DllImport("gdi32.dll")]
        public static extern int EndDoc(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern int StartPage(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern int EndPage(IntPtr hdc);
    }

    /// <summary>
    /// gdi32's DOCINFO: the print job's name; no output file, default data type.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DocInfo
    {
        public int cbSize;
        public string lpszDocName;
        public string lpszOutput;
        public string lpszDatatype;
        public int fwType;

        public DocInfo(string docName)
        {
            cbSize = Marshal.SizeOf(typeof(DocInfo));
            lpszDocName = docName;
            lpszOutput = null;
            lpszDatatype = null;
            fwType = 0;
        }
    }
}
