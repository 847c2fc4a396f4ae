/*
 * Extends the base item with a font and two colour values, read from the same archive right after
 * the base fields, so the read order must match the stream layout.
 */
using BrilaRix.Runtime.Panmark.Archive;

namespace BrilaRix.Runtime.Panmark.Model
{
    public class GenericItem : Item
    {
        public uint ForgroundColor;

        public uint BackgroudColor;

        public Model.General.Font Font;
        
        public override void Read(MfcArchive archive)
        {
            // Base fields come first in the stream. Reading Font before them would misalign every
            // later value.
            base.Read(archive);
            this.Font = new Model.General.Font();
            this.Font.Read(archive);
            archive.Read(out this.ForgroundColor);
            archive.Read(out this.BackgroudColor);
        }
    }
}
