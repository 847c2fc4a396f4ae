/*
 * Reads a bitmap element. After the generic item fields come a file name, a size, rotate, flip,
 * inverse and scale flags, and a 14-byte bitmap file header followed by the rest of the bitmap's
 * bytes. The header and those bytes are joined into Data, a complete in-memory bitmap file image.
 * Size and BitmapFileHeader are the small records read along the way.
 */
using System;
using System.IO;
using BrilaRix.Runtime.Panmark.Archive;
using static BrilaRix.Runtime.Panmark.Utils.PanMarkEnumConverter;

namespace BrilaRix.Runtime.Panmark.Model.Items
{
    public class BitmapItem : GenericItem
    {
        public string FileName;
        public Size Size;
        public General.RotateFlags Rotate;
        public General.FlipFlags Flip;
        public General.InverseFlags Inverse;
        public General.ScaleFlags Scale;
        public BitmapFileHeader Header;
        public byte[] Data;

        public override void Read(MfcArchive archive)
        {
            base.Read(archive);
            // Two bitmap records follow the base fields. Both are consumed so that the archive
            // ends at the right position, and the fields keep the values of the second record.
            ReadBitmapData(this, archive);
            ReadBitmapData(this, archive);
        }

        public void ReadBitmapData(BitmapItem item, MfcArchive archive)
        {
            archive.Read(out item.FileName);
            item.Size = new Size();
            item.Size.Read(archive);
            item.Rotate = ReadRotate(archive);
            item.Flip = ReadFlip(archive);
            item.Inverse = ReadInverse(archive);
            item.Scale = ReadScale(archive);
            item.Header = new BitmapFileHeader();
            item.Header.Read(archive);

            // The header's Size counts the whole file including the 14 header bytes, so a smaller
            // value cannot describe a file.
            if (item.Header.Size < 14)
                throw new InvalidDataException("Bitmap size is smaller than the bitmap file header.");

            // Example: a Size of 1078 leaves 1064 bytes to copy, and a Size of 14 copies none.
            var length = item.Header.Size - 14;

            using (var stream = new MemoryStream())
            {
                // BinaryWriter writes little-endian, the byte order of the bitmap file header.
                // Data therefore starts with the same 14 bytes a bitmap file would.
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(item.Header.Type);
                writer.Write(item.Header.Size);
                writer.Write(item.Header.Reserved1);
                writer.Write(item.Header.Reserved2);
                writer.Write(item.Header.OffBits);
                byte value;
                // Payload bytes are copied one at a time from the archive straight after the
                // header.
                for (int i = 0; i < length; i++)
                {
                    archive.Read(out value);
                    writer.Write(value);
                }
                writer.Flush();
                item.Data = stream.ToArray();
            }
        }
    }

    public class Size
    {
        public int X;
        public int Y;

        public void Read(MfcArchive archive)
        {
            archive.Read(out X);
            archive.Read(out Y);
        }
    }

    /// <summary>
    /// The five fields total 14 bytes (2+4+2+2+4), the bitmap file header layout, and are read in
    /// file order.
    /// </summary>
    public class BitmapFileHeader
    {
        public short Type;
        public int Size;
        public short Reserved1;
        public short Reserved2;
        public int OffBits;

        public void Read(MfcArchive archive)
        {
            archive.Read(out Type);
            archive.Read(out Size);
            archive.Read(out Reserved1);
            archive.Read(out Reserved2);
            archive.Read(out OffBits);
        }
    }
}
