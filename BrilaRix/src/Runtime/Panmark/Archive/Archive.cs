/*
 * Decodes values from a binary archive stream. Each Read overload reads a fixed number of bytes
 * through one shared BinaryReader and converts them with BitConverter, so values are decoded in
 * the machine's byte order. Values must be read in the order they were written, because every read
 * moves the same stream position forward. Strings and raw byte blocks carry a length, from the
 * stream or from the caller, which EnsureAvailable checks before the buffer is allocated.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace BrilaRix.Runtime.Panmark.Archive
{
    public class Archive
    {
        #region [- Defaults -]

        /// <summary>
        /// Shared by all overloads, and its stream position serves as the archive cursor, so
        /// derived types that read through it move the same cursor.
        /// </summary>
        protected BinaryReader reader;
        /// <summary>
        /// Used both as the start offset of each destination buffer and as the start index passed
        /// to BitConverter.
        /// </summary>
        private const int Index = 0x00;

        #endregion

        public Archive(Stream stream)
        {
            reader = new BinaryReader(stream);
        }

        /// <summary>
        /// A string is a 4-byte int length followed by that many chars, decoded with the reader's
        /// encoding (UTF-8 for this constructor). The length is checked against the bytes left in
        /// the stream.
        /// </summary>
        public void Read(out string s)
        {
            int nLen = 0;
            Read(out nLen);

            EnsureAvailable(nLen);
            char[] charStr = new char[nLen];
            reader.Read(charStr, Index, nLen);

            StringBuilder sb = new StringBuilder();
            sb.Append(charStr);
            s = sb.ToString();
        }

        public void Read(out byte b)
        {
            var tmpBytes = new byte[1];
            reader.Read(tmpBytes, Index, 1);
            b = tmpBytes[Index];
        }

        public void Read(out UInt16 n)
        {
            byte[] shortBytes = new byte[2];
            reader.Read(shortBytes, Index, 2);

            n = BitConverter.ToUInt16(shortBytes, Index);
        }

        public void Read(out Int16 n)
        {
            byte[] shortBytes = new byte[2];
            reader.Read(shortBytes, Index, 2);

            n = BitConverter.ToInt16(shortBytes, Index);
        }

        public void Read(out UInt32 n)
        {
            byte[] intBytes = new byte[4];
            reader.Read(intBytes, Index, 4);

            n = BitConverter.ToUInt32(intBytes, Index);
        }

        public void Read(out int n)
        {
            byte[] intBytes = new byte[4];
            reader.Read(intBytes, Index, 4);

            n = BitConverter.ToInt32(intBytes, Index);
        }

        public void Read(out UInt64 n)
        {
            byte[] longBytes = new byte[8];
            reader.Read(longBytes, Index, 8);

            n = BitConverter.ToUInt64(longBytes, Index);
        }

        public void Read(out long n)
        {
            byte[] longBytes = new byte[8];
            reader.Read(longBytes, Index, 8);

            n = BitConverter.ToInt64(longBytes, Index);
        }

        /// <summary>
        /// Reads two bytes as an Int16 and reinterprets the bits as a UTF-16 code unit, so -1
        /// becomes U+FFFF instead of throwing.
        /// </summary>
        public void Read(out char ch)
        {
            Int16 tmpInt16;
            Read(out tmpInt16);
            ch = unchecked((char)tmpInt16);
        }

        public void Read(out Single d)
        {
            byte[] dblBytes = new byte[4];
            reader.Read(dblBytes, Index, 4);

            d = BitConverter.ToSingle(dblBytes, Index);
        }

        public void Read(out Double d)
        {
            byte[] dblBytes = new byte[8];
            reader.Read(dblBytes, Index, 8);

            d = BitConverter.ToDouble(dblBytes, Index);
        }

        /// <summary>
        /// The 8 bytes hold an OLE Automation currency value, which is a long scaled by 10,000, so
        /// 12345 becomes 1.2345m.
        /// </summary>
        public void Read(out Decimal d)
        {
            byte[] decBytes = new byte[8];
            reader.Read(decBytes, Index, 8);

            long n = BitConverter.ToInt64(decBytes, Index);

            d = Decimal.FromOACurrency(n);
        }

        /// <summary>
        /// The long is in DateTime.ToBinary form, which packs the ticks together with the Kind
        /// bits.
        /// </summary>
        public void Read(out DateTime dt)
        {
            long n;
            Read(out n);
            dt = DateTime.FromBinary(n);
        }

        /// <summary>
        /// Any nonzero byte reads as true.
        /// </summary>
        public void Read(out bool b)
        {
            byte[] bytes = new byte[1];
            reader.Read(bytes, Index, 1);

            b = BitConverter.ToBoolean(bytes, Index);
        }

        /// <summary>
        /// The 16 bytes must be in the order that the Guid(byte[]) constructor expects.
        /// </summary>
        public void Read(out Guid guid)
        {
            byte[] bytes;
            Read(out bytes, 16);
            guid = new Guid(bytes);
        }

        public void Read(out byte[] buffer, int bufferSize)
        {
            EnsureAvailable(bufferSize);
            buffer = new byte[bufferSize];
            reader.Read(buffer, Index, bufferSize);
        }

        /// <summary>
        /// On a non-seekable stream only negative counts are rejected. On a seekable stream the
        /// count also may not exceed the bytes left, e.g. Length 100 at Position 96 allows at most
        /// 4.
        /// </summary>
        private void EnsureAvailable(int count)
        {
            Stream stream = reader.BaseStream;
            if (count < 0 || (stream.CanSeek && count > stream.Length - stream.Position))
            {
                throw new InvalidDataException("Invalid length " + count + " in archive stream.");
            }
        }
    }
}
