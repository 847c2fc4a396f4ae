using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace BrilaRix.Runtime.Panmark
{
	/// <summary>
	/// Ole32's structured storage interface, which StgOpenStorageEx hands back. Methods map to
	/// vtable slots by order; the parameterless void entries only hold the slots of methods this
	/// code never calls.
	/// </summary>
	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0000000B-0000-0000-C000-000000000046")]
	public interface IStorage
	{
		void CreateStream();
		void OpenStream([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IntPtr reserved1, uint grfMode, uint reserved2, out IStream ppstm);
		void CreateStorage();
		void OpenStorage([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IStorage pstgPriority, uint grfMode, IntPtr snbExclude, uint reserved, out IStorage ppstg);
		void CopyTo();
		void MoveElementTo();
		void Commit();
		void Revert();
		void EnumElements(uint reserved1, IntPtr reserved2, uint reserved3, out IEnumSTATSTG ppenum);
		void DestroyElement();
		void RenameElement();
		void SetElementTimes();
		void SetClass();
		void SetStateBits();
		void Stat();
	}

	/// <summary>
	/// Enumerates the elements of a storage; Next returns 0 (S_OK) while it fetched all it was
	/// asked for.
	/// </summary>
	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0000000D-0000-0000-C000-000000000046")]
	public interface IEnumSTATSTG
	{
		[PreserveSig]
		uint Next(uint celt, [MarshalAs(UnmanagedType.LPArray), Out] System.Runtime.InteropServices.ComTypes.STATSTG[] rgelt, out uint pceltFetched);
		void Skip();
		void Reset();
		void Clone();
	}

	/// <summary>
	/// Storage access modes (the Ole32 STGM flags) used here.
	/// </summary>
	[Flags]
	public enum STGM : uint
	{
		STGM_READ = 0x00000000,
		STGM_SHARE_EXCLUSIVE = 0x00000010
	}
}
