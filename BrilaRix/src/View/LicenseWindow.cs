using System.Windows;

namespace BrilaRix.View
{
    /// <summary>
    /// The licence window (enter a serial number or go on with the trial). It is shown modally at
    /// start; the program ends after it closes unless LicenseViewModel cleared CloseApp.
    /// </summary>
    public partial class LicenseWindow : Window
    {
        public bool CloseApp { get; set; } = true;

        public LicenseWindow()
        {
            InitializeComponent();
        }
    }
}
