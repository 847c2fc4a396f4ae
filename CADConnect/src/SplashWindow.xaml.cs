/*
 * Code-behind for the splash window, which only loads its XAML.
 */
using System.Windows;

namespace CADConnect
{
    public partial class SplashWindow : Window
    {
        public SplashWindow()
        {
            InitializeComponent();
        }
    }
}
