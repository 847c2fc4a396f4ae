/*
 * Builds the preview circle item for a border editor and can reset its border. The constructor
 * chains to the parameterless one first, so the color converter exists before the null-prototype
 * branch converts black. When no border is given, it creates one with four solid black pens of
 * thickness 1. The circle item gets fixed 170 by 100 dimensions measured in the given unit, a
 * stroke width taken from the top pen, and the prototype as its border. Delete later rewrites
 * those four pens in place.
 */
using DevExpress.Mvvm.DataAnnotations;
using BrilaRix.Converters;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc;
using System.Windows.Media;
using Pen = BrilaRix.Model.LabelNs.Pen;

namespace BrilaRix.ViewModel
{
    [POCOViewModel]
    public class CircleBorderViewModel
    {
        /// <summary>
        /// Set only by the parameterless constructor; the other constructor (through this()) and
        /// Delete both depend on it already existing.
        /// </summary>
        private ColorToIntConverter colorConverter;

        public virtual Unit Unit { get; set; }
        public virtual CircleTextboxItem CircleItem { get; set; }
        public virtual float MaxSizeValue { get; set; }

        public CircleBorderViewModel(Border InBorderPrototype, Unit unit) : this()
        {
            this.Unit = unit;

            if (InBorderPrototype == null)
            {
                // ConvertBack turns the WPF black color into the int color form that Pen takes.
                int color = (int)colorConverter
                           .ConvertBack(Colors.Black, null, null, null);
                PenPattern pattern = PenPattern.Solid;
                InBorderPrototype = new Border();
                InBorderPrototype.TopBorder = new Pen(1, color, pattern);
                InBorderPrototype.LeftBorder = new Pen(1, color, pattern);
                InBorderPrototype.RightBorder = new Pen(1, color, pattern);
                InBorderPrototype.BottomBorder = new Pen(1, color, pattern);
            }

            CircleItem = new CircleTextboxItem();
            MeasureUtil measureUtil = MeasureUtil.GetInstance();

            // The fixed values 170 and 100 go to GetMeasure together with 96 to get the preview
            // height and width in the requested unit.
            CircleItem.Height = (float)measureUtil.GetMeasure(170, unit, 96);
            CircleItem.Width = (float)measureUtil.GetMeasure(100, unit, 96);
   
            CircleItem.Style = new Style();
            // Only the top pen's thickness feeds the stroke width; the other three sides are not
            // consulted.
            CircleItem.Style.StrokeWidth = InBorderPrototype.TopBorder.Thickness;

            CircleItem.Border = InBorderPrototype;
        }

        public CircleBorderViewModel()
        {
            colorConverter = new ColorToIntConverter();
        }

        /// <summary>
        /// Resets the existing pens rather than replacing them: each of the four sides ends with
        /// thickness 0, a solid pattern and black, so anything holding these pens sees the change.
        /// </summary>
        public void Delete()
		{
			PenPattern pattern = PenPattern.Solid;
			int color = (int)colorConverter.ConvertBack(Colors.Black, null, null, null);

			CircleItem.Border.TopBorder.Thickness = 0;
			CircleItem.Border.TopBorder.Pattern = pattern;
			CircleItem.Border.TopBorder.Color = color;

			CircleItem.Border.LeftBorder.Thickness = 0;
			CircleItem.Border.LeftBorder.Pattern = pattern;
			CircleItem.Border.LeftBorder.Color = color;

			CircleItem.Border.RightBorder.Thickness = 0;
			CircleItem.Border.RightBorder.Pattern = pattern;
			CircleItem.Border.RightBorder.Color = color;

			CircleItem.Border.BottomBorder.Thickness = 0;
			CircleItem.Border.BottomBorder.Pattern = pattern;
			CircleItem.Border.BottomBorder.Color = color;
		}
	}
}
