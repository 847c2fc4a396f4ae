using System.Windows.Controls;

namespace BrilaRix.Controls.Labels.DataImport
{
    /// <summary>
    /// The second page of the file data import wizard: how the source is read.
    /// </summary>
    public partial class DataImportPage2 : UserControl
    {
        public DataImportPage2()
        {
            InitializeComponent();
        }
    }
}
