/*
 * Code-behind for a user control in the wizards folder; its constructor only loads the
 * XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrilaRix.Controls.Wizards
{
    /// <summary>
    /// Interaction logic for SqlServerDataImportPage1.xaml
    /// </summary>
    public partial class SqlServerDataImportPage1 : UserControl
    {
        public SqlServerDataImportPage1()
        {
            InitializeComponent();
        }
    }
}
