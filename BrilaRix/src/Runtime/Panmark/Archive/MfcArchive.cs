/*
 * Reads values stored in the MFC serialization layout on top of the base Archive reader: currency,
 * boolean, date, string and timestamp values, counted string lists, and object class tags. Class
 * names met in the stream go into a ReadContext dictionary keyed by index, so later tags can refer
 * back to them; key 0 is reserved for the null tag. Calls must follow the exact order the data was
 * written, because each method consumes its fields one after another from the shared reader.
 */
namespace BrilaRix.Runtime.Panmark.Archive
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;

    public class MfcArchive : Archive
    {
        private static readonly ushort NULL_TAG = 0x0;
        private static readonly ushort CLASS_TAG = 0x8000;
        private static readonly ushort BIG_OBJECT_TAG = 0x7FFF;
        private static readonly ushort NEW_CLASS_TAG = 0xFFFF;
        private static readonly uint BIG_CLASS_TAG = 0x80000000;

        private ReadContext Context;

        public MfcArchive(Stream stream) : base(stream)
        {
            Context = new ReadContext
            {
                RuntimeClassInfo = new Dictionary<uint, string>
                {
                    {NULL_TAG, null}
                }
            };
        }

        public void Read(out decimal d)
        {
            // Fields come in the order status, high half, low half. A nonzero status gives 0;
            // otherwise the 64-bit value is an OLE currency scaled by 10,000, so 25000 becomes
            // 2.5.
            Read(out int status);
            Read(out int scale);
            Read(out uint cyLo);
            if (status != 0)
            {
                d = 0;
            }
            else
            {
                long currency = MakeInt64((int)cyLo, scale);
                d = decimal.FromOACurrency(currency);
            }
        }

        public void Read(out bool b)
        {
            // Any nonzero 32-bit status reads as true.
            Read(out int status);
            if (status == 0)
            {
                b = false;
            }
            else
            {
                b = true;
            }
        }

        public void Read(out DateTime dt)
        {
            Read(out uint status);
            Read(out double stdVal);
            // The double is read even when it is discarded, which keeps the stream position right;
            // a status of 1 or 2 replaces the date with the OLE automation zero date.
            dt = DateTime.FromOADate(stdVal);
            if (status == 2 || status == 1)
            {
                dt = DateTime.FromOADate(0);
            }
        }

        public void Read(out DateTime? dt)
        {
            Read(out uint status);
            Read(out double stdVal);
            dt = DateTime.FromOADate(stdVal);
            if (status == 2 || status == 1)
            {
                // In this nullable form, a status of 1 or 2 yields null instead.
                dt = default(DateTime?);
            }
        }

        public void Read(out string s)
        {
            s = MfcStringReader.ReadCString(reader);
        }

        /// <summary>
        /// MakeInt64(-1, 0) gives 0xFFFFFFFF rather than -1, because the low value is widened as
        /// unsigned.
        /// </summary>
        public static long MakeInt64(int l1, int l2)
        {
            // The second value is the high 32 bits and the first is the low 32 bits.
            return ((long)l2 << 32) | (uint)l1;
        }

        public void ReadTimeStamp(out DateTime dateTime)
        {
            // Reads a 32-bit year, five 16-bit fields for month through second, then a 32-bit
            // microsecond count; out-of-range parts make the DateTime constructor throw.
            Read(out int year);
            ushort month = 0;
            Read(out month);
            ushort day = 0;
            Read(out day);
            ushort hour = 0;
            Read(out hour);
            ushort minute = 0;
            Read(out minute);
            ushort second = 0;
            Read(out second);
            uint microSeconds = 0;
            Read(out microSeconds);
            // The last field holds microseconds and is added as ticks of 100 nanoseconds.
            dateTime = new DateTime(year, month, day, hour, minute, second).AddTicks((long)microSeconds * 10);
        }

        public void ReadCStringList(out List<string> list)
        {
            // Each item is read with the MfcStringReader rules, and a count of zero still consumes
            // its prefix.
            uint listCount = ReadListCount();
            list = new List<string>();
            for (int i = 0; i < listCount; i++)
            {
                var item = string.Empty;
                Read(out item);
                list.Add(item);
            }
        }

        public uint ReadListCount()
        {
            ushort count = 0;
            Read(out count);
            // 0xFFFF is an escape meaning the real count follows as a 32-bit value, so counts of
            // 65535 or more take six bytes in total.
            if (count != 0xFFFF)
            {
                return count;
            }
            else
            {
                uint bigCount = 0;
                Read(out bigCount);
                return bigCount;
            }
        }

        public string ReadNextObjectClass()
        {
            ushort classTag = 0;
            Read(out classTag);
            // A zero tag is a null object reference and returns null without reading anything
            // further.
            if (classTag.Equals((ushort)NULL_TAG))
            {
                return null;
            }
            uint classId = 0;
            // 0x7FFF means the class id follows as a full 32-bit value.
            if (classTag.Equals(BIG_OBJECT_TAG))
            {
                Read(out classId);
            }
            else
            {
                // Otherwise the 0x8000 flag moves up to bit 31 and the low 15 bits are kept, so
                // tag 0x8003 gives id 0x80000003 and key 3.
                classId = ((uint)classTag & CLASS_TAG) << 16 | (uint)classTag & ~(uint)CLASS_TAG;
            }
            if (classTag.Equals(NEW_CLASS_TAG))
            {
                // The second read overwrites the first, and that second value becomes the byte
                // length of the class name.
                ushort schema = 0;
                Read(out schema);
                Read(out schema);
                byte[] classInfoData = new byte[schema];
                Read(out classInfoData, schema);
                string newClass = Encoding.Default.GetString(classInfoData);
                // The name is stored under the next two keys, so with only the null entry present
                // it takes keys 1 and 2; later tags index into this numbering.
                Context.RuntimeClassInfo.Add((uint)Context.RuntimeClassInfo.Count(), newClass);
                Context.RuntimeClassInfo.Add((uint)Context.RuntimeClassInfo.Count(), newClass);
                return newClass;
            }
            else
            {
                // Clearing bit 31 gives the dictionary key. An unknown key makes the indexer throw
                // KeyNotFoundException, and each reference adds one more entry repeating the name.
                uint classIndex = classId & ~BIG_CLASS_TAG;
                string existingClass = Context.RuntimeClassInfo[classIndex];
                Context.RuntimeClassInfo.Add((uint)Context.RuntimeClassInfo.Count(), existingClass);
                return existingClass;
            }
        }
    }
}
