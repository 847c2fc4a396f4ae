/*
 * Turns a boolean into a caption: false gives the expand text and true gives the collapse text,
 * while ConvertBack leaves the source untouched.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BrilaRix.Converters
{
	class BoolToExpandCollapseTextConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return !((bool)value) ? "Expand Placeholders" : "Collapse Placeholders";
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Binding.DoNothing;
		}
	}
}
