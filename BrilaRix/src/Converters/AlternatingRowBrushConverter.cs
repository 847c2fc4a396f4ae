/*
 * Picks a row background for a multi-binding from the row's integer index, alternating white and
 * very light grey so that neighbouring rows differ.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace BrilaRix.Converters
{
    public class AlternatingRowBrushConverter : IMultiValueConverter
    {
		private static readonly Brush Row0 = new SolidColorBrush(Color.FromRgb(255, 255, 255));
		private static readonly Brush Row1 = new SolidColorBrush(Color.FromRgb(249, 249, 249));
		
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            object idx = values[0]; // Assuming that the index is passed as the first value

            if (idx is int index)
            {
				// Index 4 gives 0 and so white, and index 3 gives 1 and so grey; a first value
				// that is not a boxed int falls through to white below.
				return (index % 2 == 0) ? Row0 : Row1;
            }
			return Row0;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
