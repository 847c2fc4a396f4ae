/*
 * Builds border pens and converts their thickness units. A single shared instance (GetInstance)
 * holds the MeasureUtil and PenUtil singletons. ConvertBorderUnitsFromPt rewrites each side pen's
 * Thickness in place through MeasureUtil.ConvertMeasure. CreateBorder builds a Border with four
 * pens of the same thickness, color and pattern.
 */
using BrilaRix.Model.LabelNs;
using BrilaRix.Model;
using BrilaRix.PrintDoc;
using BrilaRix.PrintDoc.Gdi;


namespace BrilaRix.CommonUtils
{
	public class BorderUtil
	{
		protected static BorderUtil Instance = new BorderUtil();
		protected MeasureUtil MeasureUtil = MeasureUtil.GetInstance();
		protected PenUtil PenUtil = PenUtil.GetInstance();

		public static BorderUtil GetInstance()
		{
			return Instance;
		}

		protected BorderUtil()
		{
		}

		/// <summary>
		/// 线画笔厚度由pt单位转换为doc单位，docUnit<= 最小标记高度
		/// </summary>
		/// <param name="border"></param>
		/// <param name="docUnit"></param>
		public void ConvertBorderUnitsFromPt(Border border, Unit docUnit)
		{
			if (border != null)
			{
				// A null border or side pen is skipped. The pens are changed in place, so
				// converting the same border twice converts its values twice.
				ConvertThickness(border.LeftBorder, 1.0, docUnit);
				ConvertThickness(border.RightBorder, 1.0, docUnit);
				ConvertThickness(border.TopBorder, 1.0, docUnit);
				ConvertThickness(border.BottomBorder, 1.0, docUnit);
			}
		}

		protected void ConvertThickness(Pen pen, double k, Unit unit)
		{
			if (pen != null)
			{
				// The converted value is multiplied by k. Every caller here passes 1.0, which
				// leaves it unchanged.
				pen.Thickness = (float)(MeasureUtil.ConvertMeasure((double)pen.Thickness, unit, "pt")*k);
			}
		}

		/// <summary>
		/// penThickness以常规单位表示
		/// </summary>
		/// <param name="penThickness"></param>
		/// <param name="color"></param>
		/// <param name="pattern"></param>
		/// <returns></returns>
		public Border CreateBorder(float penThickness, int color, PenPattern pattern)
		{
			var result = new Border();

			// Each side gets its own Pen, so changing one side later does not change the others.
			result.LeftBorder = CreateBorderPen(penThickness, color, pattern);
			result.TopBorder = CreateBorderPen(penThickness, color, pattern);
			result.RightBorder = CreateBorderPen(penThickness, color, pattern);
			result.BottomBorder = CreateBorderPen(penThickness, color, pattern);

			return result;
		}

		public Pen CreateBorderPen(float thickness, int color, PenPattern pattern)
		{
			var pen = new Pen();

			pen.Color = color;
			pen.Pattern = pattern;
			pen.Thickness = thickness;

			return pen;
		}
	}
}
