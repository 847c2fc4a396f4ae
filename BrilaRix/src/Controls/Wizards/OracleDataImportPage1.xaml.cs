/*
 * Code-behind for the first Oracle data import page; it only loads the content defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BrilaRix.Controls.Wizards
{
    /// <summary>
    /// Interaction logic for OracleDataImportPage1.xaml
    /// </summary>
    public partial class OracleDataImportPage1 : UserControl
    {
        public OracleDataImportPage1()
        {
            InitializeComponent();
        }
    }
}
