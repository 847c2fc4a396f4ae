/*
 * Reads and writes fixed-offset fields of the byte buffer in Data, such as orientation, paper size
 * and copy count. Each property maps to two or four bytes at its own offset, stored low byte
 * first. Data must be set and long enough before any property is used.
 */
namespace BrilaRix.PrintDoc
{
    /// <summary>
    /// http://msdn2.microsoft.com/en-us/library/ms535277.aspx
    /// </summary>
    public class Devmode
    {
        public byte[] Data { get; set; }

        public uint DwFields
        {
            get { return AsDWord(72); }
            set { this.SetDWord(72, value); }
        }

        public ushort DmOrientation
        {
            get { return this.AsWord(76); }
            set { this.SetWord(76, value); }
        }

        public ushort PaperWidth
        {
            get { return this.AsWord(82); }
            set { this.SetWord(82, value); }
        }

        public ushort PaperLength
        {
            get { return this.AsWord(80); }
            set { this.SetWord(80, value); }
        }

        public ushort CopyCount
        {
            get { return this.AsWord(86); }
            set { this.SetWord(86, value); }
        }

        public ushort PaperSize
        {
            get { return AsWord(78); }
            set { this.SetWord(78, value); }
        }

        /// <summary>
        /// Little-endian read: byte 0x34 at offset and 0x12 after it give 0x1234.
        /// </summary>
        private ushort AsWord(int offset)
        {
            return (ushort)(Data[offset] + (Data[offset + 1] << 8));
        }

        /// <summary>
        /// Only the low 16 bits of value are written, and any higher bits are dropped.
        /// </summary>
        private void SetWord(int offset, uint value)
        {
            Data[offset] = (byte)(value & 0xff);
            Data[offset + 1] = (byte)((value >> 8) & 0xff);
        }

        private uint AsDWord(int offset)
        {
            // The four bytes combine lowest first, so bytes 1, 0, 0, 0 give 1.
            return (uint)Data[offset] + ((uint)Data[offset + 1] << 8) +
                ((uint)Data[offset + 2] << 16) + ((uint)Data[offset + 3] << 24);
        }

        private void SetDWord(int offset, uint value)
        {
            Data[offset] = (byte)(value & 0xff);
            Data[offset + 1] = (byte)((value >> 8) & 0xff);
            Data[offset + 2] = (byte)((value >> 16) & 0xff);
            Data[offset + 3] = (byte)((value >> 24) & 0xff);
        }
    }
}
