/*
 * Converts between 1-based column numbers and letter names: one way through
 * StringArrayToDataViewConverter.IntToLetters, the other by reading the letters as bijective base
 * 26.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BrilaRix.Converters
{
    public class IntToLetterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // The value's text is parsed as an int and shifted to zero-based before the call, so
            // non-numeric text throws FormatException.
            return StringArrayToDataViewConverter.IntToLetters((int.Parse(value.ToString()))-1);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            int result = 0;
            if (value != null)
            {
                string strValue = value.ToString();
                for (int i = 0; i < strValue.Length; i++)
                {
                    // Letters count A=1 to Z=26: "AB" gives 0*26+1=1, then 1*26+2=28; a null value
                    // gives 0.
                    result *= 26;
                    result += strValue[i] - 'A' + 1;
                }
            }
            return result;
        }
    }
}
