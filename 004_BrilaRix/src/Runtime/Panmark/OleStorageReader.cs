using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace BrilaRix.Runtime.Panmark
{
	public class OleStorageReader 
	{
		[DllImport("Ole32.dll", CharSet=CharSet.Auto)]
        public static extern int StgIsStorageFile(
        	[MarshalAs(UnmanagedType.LPWStr)] string pwcsName);
		
		[DllImport("Ole32.dll", CharSet=CharSet.Auto)]
        public static extern int StgOpenStorageEx(
        	[MarshalAs(UnmanagedType.LPWStr)] string name,
            UInt32 accessMode, UInt32 storageFileFormat, UInt32 fileBuffering, IntPtr options, IntPtr reserved, 
            ref Guid riid, [MarshalAs(UnmanagedType.Interface)] ref IStorage storage);
	}
}
