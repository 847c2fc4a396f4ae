/*
 * Sets up a new circle item in add mode. After the base constructor runs with the unit, format and
 * lock mode, it gives all four border pens of the managed object a thickness of 1. It also limits
 * MaxLineSize to half of the label's longer side, converted to WPF points.
 */
using DevExpress.Mvvm.DataAnnotations;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc;
using System.Windows.Media;

namespace BrilaRix.ViewModel
{
    [POCOViewModel]
    public class CircleItemViewModel : AbstractAddObjectViewModel<CircleTextboxItem>
    {
        public virtual int MaxLineSize { get; set; }

        public CircleItemViewModel(Model.Unit unit, Format format, EditLockMode editLockMode)
            : base(unit, format, editLockMode)
        {
            initBorder("solid", Colors.Black, 1f);
            MeasureUtil measureUtil = MeasureUtil.GetInstance();

            // Example: a label 100 wide and 60 high gives max(100, 60) / 2 = 50 in label units
            // before GetMeasureInWpfPt converts it.
            MaxLineSize = measureUtil.GetMeasureInWpfPt(
                   (format.Dimensions.Label.Width > format.Dimensions.Label.Height ?
                   format.Dimensions.Label.Width : format.Dimensions.Label.Height) / 2d, format);
        }

        /// <summary>
        /// Needs ManagedObject.Border and its four pens to be non-null once the base constructor
        /// returns; it gives all four sides the same thickness.
        /// </summary>
        private void initBorder(string stroke, Color color, float strokeWidth)
        {
            ManagedObject.Border.LeftBorder.Thickness = strokeWidth;
            ManagedObject.Border.RightBorder.Thickness = strokeWidth;
            ManagedObject.Border.TopBorder.Thickness = strokeWidth;
            ManagedObject.Border.BottomBorder.Thickness = strokeWidth;
        }
    }
}
