/*
 * Rounds a dimension to the nearest integer (halves go to even, so 2.5 becomes 2) and converts it
 * to the given unit through MeasureUtil.
 */
using System;
using BrilaRix.Model;
using BrilaRix.PrintDoc;

namespace BrilaRix.Preview.ViewPort
{
	public static class ViewPortUtils
	{
		public static float ConvertDimension(double dimension, Unit expectedUnit)
		{
			return (float)(MeasureUtil.GetInstance().WpfGetMeasure(Convert.ToInt32(Math.Round(dimension)), expectedUnit));
		}
	}
}
