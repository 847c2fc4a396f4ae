/*
 * Code-behind for a user control in the SQL Server import wizard folder; its constructor only
 * loads the XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrilaRix.Controls.Wizards.DatabaseImport.SqlServer
{
    /// <summary>
    /// Interaction logic for SqlServerDataImportPage5.xaml
    /// </summary>
    public partial class SqlServerDataImportPage5 : UserControl
    {
        public SqlServerDataImportPage5()
        {
            InitializeComponent();
        }
    }
}
