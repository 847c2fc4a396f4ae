/*
 * Code-behind for the settings view: at construction it sets the Excel export and import buttons'
 * visibility by admin mode and groups two grids.
 */
using System.Windows;
using System.Windows.Data;
using DevExpress.Xpf.Grid;
using BrilaRix.Converters;
using BrilaRix.Runtime;

namespace BrilaRix.View
{
    public partial class SettingsView
    {
        public SettingsView()
        {
            InitializeComponent();

            var converter = new BooleanHiddentToVisibilityConverter();
            // The negated admin flag goes through the converter, so both buttons follow admin
            // mode.
            var visibilityState = !AppManager.Instance.AdminMode;
            
            var visibility = (Visibility)converter.Convert(visibilityState, null, null, null);
            ExportToExcelButton.Visibility = visibility;
            ImportToExcelButton.Visibility = visibility;

            //unbind FormatGrid to orign format in viewmodel
            Unloaded += (sender, args) => {
                BindingOperations.ClearAllBindings(FormatGrid);
            };

            ((TableView)FormatGrid.View).AllowPartialGrouping = true;
            // GroupIndex and GroupBy together group by part name; the printer type grid below is
            // grouped by printer group.
            FormatGrid.Columns["PartName"].GroupIndex = 0;
            FormatGrid.GroupBy("PartName");

            ((TableView)PrinterTypeGrid.View).AllowPartialGrouping = true;
            PrinterTypeGrid.Columns["PrinterGroup"].GroupIndex = 0;
            PrinterTypeGrid.GroupBy("PrinterGroup");
        }
    }
}
