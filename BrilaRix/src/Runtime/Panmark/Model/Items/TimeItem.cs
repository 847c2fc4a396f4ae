/*
 * Reads a time element: after the generic item fields, an integer GetTimeAt and then four strings
 * for control, control length, length and output, the same layout as the date element.
 */
using BrilaRix.Runtime.Panmark.Archive;

namespace BrilaRix.Runtime.Panmark.Model.Items
{
    public class TimeItem : GenericItem
    {
        public int GetTimeAt;
        public string TimeControl;
        public string TimeControlLength;
        public string TimeLength;
        public string TimeOutput;
        public override void Read(MfcArchive archive)
        {
            base.Read(archive);
            archive.Read(out GetTimeAt);
            archive.Read(out TimeControl);
            archive.Read(out TimeControlLength);
            archive.Read(out TimeLength);
            archive.Read(out TimeOutput);
        }
    }
}
