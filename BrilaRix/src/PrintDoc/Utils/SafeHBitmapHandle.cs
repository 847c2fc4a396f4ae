using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace BrilaRix.PrintDoc.Utils
{
    /// <summary>
    /// Owns a GDI bitmap handle (as from Bitmap.GetHbitmap) and deletes it when released.
    /// </summary>
    public sealed class SafeHBitmapHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        public SafeHBitmapHandle(IntPtr preexistingHandle, bool ownsHandle) : base(ownsHandle)
        {
            SetHandle(preexistingHandle);
        }

        protected override bool ReleaseHandle()
        {
            return DeleteObject(handle);
        }
    }
}
