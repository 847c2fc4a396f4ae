/*
 * Holds a label format's document metadata, page and label geometry, and printer and font
 * defaults, all filled by one Read call from an MFC archive. The fields are read in one fixed
 * sequence that matches the stream, so adding, removing or reordering a read shifts every later
 * value. Enumerations come through PanMarkEnumConverter helpers that consume their own bytes from
 * the archive, and dates come through ReadTimeStamp instead of the plain Read overloads.
 */
using BrilaRix.Runtime.Panmark.Archive;
using PanMarkArchive = BrilaRix.Runtime.Panmark.Archive.Archive;
using static BrilaRix.Runtime.Panmark.Utils.PanMarkEnumConverter;

namespace BrilaRix.Runtime.Panmark.Model.General
{
    public class PanMarkFormat
    {
        public string Key;
        /// <summary>
        /// The version is stored and read as a double.
        /// </summary>
        public double Version;
        public int Status;
        public string Name;
        public string Description;
        public System.DateTime DateCreated;
        public System.DateTime DateModified;
        public string Author;
        public string Password;
        public ProtectType Protect;
        public CutType CutType;
        public string Laminated;
        public string Material;
        public PrintType PrintType;
        public string CrossRef;
        public int Rows;
        public int Columns;
        public Units Units;
        public double PagWid;
        public double PagHgh;
        public double LblWid;
        public double LblHgh;
        public double RepWid;
        public double RepHgh;
        public double RadWid;
        public double RadHgh;
        public double Top;
        public double Left;
        public double Bottom;
        public double Right;
        public bool IsDalneto;
        public int DocType;
        public double PrinterSpeed;
        public double PrinterDensity;
        public string FontName;
        public string FontStyle;
        public double PointSize;
        public bool IsAutomatedFormat;

        
        /// <summary>
        /// The Read overload is picked by each field's declared type, so changing a field's type
        /// changes how many bytes are consumed.
        /// </summary>
        public void Read(MfcArchive archive)
        {
            archive.Read(out Key);
            archive.Read(out Version);
            archive.Read(out Status);
            archive.Read(out Name);
            archive.Read(out Description);
            // Creation time comes before modification time, and both use the archive's timestamp
            // reader.
            archive.ReadTimeStamp(out DateCreated);
            archive.ReadTimeStamp(out DateModified);
            archive.Read(out Author);
            archive.Read(out Password);
            // Each helper reads from the archive and converts the value itself. These helpers are
            // interleaved between plain string reads, so their positions matter as much as the
            // plain reads.
            Protect = ReadProtectType(archive);
            CutType = ReadCutType(archive);
            archive.Read(out Laminated);
            archive.Read(out Material);
            PrintType = ReadPrintType(archive);
            archive.Read(out CrossRef);
            archive.Read(out Rows);
            archive.Read(out Columns);
            // Units is read before all the page, label, repeat, radius and margin measurements
            // that follow it.
            Units = ReadUnits(archive);
            archive.Read(out PagWid);
            archive.Read(out PagHgh);
            archive.Read(out LblWid);
            archive.Read(out LblHgh);
            archive.Read(out RepWid);
            archive.Read(out RepHgh);
            archive.Read(out RadWid);
            archive.Read(out RadHgh);
            archive.Read(out Top);
            archive.Read(out Left);
            archive.Read(out Bottom);
            archive.Read(out Right);
            archive.Read(out IsDalneto);
            archive.Read(out DocType);
            archive.Read(out PrinterSpeed);
            archive.Read(out PrinterDensity);
            archive.Read(out FontName);
            archive.Read(out FontStyle);
            archive.Read(out PointSize);
            // This is the last field of the format record; anything stored after it is left for
            // the caller to read.
            archive.Read(out IsAutomatedFormat);
        }
    }
}
