/*
 * Wraps an existing circle item for editing. Like the add view model, it limits MaxLineSize to
 * half of the label's longer side in WPF points; Preview is left for callers to set.
 */
using DevExpress.Mvvm.DataAnnotations;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc;

namespace BrilaRix.ViewModel
{
    [POCOViewModel]
    public class EditCircleItemViewModel : AbstractEditObjectViewModel<CircleTextboxItem>
    {
        public virtual int MaxLineSize { get; set; }
        public virtual string Preview { get; set; }

        public EditCircleItemViewModel(
            CircleTextboxItem managedObject, Model.Unit unit, Format format) : base(managedObject, unit, format)
        {
            MeasureUtil measureUtil = MeasureUtil.GetInstance();

            // When width equals height the ternary picks height, which is the same value. For
            // example, an 80 by 80 label gives 40.
            MaxLineSize = measureUtil.GetMeasureInWpfPt(
                   (format.Dimensions.Label.Width > format.Dimensions.Label.Height ?
                   format.Dimensions.Label.Width : format.Dimensions.Label.Height) / 2d, format);
        }
    }
}
