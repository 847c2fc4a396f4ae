// Stand-in for Microsoft SQL Server (not served, not on these machines): reads the parts of a
// client's TDS message (MS-TDS): ALL_HEADERS, strings, and RPC parameters with their TYPE_INFO.
using System;
using System.IO;
using System.Text;

namespace SqlServer
{
    internal sealed class TdsReader
    {
        private readonly byte[] data;
        private int position;

        public TdsReader(byte[] data)
        {
            this.data = data;
        }

        public bool End
        {
            get { return position >= data.Length; }
        }

        public byte Next
        {
            get { return data[position]; }
        }

        public byte Byte()
        {
            return data[position++];
        }

        public ushort UInt16()
        {
            return BitConverter.ToUInt16(Bytes(2), 0);
        }

        public byte[] Bytes(int count)
        {
            if (count < 0 || position + count > data.Length)
                throw new InvalidDataException("The TDS message ends before its data.");
            var bytes = new byte[count];
            Buffer.BlockCopy(data, position, bytes, 0, count);
            position += count;
            return bytes;
        }

        public string Chars(int count)
        {
            return Encoding.Unicode.GetString(Bytes(count * 2));
        }

        public string Rest()
        {
            return Chars((data.Length - position) / 2);
        }

        // ALL_HEADERS (transaction descriptor and the like) open every request; its total length counts itself.
        public void SkipHeaders()
        {
            position += BitConverter.ToInt32(data, position);
        }

        // A parameter's TYPE_INFO and value, as the client sends them: integers, bits and floats
        // (fixed or with a length byte), Unicode strings and binary data (with a 2-byte length, or
        // in PLP chunks when the declared length is "max"). DBNull for NULL.
        public object Value()
        {
            var type = Byte();
            switch (type)
            {
                case 0x1F: return DBNull.Value;
                case 0x30: return Byte();
                case 0x32: return Byte() != 0;
                case 0x34: return BitConverter.ToInt16(Bytes(2), 0);
                case 0x38: return BitConverter.ToInt32(Bytes(4), 0);
                case 0x7F: return BitConverter.ToInt64(Bytes(8), 0);
                case 0x3B: return BitConverter.ToSingle(Bytes(4), 0);
                case 0x3E: return BitConverter.ToDouble(Bytes(8), 0);
                case 0x26:
                case 0x68:
                case 0x6D:
                    Byte();
                    return Number(type, Bytes(Byte()));
                case 0xA5:
                case 0xAD:
                case 0xE7:
                case 0xEF:
                    var unicode = type == 0xE7 || type == 0xEF;
                    var maximum = UInt16();
                    if (unicode)
                        Bytes(5);
                    var bytes = maximum == 0xFFFF ? PartiallyLengthPrefixed() : LengthPrefixed();
                    if (bytes == null)
                        return DBNull.Value;
                    return unicode ? (object)Encoding.Unicode.GetString(bytes) : bytes;
                default:
                    throw new NotSupportedException("The stand-in reads no parameter of TDS type 0x" + type.ToString("X2") + ".");
            }
        }

        private static object Number(byte type, byte[] bytes)
        {
            if (bytes.Length == 0)
                return DBNull.Value;
            if (type == 0x68)
                return bytes[0] != 0;
            if (type == 0x6D)
                return bytes.Length == 4 ? (object)BitConverter.ToSingle(bytes, 0) : BitConverter.ToDouble(bytes, 0);
            switch (bytes.Length)
            {
                case 1: return bytes[0];
                case 2: return BitConverter.ToInt16(bytes, 0);
                case 4: return BitConverter.ToInt32(bytes, 0);
                default: return BitConverter.ToInt64(bytes, 0);
            }
        }

        private byte[] LengthPrefixed()
        {
            var length = UInt16();
            return length == 0xFFFF ? null : Bytes(length);
        }

        // PLP: the total length (all ones for NULL), then chunks with a 4-byte length up to an empty one.
        private byte[] PartiallyLengthPrefixed()
        {
            if (BitConverter.ToUInt64(Bytes(8), 0) == ulong.MaxValue)
                return null;
            var value = new MemoryStream();
            int chunk;
            while ((chunk = BitConverter.ToInt32(Bytes(4), 0)) > 0)
                value.Write(Bytes(chunk), 0, chunk);
            return value.ToArray();
        }
    }
}
