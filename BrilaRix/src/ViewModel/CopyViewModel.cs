using DevExpress.Mvvm.DataAnnotations;
using BrilaRix.Model.LabelEditor;

namespace BrilaRix.ViewModel
{
    /// <summary>
    /// The copies dialog of the data import: edits a copy of the first selected cell, which the caller
    /// applies to all selected cells on Save.
    /// </summary>
    [POCOViewModel]
    public class CopyViewModel
    {
        public virtual DataItem Item { get; set; }
    }
}
