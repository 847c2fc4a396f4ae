using System.Windows.Controls;

namespace BrilaRix.Controls.Labels.DataImport
{
    /// <summary>
    /// The last page of the file data import wizard: the grid of the prepared data, whose column
    /// order the labels are generated in.
    /// </summary>
    public class DataImportPage3 : UserControl
    {
        public DataGrid ImportGrid { get; private set; }

        public DataImportPage3()
        {
            ImportGrid = new DataGrid { AutoGenerateColumns = true, CanUserReorderColumns = true };
            Content = ImportGrid;
        }
    }
}
