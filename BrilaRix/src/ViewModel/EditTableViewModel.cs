/*
 * Edits a TableItem through the shared generic base, forwarding the item, unit and format
 * unchanged.
 */
using DevExpress.Mvvm.DataAnnotations;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.ViewModel
{
    [POCOViewModel]
    public class EditTableViewModel: AbstractEditObjectViewModel<TableItem>
    {
        public EditTableViewModel(TableItem managedObject, Unit unit, Format format) : base(managedObject, unit,
            format)
        {
        }
    }
}
