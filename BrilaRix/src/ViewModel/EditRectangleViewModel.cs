/*
 * Ties a RectangleItem to the shared generic edit view model, passing the unit and format
 * unchanged to the base constructor.
 */
using System.Runtime.CompilerServices;
using DevExpress.Mvvm.DataAnnotations;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.ViewModel
{
    [POCOViewModel]
    public class EditRectangleViewModel: AbstractEditObjectViewModel<RectangleItem>
    {
        public EditRectangleViewModel(RectangleItem managedObject, Unit unit, Format format) : base(managedObject, unit,
            format)
        {
        }
    }
}
