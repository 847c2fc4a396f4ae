/*
 * Reads a font description from an MFC archive. The fields mirror a Windows LOGFONT: five 32-bit
 * values, eight bytes and a 32-byte face name, consumed strictly in declaration order. The face
 * name is decoded as UTF-8 first, with a fallback to the system default code page.
 */
using PanMarkArchive = BrilaRix.Runtime.Panmark.Archive.Archive;
using BrilaRix.Runtime.Panmark.Archive;

namespace BrilaRix.Runtime.Panmark.Model.General
{
    public class Font
    {
        public int Height;
        public int Width;
        public int Escapement;
        public int Orientation;
        public int Weight;
        public byte Italic;
        public byte UnderLine;
        public byte StrikeOut;
        public byte CharSet;
        public byte OutPrecision;
        public byte ClipPrecision;
        public byte Quality;
        public byte PitchAndFamily;
        public string FaceName;

        public void Read(MfcArchive archive) 
        {
            archive.Read(out Height);
            archive.Read(out Width);
            archive.Read(out Escapement);
            archive.Read(out Orientation);
            archive.Read(out Weight);
            archive.Read(out Italic);
            archive.Read(out UnderLine);
            archive.Read(out StrikeOut);
            archive.Read(out CharSet);
            archive.Read(out OutPrecision);
            archive.Read(out ClipPrecision);
            archive.Read(out Quality);
            archive.Read(out PitchAndFamily);
            // The face name always takes exactly 32 bytes in the stream, whatever the length of
            // the name.
            var buffer = new byte[32];
            for (int i = 0; i < buffer.Length; i++)
            {
                archive.Read(out buffer[i]);
            }            
            FaceName = System.Text.Encoding.UTF8.GetString(buffer);
            // Cut at the first NUL so that the padding after the name is dropped.
            int nullTerminatorIndex = FaceName.IndexOf('\0');
            if (nullTerminatorIndex >= 0)
            {
                FaceName = FaceName.Substring(0, nullTerminatorIndex);
            }

            // A U+FFFD replacement character means the bytes were not valid UTF-8. The raw bytes
            // are then decoded again with the code page of Encoding.Default, and this path removes
            // all NUL characters rather than cutting at the first one.
            if (FaceName.Contains("�"))
            {
                FaceName = System.Text.Encoding.GetEncoding(System.Text.Encoding.Default.CodePage).GetString(buffer).Replace("\0",string.Empty);
            }
        }
    }

}
