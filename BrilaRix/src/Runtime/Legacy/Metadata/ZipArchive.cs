/*
 * Declares an empty class with no fields or behavior beyond its default constructor.
 */
namespace BrilaRix.Runtime.Legacy.Metadata
{
    public class ZipArchive
    {
        public ZipArchive()
        {
        }
    }
}
