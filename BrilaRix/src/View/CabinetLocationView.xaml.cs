/*
 * Code-behind for a data grid control that numbers row headers from one and pads numbers below ten
 * to two digits. It also holds a helper that maps a count to a two-letter code.
 */
using System.Windows.Controls;
using System.Windows.Media.Effects;
using BrilaRix.ViewModel;
using DataGrid = System.Windows.Controls.DataGrid;

namespace BrilaRix.View
{
    /// <summary>
    /// CabinetLocationView.xaml 的交互逻辑
    /// </summary>
    public partial class CabinetLocationView : UserControl
    {
        public CabinetLocationView()
        {
            InitializeComponent();
        }

        private void DataGrid_OnLoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so indexes 0 to 8 become headers 01 to 09 and index 9
            // becomes 10.
            if (e.Row.GetIndex() < 9)
                e.Row.Header = "0" + (e.Row.GetIndex() + 1).ToString();
            else
                e.Row.Header = (e.Row.GetIndex() + 1).ToString();

        }

        private void DataGrid_OnAutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
        }

        /// <summary>
        /// Walks AA, AB through ZZ and returns the pair at position count. For example, 0 gives AA
        /// and 27 gives BB. Counts of 676 or more run out of pairs and return an empty string.
        /// </summary>
        string GenerateAlphabet(int count)
        {

            int total = 0;
            for (char i = 'A'; i <= 'Z'; i++)
            {
                for (char j = 'A'; j <= 'Z'; j++)
                {
                    if (total >= count)
                    {
                        return i.ToString() + j.ToString();
                    }
                    else
                    {
                        total++;
                    }

                }
            }
            return "";
        }

    }
}
