/*
 * Reads a length-prefixed string in the MFC CString layout. A special length marker switches to
 * two-byte characters and is followed by a second prefix holding the character count. Single-byte
 * text is decoded as UTF-8 and decoded again with the default code page if that produces
 * replacement characters.
 */
namespace BrilaRix.Runtime.Panmark.Archive
{
    using System;
    using System.IO;
    using System.Text;

    internal static class MfcStringReader
    {
        public static string ReadCString(BinaryReader reader)
        {
            var result = String.Empty;
            var byteRate = 1;
            uint stringLen = ReadStringLength(reader);

            if (stringLen == UInt32.MaxValue)
            {
                // byteRate becomes 0 to mark UTF-16 text; a second marker in a row returns an
                // empty string.
                byteRate = 1 - byteRate;
                stringLen = ReadStringLength(reader);

                if (stringLen == UInt32.MaxValue)
                    return result;
            }

            // For UTF-16 the byte count is twice the length, so 5 characters need 10 bytes; on
            // seekable streams it is capped at the bytes remaining.
            var readingLength = stringLen + stringLen * (1 - byteRate);

            if (reader.BaseStream.CanSeek)
            {
                readingLength = Math.Min(readingLength, reader.BaseStream.Length - reader.BaseStream.Position);
            }

            if (stringLen != 0)
            {
                var buffer = reader.ReadBytes((int)readingLength);

                // Two bytes per character are UTF-16; single bytes are read as UTF-8.
                result = byteRate == 0 ? Encoding.Unicode.GetString(buffer) : Encoding.UTF8.GetString(buffer);

                if (byteRate == 1 && result.Contains("�"))
                {
                    result = Encoding.GetEncoding(Encoding.Default.CodePage).GetString(buffer);
                }
            }

            return result;
        }

        private static uint ReadStringLength(BinaryReader reader)
        {
            var lengh = reader.ReadByte();

            // Byte values below 255 are the length itself. 255 escapes to a 16-bit length, in
            // which 0xFFFE is the wide-text marker and 0xFFFF escapes again to a 32-bit length.
            if (lengh < 255)
            {
                return lengh;
            }
            else
            {
                var wLength = reader.ReadUInt16();
                if (wLength == 0xFFFE)
                {
                    return UInt32.MaxValue;
                }
                else if (wLength == 0xFFFF)
                {
                    return reader.ReadUInt32();
                }
                else
                {
                    return wLength;
                }
            }
        }
    }
}
