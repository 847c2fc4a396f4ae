/*
 * Pairs a user's Format with an imported one; KeepOld starts false until a caller sets it.
 */
namespace BrilaRix.Model
{
    public class MergeFormat
    {
        public Format Imported { get; set; }
        public Format User { get; set; }
        public bool KeepOld { get; set; }

        public MergeFormat(Format user, Format imported) {
            User = user;
            Imported = imported;
        }
    }
}
