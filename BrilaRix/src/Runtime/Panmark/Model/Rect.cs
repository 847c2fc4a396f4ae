/*
 * Reads a rectangle as four integers in left, top, right, bottom order. Item reads one right after
 * its id.
 */
using BrilaRix.Runtime.Panmark.Archive;

namespace BrilaRix.Runtime.Panmark.Model
{
    public class Rect
    {
        public int Left;

        public int Top;

        public int Right;

        public int Bottom;

        public void Read(MfcArchive archive)
        {
            archive.Read(out Left);
            archive.Read(out Top);
            archive.Read(out Right);
            archive.Read(out Bottom);
        }
    }
}
