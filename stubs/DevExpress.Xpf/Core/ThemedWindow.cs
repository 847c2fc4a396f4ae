// Stand-in for DevExpress.Xpf.Core.ThemedWindow (DevExpress WPF): a plain WPF window.
using System.Windows;

namespace DevExpress.Xpf.Core
{
    public class ThemedWindow : Window
    {
    }
}
