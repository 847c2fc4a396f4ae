// Stand-in for the DevExpress WPF controls (DevExpress.Xpf.Core.Native, not served here): the
// Win32 calls DXWindow needs to hide its icon and to keep its system menu closed.
using System;
using System.Runtime.InteropServices;

namespace DevExpress.Xpf.Core.Native
{
    internal static class WindowNativeMethods
    {
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_DLGMODALFRAME = 0x0001;
        private const int WM_SETICON = 0x0080;
        private const int WM_SYSCOMMAND = 0x0112;
        private const int WM_CONTEXTMENU = 0x007B;
        private const int WM_NCRBUTTONUP = 0x00A5;
        private const int SC_MASK = 0xFFF0;
        private const int SC_KEYMENU = 0xF100;
        private const int SC_MOUSEMENU = 0xF090;
        private const uint SWP_NOSIZE = 0x0001, SWP_NOMOVE = 0x0002, SWP_NOZORDER = 0x0004, SWP_FRAMECHANGED = 0x0020;

        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        private static extern int GetWindowLong(IntPtr hwnd, int index);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern int SetWindowLong(IntPtr hwnd, int index, int value);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hwnd, IntPtr after, int x, int y, int cx, int cy, uint flags);

        /// <summary>Shows or hides the icon in the window's title bar.</summary>
        internal static void SetIconVisible(IntPtr hwnd, bool visible)
        {
            int style = GetWindowLong(hwnd, GWL_EXSTYLE);
            style = visible ? style & ~WS_EX_DLGMODALFRAME : style | WS_EX_DLGMODALFRAME;
            SetWindowLong(hwnd, GWL_EXSTYLE, style);
            if (!visible)
            {
                SendMessage(hwnd, WM_SETICON, new IntPtr(0), IntPtr.Zero);
                SendMessage(hwnd, WM_SETICON, new IntPtr(1), IntPtr.Zero);
            }
            SetWindowPos(hwnd, IntPtr.Zero, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOZORDER | SWP_FRAMECHANGED);
        }

        /// <summary>True for the messages that open the system menu (Alt+Space, icon click, title-bar right click).</summary>
        internal static bool OpensSystemMenu(int msg, IntPtr wParam)
        {
            if (msg == WM_SYSCOMMAND)
            {
                int command = wParam.ToInt32() & SC_MASK;
                return command == SC_KEYMENU || command == SC_MOUSEMENU;
            }
            return msg == WM_NCRBUTTONUP || msg == WM_CONTEXTMENU;
        }
    }
}
