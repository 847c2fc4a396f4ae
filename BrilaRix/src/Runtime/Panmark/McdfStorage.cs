/*
 * Presents a storage of an OpenMcdf compound file through the IStorage interface declared
 * alongside, so code written against that interface can read without Ole32. A McdfStorage wraps
 * one Storage, and OpenStorage wraps each child the same way. A caller walks the tree by calling
 * EnumElements for names and then OpenStorage or OpenStream by name. OpenStream copies a whole
 * stream into memory and returns a McdfStream over that copy, which can only be read forward.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using OpenMcdf;

namespace BrilaRix.Runtime.Panmark
{
	/// <summary>
	/// A storage of a compound file read through OpenMcdf, behind the Ole32 interfaces that the
	/// readers call (EnumElements, OpenStorage, OpenStream); the others are not used.
	/// </summary>
	public class McdfStorage : IStorage
	{
		/// <summary>
		/// The OpenMcdf storage that every call on this wrapper reads from; nothing here disposes
		/// it.
		/// </summary>
		private readonly Storage _storage;

		public McdfStorage(Storage storage)
		{
			_storage = storage;
		}

		public void OpenStream(string pwcsName, IntPtr reserved1, uint grfMode, uint reserved2, out IStream ppstm)
		{
			// The whole stream is copied and the CfbStream is disposed at once, so the returned
			// McdfStream does not depend on it; the mode and reserved arguments are ignored.
			using (CfbStream stream = _storage.OpenStream(pwcsName))
			{
				var content = new MemoryStream();
				stream.CopyTo(content);
				// Rewinds the copy; left at its end, the first Read would report 0 bytes.
				content.Position = 0;
				ppstm = new McdfStream(content);
			}
		}

		public void OpenStorage(string pwcsName, IStorage pstgPriority, uint grfMode, IntPtr snbExclude, uint reserved, out IStorage ppstg)
		{
			// Each child storage gets its own wrapper, so nested storages are reached by chaining
			// OpenStorage calls.
			ppstg = new McdfStorage(_storage.OpenStorage(pwcsName));
		}

		public void EnumElements(uint reserved1, IntPtr reserved2, uint reserved3, out IEnumSTATSTG ppenum)
		{
			// The names are taken once into an array, so the enumerator sees the entries present
			// at this call; each STATSTG gets only pwcsName filled in.
			ppenum = new McdfElements(_storage.EnumerateEntries().Select(entry => entry.Name).ToArray());
		}

		public void CreateStream() { throw new NotSupportedException(); }
		public void CreateStorage() { throw new NotSupportedException(); }
		public void CopyTo() { throw new NotSupportedException(); }
		public void MoveElementTo() { throw new NotSupportedException(); }
		public void Commit() { throw new NotSupportedException(); }
		public void Revert() { throw new NotSupportedException(); }
		public void DestroyElement() { throw new NotSupportedException(); }
		public void RenameElement() { throw new NotSupportedException(); }
		public void SetElementTimes() { throw new NotSupportedException(); }
		public void SetClass() { throw new NotSupportedException(); }
		public void SetStateBits() { throw new NotSupportedException(); }
		public void Stat() { throw new NotSupportedException(); }

		/// <summary>
		/// The names of a storage's elements, one per Next.
		/// </summary>
		private class McdfElements : IEnumSTATSTG
		{
			private readonly string[] _names;
			private int _next;

			public McdfElements(string[] names)
			{
				_names = names;
			}

			public uint Next(uint celt, System.Runtime.InteropServices.ComTypes.STATSTG[] rgelt, out uint pceltFetched)
			{
				pceltFetched = 0;
				// Fills rgelt from index 0, which must have room for celt entries. With three
				// names and celt 2, the first call fetches 2 and returns 0, the next fetches 1 and
				// returns 1, and later calls fetch 0 and return 1.
				for (; pceltFetched < celt && _next < _names.Length; pceltFetched++)
				{
					rgelt[pceltFetched] = new System.Runtime.InteropServices.ComTypes.STATSTG { pwcsName = _names[_next++] };
				}
				return pceltFetched == celt ? 0u : 1u;
			}

			public void Skip() { throw new NotSupportedException(); }
			/// <summary>
			/// Starts again at the first name of the same snapshot.
			/// </summary>
			public void Reset() { _next = 0; }
			public void Clone() { throw new NotSupportedException(); }
		}

		/// <summary>
		/// A stream's content; Read reports the count through pcbRead as Ole32 does.
		/// </summary>
		private class McdfStream : IStream
		{
			private readonly Stream _content;

			public McdfStream(Stream content)
			{
				_content = content;
			}

			public void Read(byte[] pv, int cb, IntPtr pcbRead)
			{
				// Reads up to cb bytes into pv from its start; near the end of the copy fewer
				// bytes come back, and 0 at the end, which the caller learns only through pcbRead.
				int read = _content.Read(pv, 0, cb);
				if (pcbRead != IntPtr.Zero)
				{
					Marshal.WriteInt32(pcbRead, read);
				}
			}

			public void Write(byte[] pv, int cb, IntPtr pcbWritten) { throw new NotSupportedException(); }
			public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition) { throw new NotSupportedException(); }
			public void SetSize(long libNewSize) { throw new NotSupportedException(); }
			public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) { throw new NotSupportedException(); }
			public void Commit(int grfCommitFlags) { throw new NotSupportedException(); }
			public void Revert() { throw new NotSupportedException(); }
			public void LockRegion(long libOffset, long cb, int dwLockType) { throw new NotSupportedException(); }
			public void UnlockRegion(long libOffset, long cb, int dwLockType) { throw new NotSupportedException(); }
			public void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag) { throw new NotSupportedException(); }
			public void Clone(out IStream ppstm) { throw new NotSupportedException(); }
		}
	}
}
