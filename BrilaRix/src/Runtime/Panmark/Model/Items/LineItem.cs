/*
 * Reads a line element: the generic item fields followed by one unsigned 32-bit pattern value.
 */
using BrilaRix.Runtime.Panmark.Archive;

namespace BrilaRix.Runtime.Panmark.Model.Items
{
    public class LineItem : GenericItem
    {
        public uint Pattern;
        public override void Read(MfcArchive archive)
        {
            base.Read(archive);
            archive.Read(out Pattern);
        }
    }
}
