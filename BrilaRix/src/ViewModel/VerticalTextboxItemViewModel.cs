/*
 * Sets up a vertical text box object through the shared add-object base, then gives it a solid
 * one-unit stroke and fresh margins.
 */
using DevExpress.Mvvm.DataAnnotations;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.ViewModel
{
    [POCOViewModel] public class VerticalTextboxItemViewModel : AbstractAddObjectViewModel<VerticalTextboxItem>
    {
        public VerticalTextboxItemViewModel(Unit unit, Format format, EditLockMode editLockMode) : base(unit, format, editLockMode)
        {
            // These defaults are applied after the base constructor runs, so they replace any
            // style it set.
            ManagedObject.Style.Stroke = "solid";
            ManagedObject.Style.StrokeWidth = 1;
            ManagedObject.Style.Margins = new Margins();
        }
    }
}
