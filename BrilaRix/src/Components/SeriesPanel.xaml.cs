/*
 * Code-behind for a grid whose unbound column shows a 1-based row number.
 */
using System.Windows.Controls;

namespace BrilaRix.Components
{

    public partial class SeriesPanel : UserControl
    {

        public SeriesPanel()
        {
            InitializeComponent();
        }

        private void gridControl_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                // The source row index plus one, so row 0 shows 1.
                e.Value = e.ListSourceRowIndex + 1;
            }
        }
    }
}
