// Stand-in for the DevExpress WPF controls (DevExpress.Xpf.Grid, not served here): a grid's
// columns, found by FieldName with the string indexer (null when there is none).
using System.Collections.ObjectModel;
using System.Linq;

namespace DevExpress.Xpf.Grid
{
    public class GridColumnCollection : ObservableCollection<GridColumn>
    {
        private readonly GridControl _owner;

        public GridColumnCollection(GridControl owner)
        {
            _owner = owner;
        }

        public GridColumn this[string fieldName] => this.FirstOrDefault(c => c.FieldName == fieldName);

        protected override void InsertItem(int index, GridColumn item)
        {
            item.Owner = _owner;
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, GridColumn item)
        {
            item.Owner = _owner;
            base.SetItem(index, item);
        }
    }
}
