/*
 * Edits a line item, adding nothing beyond the base class constructor, which takes the item, unit
 * and format.
 */
using DevExpress.Mvvm.DataAnnotations;

using BrilaRix.Model;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.ViewModel
{
  [POCOViewModel]
  public class EditLineViewModel : AbstractEditObjectViewModel<LineItem>
  {
    public EditLineViewModel(LineItem managedObject, Unit unit, Format format)
      : base(managedObject, unit, format)
    {
    }
  }
}
