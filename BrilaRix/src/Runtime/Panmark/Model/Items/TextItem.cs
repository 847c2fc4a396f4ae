/*
 * Reads a text element: the generic item fields followed by a single string of text.
 */
using BrilaRix.Runtime.Panmark.Archive;

namespace BrilaRix.Runtime.Panmark.Model.Items
{
    public class TextItem : GenericItem
    {
        public string Text;

        public override void Read(MfcArchive archive)
        {
            base.Read(archive);
            archive.Read(out Text);
        }

    }
}
