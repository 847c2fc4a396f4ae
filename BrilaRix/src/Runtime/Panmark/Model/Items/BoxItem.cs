/*
 * Reads a box element. After the generic item fields come an apply-to-all-sides flag, then colors,
 * margins and borders, each in top, left, right, bottom order, and finally the units. Margins and
 * borders are kept as the strings that were read, with no parsing here.
 */
using BrilaRix.Runtime.Panmark.Model.General;
using PanMarkArchive = BrilaRix.Runtime.Panmark.Archive.Archive;
using BrilaRix.Runtime.Panmark.Archive;
using static BrilaRix.Runtime.Panmark.Utils.PanMarkEnumConverter;

namespace BrilaRix.Runtime.Panmark.Model.Items
{
    public class BoxItem : GenericItem
    {
        /// <summary>
        /// This default of false holds only until Read overwrites it from the archive.
        /// </summary>
        public bool ApplyToAllSides = false;
        public uint TopColor;
        public uint LeftColor;
        public uint RightColor;
        public uint BottomColor;
        public string TopMargin;
        public string LeftMargin;
        public string RightMargin;
        public string BottomMargin;
        public string TopBorder;
        public string LeftBorder;
        public string RightBorder;
        public string BottomBorder;
        public Units Units;

        public override void Read(MfcArchive archive)
        {
            base.Read(archive);
            archive.Read(out ApplyToAllSides);
            // Colors are unsigned 32-bit values, and their top, left, right, bottom order must
            // match the stream.
            archive.Read(out TopColor);
            archive.Read(out LeftColor);
            archive.Read(out RightColor);
            archive.Read(out BottomColor);
            archive.Read(out TopMargin);
            archive.Read(out LeftMargin);
            archive.Read(out RightMargin);
            archive.Read(out BottomMargin);
            archive.Read(out TopBorder);
            archive.Read(out LeftBorder);
            archive.Read(out RightBorder);
            archive.Read(out BottomBorder);
            Units = ReadUnits(archive);
        }
    }
}
