using System.Windows.Controls;
using System.Windows.Data;
using BrilaRix.Converters;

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
            ImportGrid.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("CurrentData") { Converter = new DataItemArrayToDataViewConverter() });
            Content = ImportGrid;
        }
    }
}
