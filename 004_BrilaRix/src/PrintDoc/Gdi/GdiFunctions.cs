using System;
using System.Runtime.InteropServices;
using System.Text;

namespace BrilaRix.PrintDoc.Gdi
{
    /// <summary>
    /// The program's native printer helper (GdiFunctions.dll, not in the repository): DEVMODE
    /// queries and edits for the supported drivers, the printer properties dialog, and bitmaps
    /// backed by a mapped file. Signatures as the callers use them.
    /// </summary>
    public static class GdiFunctions
    {
        private const string Library = "GdiFunctions.dll";

        [DllImport(Library, CharSet = CharSet.Unicode)]
        public static extern IntPtr CreateFileMappedBitmap(string fileName, int width, int height, int dpi);

        [DllImport(Library)]
        public static extern IntPtr GetBitmapDataBits(IntPtr hBitmap);

        [DllImport(Library, CharSet = CharSet.Unicode)]
        public static extern int ShowPrinterProperties(string printerName, IntPtr devMode, IntPtr hWnd, bool showDialog);

        [DllImport(Library, CharSet = CharSet.Unicode)]
        public static extern bool SetPageInfo(string printerName, IntPtr devMode, short paper, short width, short height,
            bool dmPaperSizeFlagIsNotRequired, bool isDoubleSidedPrinter, bool alwaysSetDimensions);

        [DllImport(Library)]
        public static extern bool IsNiceDriver(IntPtr devMode);

        [DllImport(Library)]
        public static extern bool IsCabDriver(IntPtr devMode);

        [DllImport(Library)]
        public static extern bool IsPageRotated(IntPtr devMode);

        [DllImport(Library)]
        public static extern int IsLsPanTher(IntPtr devMode);

        [DllImport(Library, CharSet = CharSet.Unicode)]
        public static extern int SetDriverParam(IntPtr devMode, string paramName, string value);

        [DllImport(Library, CharSet = CharSet.Unicode)]
        public static extern int GetPrinterName(IntPtr devMode, StringBuilder name, int capacity);

        [DllImport(Library, CharSet = CharSet.Unicode)]
        public static extern int SetDevMode(string printerName, IntPtr devMode);

        [DllImport(Library)]
        public static extern bool IsMpEpsonDriver(IntPtr devMode);

        [DllImport(Library, CharSet = CharSet.Unicode)]
        public static extern bool MPSetPageSize(string printerName, IntPtr devMode, short paperId, short width, short height);

        [DllImport(Library)]
        public static extern int MpGetResolution(IntPtr devMode);

        [DllImport(Library, CharSet = CharSet.Unicode)]
        public static extern int GetCassetteTapeWidth(string printerName, IntPtr devMode, short paperId, short width, short height);

        [DllImport(Library, CharSet = CharSet.Unicode)]
        public static extern int GetAvailablePages(string printerName, string port, StringBuilder papers, int capacity);

        [DllImport(Library, CharSet = CharSet.Unicode)]
        public static extern int GetDefaultDevMode(string printerName, byte[] devMode, int size);
    }
}
