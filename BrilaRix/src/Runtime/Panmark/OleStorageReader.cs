using System;
using System.IO;
using OpenMcdf;

namespace BrilaRix.Runtime.Panmark
{
	/// <summary>
	/// Ole32's two storage calls, done through OpenMcdf: the compound file is read whole into
	/// memory and left closed on disk.
	/// </summary>
	public class OleStorageReader 
	{
		/// <summary>
		/// 0 (S_OK) for a compound file, 1 for any other or unreadable file.
		/// </summary>
        public static int StgIsStorageFile(string pwcsName)
        {
        	try
        	{
        		using (RootStorage.OpenRead(pwcsName))
        		{
        			return 0;
        		}
        	}
        	catch (Exception)
        	{
        		return 1;
        	}
        }

		/// <summary>
		/// Opens the file's root storage read-only; the modes, format and interface id are Ole32's
		/// and not needed here. Returns 0 (S_OK).
		/// </summary>
        public static int StgOpenStorageEx(string name,
            UInt32 accessMode, UInt32 storageFileFormat, UInt32 fileBuffering, IntPtr options, IntPtr reserved, 
            ref Guid riid, ref IStorage storage)
        {
        	storage = new McdfStorage(RootStorage.Open(new MemoryStream(File.ReadAllBytes(name))));
        	return 0;
        }
	}
}
