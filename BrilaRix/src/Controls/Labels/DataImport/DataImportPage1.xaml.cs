using System.Windows.Controls;

namespace BrilaRix.Controls.Labels.DataImport
{
    /// <summary>
    /// The first page of the file data import wizard: the file to read.
    /// </summary>
    public partial class DataImportPage1 : UserControl
    {
        public DataImportPage1()
        {
            InitializeComponent();
        }
    }
}
