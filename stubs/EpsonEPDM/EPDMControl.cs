// Stand-in for the Epson EPDM SDK's EPDMControl: the media layouts of an Epson label printer's
// driver and the DEVMODE that selects one. There is no Epson driver here, so the layouts are kept
// per printer for the life of the process, and the DEVMODE is a public DEVMODEW whose paper
// length and width carry the selected layout's size.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace com.epson.label.driver
{
    public class EPDMException : Exception
    {
        public EPDMException(string message) : base(message)
        {
        }
    }

    public enum MediaTypeID
    {
        EPDM_MEDIATYPE_RECEIPT,
        EPDM_MEDIATYPE_DIECUT,
        EPDM_MEDIATYPE_ALLLABEL,
        EPDM_MEDIATYPE_BMRECEIPT,
        EPDM_MEDIATYPE_BMDIECUT,
        EPDM_MEDIATYPE_BMALLLABEL,
        EPDM_MEDIATYPE_BMDIECUTGAP,
        EPDM_MEDIATYPE_TPDIECUT,
        EPDM_MEDIATYPE_TPALLLABEL
    }

    public enum PrintQualityID
    {
        EPDM_QUALITY_720X360
    }

    /// <summary>
    /// One media layout of the driver; sizes in tenths of a millimetre.
    /// </summary>
    public class MediaLayoutInfo
    {
        public int MediaLayoutID { get; internal set; }
        public string StrMediaLayout { get; internal set; }
        public short PaperWidth { get; internal set; }
        public short PaperLength { get; internal set; }
        public MediaTypeID MediaType { get; internal set; }
        public AutocutID Autocut { get; internal set; }
        public PrintQualityID PrintQuality { get; internal set; }
    }

    public class EPDMControl
    {
        private const int DevModeSize = 220;
        private const int FieldsOffset = 72, PaperLengthOffset = 80, PaperWidthOffset = 82;
        private const int DM_PAPERLENGTH = 0x4, DM_PAPERWIDTH = 0x8;

        private sealed class Driver
        {
            public readonly List<MediaLayoutInfo> Layouts = new List<MediaLayoutInfo>();
            public int SelectedLayout = -1;
            public byte[] DevMode;
        }

        private static readonly Dictionary<string, Driver> drivers = new Dictionary<string, Driver>();
        private Driver driver;

        public static EPDMControl GetInstance()
        {
            return new EPDMControl();
        }

        /// <summary>
        /// Opens the driver of an EPDM model (TM-C3500, CW-C6500); any other printer has none.
        /// </summary>
        public void Open(string printerName, string port)
        {
            string upper = (printerName ?? "").ToUpperInvariant();
            if (!upper.Contains("TM-C3500") && !upper.Contains("CW-C6500"))
                throw new EPDMException("No EPDM driver for printer " + printerName);
            lock (drivers)
            {
                if (!drivers.TryGetValue(upper, out driver))
                {
                    driver = new Driver { DevMode = NewDevMode(printerName) };
                    drivers[upper] = driver;
                }
            }
        }

        public void Close(bool save)
        {
            driver = null;
        }

        public MediaLayoutInfo[] GetMediaLayoutList_3(out int count)
        {
            var layouts = Opened().Layouts.ToArray();
            count = layouts.Length;
            return layouts;
        }

        public MediaLayoutInfo[] GetMediaLayoutList_4(out int count)
        {
            return GetMediaLayoutList_3(out count);
        }

        public void AddMediaLayout_3(string name, short paperWidth, short paperLength, MediaTypeID mediaType, AutocutID autocut, PrintQualityID quality, int reserved)
        {
            var d = Opened();
            d.Layouts.Add(new MediaLayoutInfo
            {
                MediaLayoutID = d.Layouts.Count == 0 ? 1 : d.Layouts.Max(l => l.MediaLayoutID) + 1,
                StrMediaLayout = name, PaperWidth = paperWidth, PaperLength = paperLength,
                MediaType = mediaType, Autocut = autocut, PrintQuality = quality
            });
        }

        public void AddMediaLayout_4(string name, short paperWidth, short paperLength, MediaTypeID mediaType, AutocutID autocut, PrintQualityID quality, int reserved)
        {
            AddMediaLayout_3(name, paperWidth, paperLength, mediaType, autocut, quality, reserved);
        }

        public void SetMediaLayout(int mediaLayoutId)
        {
            Layout(mediaLayoutId);
            Opened().SelectedLayout = mediaLayoutId;
        }

        public void UpdateMediaLayout3(ushort mediaLayoutId, string name, short paperWidth, short paperLength)
        {
            var layout = Layout(mediaLayoutId);
            layout.StrMediaLayout = name;
            layout.PaperWidth = paperWidth;
            layout.PaperLength = paperLength;
        }

        public void UpdateMediaLayout4(ushort mediaLayoutId, string name, short paperWidth, short paperLength, AutocutID autocut)
        {
            UpdateMediaLayout3(mediaLayoutId, name, paperWidth, paperLength);
            Layout(mediaLayoutId).Autocut = autocut;
        }

        /// <summary>
        /// Writes the selected layout's size into the DEVMODE.
        /// </summary>
        public void UpdateDevMode()
        {
            var d = Opened();
            var layout = Layout(d.SelectedLayout);
            int fields = BitConverter.ToInt32(d.DevMode, FieldsOffset) | DM_PAPERLENGTH | DM_PAPERWIDTH;
            Array.Copy(BitConverter.GetBytes(fields), 0, d.DevMode, FieldsOffset, 4);
            Array.Copy(BitConverter.GetBytes(layout.PaperLength), 0, d.DevMode, PaperLengthOffset, 2);
            Array.Copy(BitConverter.GetBytes(layout.PaperWidth), 0, d.DevMode, PaperWidthOffset, 2);
        }

        public byte[] GetDevMode()
        {
            return (byte[])Opened().DevMode.Clone();
        }

        private Driver Opened()
        {
            if (driver == null)
                throw new EPDMException("The driver is not open");
            return driver;
        }

        private MediaLayoutInfo Layout(int mediaLayoutId)
        {
            var layout = Opened().Layouts.FirstOrDefault(l => l.MediaLayoutID == mediaLayoutId);
            if (layout == null)
                throw new EPDMException("No media layout " + mediaLayoutId);
            return layout;
        }

        private static byte[] NewDevMode(string printerName)
        {
            var devMode = new byte[DevModeSize];
            var name = Encoding.Unicode.GetBytes(printerName.Length > 31 ? printerName.Substring(0, 31) : printerName);
            Array.Copy(name, devMode, name.Length);
            Array.Copy(BitConverter.GetBytes((short)DevModeSize), 0, devMode, 68, 2);
            return devMode;
        }
    }
}
