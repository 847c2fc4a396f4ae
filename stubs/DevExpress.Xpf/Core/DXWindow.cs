// Stand-in for DevExpress.Xpf.Core.DXWindow (DevExpress WPF, not served here): a WPF window that can
// hide its title-bar icon (ShowIcon = false) and refuse to open its system menu
// (AllowSystemMenu = false); both act on the native window once it exists.
using System;
using System.Windows;
using System.Windows.Interop;
using DevExpress.Xpf.Core.Native;

namespace DevExpress.Xpf.Core
{
    public class DXWindow : Window
    {
        public static readonly DependencyProperty ShowIconProperty = DependencyProperty.Register(
            nameof(ShowIcon), typeof(bool), typeof(DXWindow),
            new PropertyMetadata(true, (d, e) => ((DXWindow)d).ApplyIcon()));

        public static readonly DependencyProperty AllowSystemMenuProperty = DependencyProperty.Register(
            nameof(AllowSystemMenu), typeof(bool), typeof(DXWindow), new PropertyMetadata(true));

        private HwndSource _source;

        public bool ShowIcon
        {
            get => (bool)GetValue(ShowIconProperty);
            set => SetValue(ShowIconProperty, value);
        }

        public bool AllowSystemMenu
        {
            get => (bool)GetValue(AllowSystemMenuProperty);
            set => SetValue(AllowSystemMenuProperty, value);
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            _source = PresentationSource.FromVisual(this) as HwndSource;
            _source?.AddHook(WndProc);
            ApplyIcon();
        }

        protected override void OnClosed(EventArgs e)
        {
            _source?.RemoveHook(WndProc);
            _source = null;
            base.OnClosed(e);
        }

        private void ApplyIcon()
        {
            if (_source != null)
                WindowNativeMethods.SetIconVisible(_source.Handle, ShowIcon);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (!AllowSystemMenu && WindowNativeMethods.OpensSystemMenu(msg, wParam))
                handled = true;
            return IntPtr.Zero;
        }
    }
}
