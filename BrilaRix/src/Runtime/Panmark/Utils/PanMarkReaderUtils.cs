/*
 * Reads COM structured storage: it lists a storage's child element names, opens a child storage,
 * or copies a named stream into a MemoryStream. Children are opened read-only with exclusive
 * share. Stream copying goes in 8192-byte chunks through one shared unmanaged int that receives
 * each read's byte count.
 */
using System.Collections.Generic;
using System;
using NHibernate;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace BrilaRix.Runtime.Panmark.Utils
{
	public static class PanMarkReaderUtils
	{
		/// <summary>
		/// Guards ReadBuffer, the single unmanaged int that every thread's stream reads write their
		/// byte count into.
		/// </summary>
		private static readonly object SyncObject = new object();
		private static readonly int BufferSize = 8192;
		private static IntPtr ReadBuffer = IntPtr.Zero;
		
		public static List<string> ReadStorageChildElements(IStorage storage) {
			List<string> childNames = new List<string>();
			IEnumSTATSTG childs;
			storage.EnumElements(0, IntPtr.Zero, 0, out childs);
			System.Runtime.InteropServices.ComTypes.STATSTG[] container = new System.Runtime.InteropServices.ComTypes.STATSTG[1];
			uint count;
			// Next returns 0 (S_OK) only when it filled the one requested slot; any other value,
			// including end of enumeration, ends the loop.
			while(childs.Next(1, container, out count)==0) {
				System.Runtime.InteropServices.ComTypes.STATSTG stat = container[0];
				childNames.Add(stat.pwcsName);
			}
			return childNames;
		}
		
		public static IStorage ReadChildStorage(IStorage storage, string fileName) {
			IStorage childStorage;
			storage.OpenStorage(fileName, null, (uint)
			                    (STGM.STGM_READ | STGM.STGM_SHARE_EXCLUSIVE), IntPtr.Zero, 0, out childStorage);
			return childStorage;
		}
		
		public static MemoryStream ReadStreamToMemoryStream(IStorage storage, string fileName) {
			IStream stream;
			storage.OpenStream(fileName, IntPtr.Zero, (uint)
			                   (STGM.STGM_READ | STGM.STGM_SHARE_EXCLUSIVE), 0, out stream);
			return ReadStreamToMemoryStream(stream);
		}
		
		/// <summary>
		/// A read shorter than 8192 bytes ends the loop. For a 16384-byte stream, two full reads
		/// are followed by a third that returns 0 bytes and stops it.
		/// </summary>
		private static MemoryStream ReadStreamToMemoryStream(IStream stream) {
			MemoryStream memoryStream = new MemoryStream();
			int size = BufferSize;
			byte[] buffer = new byte[size];
			int readBytes;
			do
			{
				readBytes = ReadStreamToBuffer(stream, buffer);
				memoryStream.Write(buffer, 0, readBytes);
			} while (readBytes >= size);
			// Rewinds so the caller reads from the first byte, not from the end left by the
			// writes.
			memoryStream.Seek(0, SeekOrigin.Begin);
			return memoryStream;
		}
		
		private static int ReadStreamToBuffer(IStream stream, byte[] buffer) {
			lock (SyncObject)
			{
				if (ReadBuffer == IntPtr.Zero)
				{
					// Allocated once on first use and then reused by every later read.
					ReadBuffer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof (Int32)));
				}
				// IStream.Read writes the number of bytes actually read into the memory at
				// ReadBuffer, which is read back while the lock is still held.
				stream.Read(buffer, buffer.Length, ReadBuffer);
                return Marshal.ReadInt32(ReadBuffer);
			}
		}
	}
}
