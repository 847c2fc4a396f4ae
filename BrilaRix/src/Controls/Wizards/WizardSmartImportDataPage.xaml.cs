/*
 * Shows imported data in a grid whose columns are rebuilt from the SmartImportViewModel's
 * ColumnNames, and starts an import when a recent file is double-clicked. The page follows
 * whatever data context it is given. On each change, it moves its PropertyChanged subscription
 * from the old object to the new one and rebuilds the columns. After that, every ColumnNames
 * change triggers another rebuild. Row values are bound by position, so each row must be indexable
 * by column number.
 */
using BrilaRix.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace BrilaRix.Controls.Wizards
{
    public partial class WizardSmartImportDataPage : UserControl
    {
        public WizardSmartImportDataPage()
        {
            InitializeComponent();
            // Hooked in the constructor so that the view-model subscription follows every later
            // data-context swap.
            this.DataContextChanged += WizardSmartImportDataPage_DataContextChanged;
        }

        private void LstRecentFiles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var lb = sender as ListBox;
                if (lb != null)
                {
                    // Only string items are treated as file paths; other selections do nothing.
                    var path = lb.SelectedItem as string;
                    if (path != null)
                    {
                        var vm = this.DataContext as SmartImportViewModel;
                        if (vm == null) return;
                        // SelectedFile is set before CanExecute is asked, so the command can judge
                        // the newly chosen file.
                        vm.SelectedFile = path;
                        // execute the view model import command
                        var cmdProp = vm.GetType().GetProperty("ImportDataCommand", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                        var cmd = cmdProp != null ? cmdProp.GetValue(vm, null) as System.Windows.Input.ICommand : null;
                        if (cmd != null && cmd.CanExecute(null))
                        {
                            cmd.Execute(null);
                        }
                    }
                }
            }
            catch { }
        }

        private void NavBarItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Select the clicked item in the recent files group.
            if (sender is TextBlock tb && tb.Tag != null)
            {
                // The group is set before the item, so the item taken from the text block's Tag is
                // selected within the recent files group.
                RecentFilesNavBar.SelectedGroup = RecentFilesGroup;
                RecentFilesNavBar.SelectedItem = tb.Tag;
            }
           
        }

        private void WizardSmartImportDataPage_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // If old datacontext is INotifyPropertyChanged, unsubscribe
            if (e.OldValue is System.ComponentModel.INotifyPropertyChanged oldVm)
            {
                oldVm.PropertyChanged -= Vm_PropertyChanged;
            }

            // If new datacontext is INotifyPropertyChanged, subscribe
            if (e.NewValue is System.ComponentModel.INotifyPropertyChanged newVm)
            {
                newVm.PropertyChanged += Vm_PropertyChanged;
            }

            // Ensure columns are correct now
            RebuildGridColumns();
        }

        private void Vm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Other property changes are ignored, since only a new column list needs the grid
            // rebuilt. Invoke runs synchronously on the UI thread, so a change raised from a
            // worker thread still edits the grid on the thread that owns it.
            if (e.PropertyName == "ColumnNames")
            {
                // Marshal to UI thread
                this.Dispatcher.Invoke(() => RebuildGridColumns());
            }
        }

        private void RebuildGridColumns()
        {
            try
            {
                // Returns early when the grid is missing, when it generates its own columns, or
                // when there is no SmartImportViewModel or column list; in each case the existing
                // columns stay as they are.
                if (GridImportedData == null) return;

                // Only build columns when AutoGenerateColumns is false
                if (GridImportedData.AutoGenerateColumns) return;

                var vm = this.DataContext as BrilaRix.ViewModel.SmartImportViewModel;
                if (vm == null) return;

                var cols = vm.ColumnNames;
                if (cols == null) return;

                // Old columns are cleared only once a column list exists, and then every header is
                // added afresh, so headers from an earlier list never mix with new ones.
                GridImportedData.Columns.Clear();
                int idx = 0;
                foreach (var header in cols)
                {
                    // Each column binds to the row indexer at its position: headers Name and Age
                    // get the paths [0] and [1]. The idx value is read when the path string is
                    // built, so each column keeps its own index.
                    var col = new System.Windows.Controls.DataGridTextColumn
                    {
                        Header = header,
                        Binding = new System.Windows.Data.Binding($"[{idx}]")
                    };
                    GridImportedData.Columns.Add(col);
                    idx++;
                }
            }
            catch
            {
                // ignore
            }
        }
    }
}
