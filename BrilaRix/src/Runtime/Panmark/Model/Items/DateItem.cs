/*
 * Reads a date element: after the generic item fields, an integer GetDateAt followed by four
 * strings for control, control length, length and output, in stream order.
 */
using BrilaRix.Runtime.Panmark.Archive;

namespace BrilaRix.Runtime.Panmark.Model.Items
{
    public class DateItem : GenericItem
    {
        public int GetDateAt;
        public string DateControl;
        public string DateControlLength;
        public string DateLength;
        public string DateOutput;
        public override void Read(MfcArchive archive)
        {
            base.Read(archive);
            archive.Read(out GetDateAt);
            archive.Read(out DateControl);
            archive.Read(out DateControlLength);
            archive.Read(out DateLength);
            archive.Read(out DateOutput);
        }
    }
}
