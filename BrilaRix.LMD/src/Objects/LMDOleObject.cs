/*
 * Reads an embedded OLE compound-file blob from an LMD record by wrapping the reader's stream in a
 * bounded, read-only view and opening it with OpenMcdf. It then restores the stream to just past
 * the blob so the next record starts at the right place. The conversion step only emits a message
 * and returns no content item.
 */
using OpenMcdf;
using System;
using System.IO;



using BrilaRix.Model.LabelNs;

namespace BrilaRix.LMD.Objects
{
    class LMDOleObject : LMDBaseObject
    {
        public RootStorage oleData { get; set; }

        public LMDOleObject(BinaryReader rd) : base(rd)
        {
            Skip(43);
            int size = Int();
            // The end of the blob is computed before OpenMcdf reads, because opening the storage
            // moves the shared stream to other offsets.
            long position = rd.BaseStream.Position;

            position += size;

            SubStream subStream = new SubStream(rd, size);

            // LeaveOpen keeps the reader's stream open after the storage is done with it.
            oleData = RootStorage.Open(subStream, StorageModeFlags.LeaveOpen);

            rd.BaseStream.Position = position;
        }

        /// <summary>
        /// Exposes the blob as a stream whose offsets count from the reader's position at
        /// construction. Reads go straight to the shared reader, so they move the outer stream too.
        /// </summary>
        private class SubStream : Stream
        {
            BinaryReader rd;
            long startingPosition;
            long length;

            public SubStream(BinaryReader rd, int length)
            {
                this.rd = rd;
                this.startingPosition = rd.BaseStream.Position;
                this.length = length;
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                return rd.Read(buffer, offset, count);
            }

            public override int ReadByte()
            {

                return rd.ReadByte();
            }

            public override bool CanSeek => true;

            public override bool CanRead => true;

            public override long Seek(long offset, SeekOrigin origin)
            {
                switch (origin)
                {
                    case SeekOrigin.Begin:
                        rd.BaseStream.Position = startingPosition + offset;
                        break;
                    case SeekOrigin.Current:
                        rd.BaseStream.Position += offset;
                        break;
                    case SeekOrigin.End:
                        // For example, start 1000, length 512 and offset -8 put the base stream at
                        // 1504.
                        rd.BaseStream.Position = startingPosition + length + offset;
                        break;
                }

                return rd.BaseStream.Position;
            }

            public override bool CanWrite => false;

            public override void Flush()
            {

            }

            public override long Length => length;

            /// <summary>
            /// Relative position: a base position of 1016 with start 1000 reports 16.
            /// </summary>
            public override long Position { get => rd.BaseStream.Position - startingPosition;
                set {
                    rd.BaseStream.Position = startingPosition+value;
                    }
                }

            public override void SetLength(long value)
            {
                throw new NotImplementedException("Compound file object attempted to change the length of the file");
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                throw new NotImplementedException("Compound file object attempted to write data to the LMD file");
            }
        }

        internal override ContentItem BrilaRixObject(ref Model.Document document, ref LMDErrorList messages)
        {
            messages.Add("OLE objects are unsupported. Ignoring object.");
            // Returns null, so this object contributes no content item.
            return null;
        }
    }


}
