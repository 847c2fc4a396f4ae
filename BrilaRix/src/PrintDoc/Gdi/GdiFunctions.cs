using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace BrilaRix.PrintDoc.Gdi
{
    /// <summary>
    /// The program's printer helper (its native GdiFunctions.dll is not in the repository), written
    /// over documented Win32 calls: bitmaps backed by a mapped file (gdi32), the DEVMODE checked and
    /// edited by the driver (winspool DocumentProperties, SetPrinter level 9), the driver's papers
    /// (DeviceCapabilities), and the driver's family told by its name (GetPrinter level 2).
    /// The DEVMODE is a DEVMODEW; sizes are in tenths of a millimetre.
    /// SetDriverParam, IsPageRotated, MPSetPageSize and GetCassetteTapeWidth read or write the
    /// private data of a vendor's driver (Nice, cab, Epson MP), a device specific that can't be
    /// known here: each answers "not done" as its callers take it.
    /// </summary>
    public static class GdiFunctions
    {
        private const int DeviceNameChars = 32, SizeOffset = 68, DriverExtraOffset = 70, FieldsOffset = 72,
            PaperSizeOffset = 78, PaperLengthOffset = 80, PaperWidthOffset = 82, PrintQualityOffset = 90, YResolutionOffset = 96;
        private const int DM_PAPERSIZE = 0x2, DM_PAPERLENGTH = 0x4, DM_PAPERWIDTH = 0x8, DMPAPER_USER = 256;
        private const int DM_OUT_BUFFER = 2, DM_IN_PROMPT = 4, DM_IN_BUFFER = 8, IDOK = 1;
        private const short DC_PAPERS = 2, DC_PAPERSIZE = 3, DC_PAPERNAMES = 16;
        private const int PaperNameChars = 64;

        /// <summary>
        /// A top-down 16-bit RGB565 DIB section of width x height pixels at dpi, its bits in the
        /// file mapped into memory; IntPtr.Zero when it can't be made.
        /// </summary>
        public static IntPtr CreateFileMappedBitmap(string fileName, int width, int height, int dpi)
        {
            int stride = (width * 2 + 3) & ~3;
            int pixelsPerMeter = (int)Math.Round(dpi / 0.0254);
            var info = new Rgb565BitmapInfo
            {
                biSize = 40, biWidth = width, biHeight = -height, biPlanes = 1, biBitCount = 16, biCompression = 3,
                biSizeImage = stride * height, biXPelsPerMeter = pixelsPerMeter, biYPelsPerMeter = pixelsPerMeter,
                RedMask = 0xF800, GreenMask = 0x07E0, BlueMask = 0x001F
            };
            // The view that the section maps keeps the mapping and the file open once their handles close.
            using (var mapping = MemoryMappedFile.CreateFromFile(fileName, FileMode.OpenOrCreate, null, (long)stride * height))
            {
                return CreateDIBSection(IntPtr.Zero, ref info, 0, out _, mapping.SafeMemoryMappedFileHandle.DangerousGetHandle(), 0);
            }
        }

        public static IntPtr GetBitmapDataBits(IntPtr hBitmap)
        {
            return GetObject(hBitmap, Marshal.SizeOf(typeof(BitmapHeader)), out BitmapHeader bitmap) == 0 ? IntPtr.Zero : bitmap.bmBits;
        }

        /// <summary>
        /// The driver checks the DEVMODE in place, showing its properties dialog first when asked;
        /// nonzero when it is done (OK in the dialog).
        /// </summary>
        public static int ShowPrinterProperties(string printerName, IntPtr devMode, IntPtr hWnd, bool showDialog)
        {
            return DocumentProperties(printerName, devMode, hWnd, showDialog ? DM_IN_PROMPT : 0) ? 1 : 0;
        }

        /// <summary>
        /// Paper 0 asks for a custom size of width x height, any other the driver's paper of that
        /// id (with the size too when alwaysSetDimensions). dmPaperSizeFlagIsNotRequired leaves a
        /// custom size to the length and width fields alone. True when the driver keeps the paper;
        /// a double-sided printer's page (both sides side by side) is kept as set, unchecked.
        /// </summary>
        public static bool SetPageInfo(string printerName, IntPtr devMode, short paper, short width, short height,
            bool dmPaperSizeFlagIsNotRequired, bool isDoubleSidedPrinter, bool alwaysSetDimensions)
        {
            int fields = Marshal.ReadInt32(devMode, FieldsOffset) & ~(DM_PAPERSIZE | DM_PAPERLENGTH | DM_PAPERWIDTH);
            if (paper == 0 || alwaysSetDimensions)
            {
                Marshal.WriteInt16(devMode, PaperWidthOffset, width);
                Marshal.WriteInt16(devMode, PaperLengthOffset, height);
                fields |= DM_PAPERWIDTH | DM_PAPERLENGTH;
            }
            if (paper != 0 || !dmPaperSizeFlagIsNotRequired)
            {
                Marshal.WriteInt16(devMode, PaperSizeOffset, paper != 0 ? paper : (short)DMPAPER_USER);
                fields |= DM_PAPERSIZE;
            }
            Marshal.WriteInt32(devMode, FieldsOffset, fields);
            if (isDoubleSidedPrinter)
            {
                return true;
            }
            if (!DocumentProperties(printerName, devMode, IntPtr.Zero, 0))
            {
                return false;
            }
            if (paper != 0)
            {
                return Marshal.ReadInt16(devMode, PaperSizeOffset) == paper;
            }
            return Math.Abs(Marshal.ReadInt16(devMode, PaperWidthOffset) - width) <= 1
                && Math.Abs(Marshal.ReadInt16(devMode, PaperLengthOffset) - height) <= 1;
        }

        /// <summary>
        /// The Nice driver of the TDP printers, whose models PrintCommandBuilderFactory maps.
        /// </summary>
        public static bool IsNiceDriver(IntPtr devMode)
        {
            return DriverName(devMode).StartsWith("Dalneto TDP", StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsCabDriver(IntPtr devMode)
        {
            return DriverName(devMode).StartsWith("cab", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Not done here: the page rotation is the vendor driver's private data; answers not rotated.
        /// </summary>
        public static bool IsPageRotated(IntPtr devMode)
        {
            return false;
        }

        public static int IsLsPanTher(IntPtr devMode)
        {
            return DriverName(devMode).IndexOf("PanTher", StringComparison.OrdinalIgnoreCase) >= 0 ? 1 : 0;
        }

        /// <summary>
        /// Not done here: the parameters (gap length, offsets, start command) are the Nice and cab
        /// drivers' private data; answers 0, not set.
        /// </summary>
        public static int SetDriverParam(IntPtr devMode, string paramName, string value)
        {
            return 0;
        }

        /// <summary>
        /// dmDeviceName; the result is its length, the name is written when it fits in capacity.
        /// </summary>
        public static int GetPrinterName(IntPtr devMode, StringBuilder name, int capacity)
        {
            string deviceName = DeviceName(devMode);
            if (deviceName.Length < capacity)
            {
                name.Clear().Append(deviceName);
            }
            return deviceName.Length;
        }

        /// <summary>
        /// The printer's per-user default DEVMODE (SetPrinter level 9); 0 when refused.
        /// </summary>
        public static int SetDevMode(string printerName, IntPtr devMode)
        {
            return WithPrinter(printerName, 0, printer => SetPrinter(printer, 9, ref devMode, 0) ? 1 : 0);
        }

        /// <summary>
        /// The MP printers' driver (PrinterType MP100, MP200, MP300).
        /// </summary>
        public static bool IsMpEpsonDriver(IntPtr devMode)
        {
            string driverName = DriverName(devMode);
            return new[] { "MP100", "MP200", "MP300" }.Any(model => driverName.IndexOf(model, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// Not done here: the page size goes through the Epson MP driver's private data; answers
        /// false, not set.
        /// </summary>
        public static bool MPSetPageSize(string printerName, IntPtr devMode, short paperId, short width, short height)
        {
            return false;
        }

        /// <summary>
        /// Dots per inch: dmPrintQuality when it is a resolution, else dmYResolution.
        /// </summary>
        public static int MpGetResolution(IntPtr devMode)
        {
            short quality = Marshal.ReadInt16(devMode, PrintQualityOffset);
            return quality > 0 ? quality : Marshal.ReadInt16(devMode, YResolutionOffset);
        }

        /// <summary>
        /// Not done here: the cassette is read from the Epson MP driver's private data; answers 0,
        /// printer type not found.
        /// </summary>
        public static int GetCassetteTapeWidth(string printerName, IntPtr devMode, short paperId, short width, short height)
        {
            return 0;
        }

        /// <summary>
        /// The driver's papers as "name->width,height,id\r\n" lines; the result is the text's
        /// length (below 0 when they can't be read), the text is written when it fits in capacity.
        /// </summary>
        public static int GetAvailablePages(string printerName, string port, StringBuilder papers, int capacity)
        {
            int count = DeviceCapabilities(printerName, port, DC_PAPERS, null, IntPtr.Zero);
            if (count < 0)
            {
                return -1;
            }
            byte[] ids = new byte[count * 2], sizes = new byte[count * 8], names = new byte[count * PaperNameChars * 2];
            if (DeviceCapabilities(printerName, port, DC_PAPERS, ids, IntPtr.Zero) < 0
                || DeviceCapabilities(printerName, port, DC_PAPERSIZE, sizes, IntPtr.Zero) < 0
                || DeviceCapabilities(printerName, port, DC_PAPERNAMES, names, IntPtr.Zero) < 0)
            {
                return -1;
            }
            var text = new StringBuilder();
            for (int i = 0; i < count; i++)
            {
                string name = Encoding.Unicode.GetString(names, i * PaperNameChars * 2, PaperNameChars * 2).Split('\0')[0];
                short id = BitConverter.ToInt16(ids, i * 2);
                text.AppendFormat("{0}->{1},{2},{3}\r\n", name.Length > 0 ? name : id.ToString(),
                    BitConverter.ToInt32(sizes, i * 8), BitConverter.ToInt32(sizes, i * 8 + 4), id);
            }
            if (text.Length <= capacity)
            {
                papers.Clear().Append(text);
            }
            return text.Length;
        }

        /// <summary>
        /// With no buffer, the size of the printer's default DEVMODE; else fills it and gives its
        /// size, below 0 when it can't.
        /// </summary>
        public static int GetDefaultDevMode(string printerName, byte[] devMode, int size)
        {
            return WithPrinter(printerName, -1, printer =>
            {
                int needed = DocumentProperties(IntPtr.Zero, printer, printerName, null, IntPtr.Zero, 0);
                if (devMode == null || needed <= 0)
                {
                    return needed;
                }
                return size >= needed && DocumentProperties(IntPtr.Zero, printer, printerName, devMode, IntPtr.Zero, DM_OUT_BUFFER) == IDOK ? needed : -1;
            });
        }

        /// <summary>
        /// The driver reads the DEVMODE and writes back what it keeps, no more than its own size.
        /// </summary>
        private static bool DocumentProperties(string printerName, IntPtr devMode, IntPtr hWnd, int prompt)
        {
            return WithPrinter(printerName, false, printer =>
            {
                int needed = DocumentProperties(hWnd, printer, printerName, null, IntPtr.Zero, 0);
                if (needed <= 0)
                {
                    return false;
                }
                var result = new byte[needed];
                if (DocumentProperties(hWnd, printer, printerName, result, devMode, DM_IN_BUFFER | DM_OUT_BUFFER | prompt) != IDOK)
                {
                    return false;
                }
                int length = Math.Min(needed, (ushort)Marshal.ReadInt16(devMode, SizeOffset) + (ushort)Marshal.ReadInt16(devMode, DriverExtraOffset));
                Marshal.Copy(result, 0, devMode, length);
                return true;
            });
        }

        private static string DeviceName(IntPtr devMode)
        {
            return Marshal.PtrToStringUni(devMode, DeviceNameChars).Split('\0')[0];
        }

        /// <summary>
        /// pDriverName of the printer that the DEVMODE names; empty when it can't be read.
        /// </summary>
        private static string DriverName(IntPtr devMode)
        {
            return WithPrinter(DeviceName(devMode), "", printer =>
            {
                GetPrinter(printer, 2, IntPtr.Zero, 0, out int needed);
                IntPtr info = Marshal.AllocHGlobal(Math.Max(needed, 1));
                try
                {
                    return GetPrinter(printer, 2, info, needed, out needed)
                        ? Marshal.PtrToStringUni(Marshal.ReadIntPtr(info, 4 * IntPtr.Size)) ?? ""
                        : "";
                }
                finally
                {
                    Marshal.FreeHGlobal(info);
                }
            });
        }

        private static T WithPrinter<T>(string printerName, T failed, Func<IntPtr, T> action)
        {
            if (!OpenPrinter(printerName, out IntPtr printer, IntPtr.Zero))
            {
                return failed;
            }
            try
            {
                return action(printer);
            }
            finally
            {
                ClosePrinter(printer);
            }
        }

        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool OpenPrinter(string printerName, out IntPtr printer, IntPtr defaults);

        [DllImport("winspool.drv")]
        private static extern bool ClosePrinter(IntPtr printer);

        [DllImport("winspool.drv", CharSet = CharSet.Unicode)]
        private static extern int DocumentProperties(IntPtr hWnd, IntPtr printer, string deviceName,
            [Out] byte[] devModeOutput, IntPtr devModeInput, int mode);

        [DllImport("winspool.drv", CharSet = CharSet.Unicode)]
        private static extern bool GetPrinter(IntPtr printer, int level, IntPtr info, int size, out int needed);

        [DllImport("winspool.drv", CharSet = CharSet.Unicode)]
        private static extern bool SetPrinter(IntPtr printer, int level, ref IntPtr devModeInfo, int command);

        [DllImport("winspool.drv", CharSet = CharSet.Unicode)]
        private static extern int DeviceCapabilities(string device, string port, short capability, [Out] byte[] output, IntPtr devMode);

        [DllImport("gdi32.dll")]
        private static extern IntPtr CreateDIBSection(IntPtr hdc, ref Rgb565BitmapInfo info, int usage, out IntPtr bits, IntPtr section, int offset);

        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetObject(IntPtr hObject, int size, out BitmapHeader bitmap);

        /// <summary>
        /// BITMAPINFOHEADER with BI_BITFIELDS masks.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct Rgb565BitmapInfo
        {
            public int biSize, biWidth, biHeight;
            public short biPlanes, biBitCount;
            public int biCompression, biSizeImage, biXPelsPerMeter, biYPelsPerMeter, biClrUsed, biClrImportant;
            public int RedMask, GreenMask, BlueMask;
        }

        /// <summary>
        /// gdi32's BITMAP.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct BitmapHeader
        {
            public int bmType, bmWidth, bmHeight, bmWidthBytes;
            public short bmPlanes, bmBitsPixel;
            public IntPtr bmBits;
        }
    }
}
