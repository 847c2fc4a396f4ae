// Stand-in for Xceed.Wpf.Toolkit.MessageBox (Extended WPF Toolkit; this is not the real library):
// the one Show overload 004's code calls, handed on to the WPF message box.
using System.Windows;

namespace Xceed.Wpf.Toolkit
{
    public static class MessageBox
    {
        /// <summary>Shows the text with an OK button and waits until it is closed.</summary>
        public static MessageBoxResult Show(string messageText)
        {
            return System.Windows.MessageBox.Show(messageText);
        }
    }
}
