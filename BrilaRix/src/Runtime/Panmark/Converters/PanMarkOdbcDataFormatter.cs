using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Odbc;
using System.Globalization;
using System.Linq;
using System.Text;
using log4net;

namespace BrilaRix.Runtime.Panmark.Converters
{
    /// <summary>
    /// Helper class to format data types for querying an ODBC data source
    /// </summary>
    public static class PanMarkOdbcDataFormatter
    {
        #region Private constants

        #region ODBC Data types

        /// <summary>
        /// ODBC Byte and string data type
        /// </summary>
        private static readonly char
            AsciiData = '0',
            BitmapData = '1',
            MetaFileData = '2';

        /// <summary>
        /// ODBC Numeric Data type
        /// </summary>
        private static readonly char
            FormatInteger = '0',
            FormatDecimal = '1',
            RoundDown = '0',
            RoundNearest = '1',
            RoundUp = '2',
            RemoveZeroes = '0',
            KeepZeroes = '1',
            EightDecimals = '8';

        /// <summary>
        /// ODBC Boolean Modifier semantics
        /// </summary>
        private static readonly char
            ZeroValue = '0',
            NonZeroValue = '1';

        #endregion

        #endregion

        #region Public constants

        /// <summary>
        /// Used to wrap an image in the sequence
        /// </summary>
        public static readonly string ImageWrapSequence = "<!--##BitMap_Wrap_Sequence##--!>";

        #endregion

        #region Public static functions

        #region FormatByteArray

        /// <summary>
        /// Converts the binary data of a field to text to be inserted on a bmp or Ascii string
        /// </summary>
        /// <param name="value">Binary data from the ODBC database</param>
        /// <param name="format">Format for the information defined in the characters field</param>
        /// <returns>The string version of the binary data</returns>
        public static string FormatByteArray(byte[] value, char format)
        {
            if (AsciiData.Equals(format)) //Ascii Data
            {
                // Encoding.Default is the system's ANSI code page, so the same bytes can produce
                // different text on machines with different regional settings.
                return Encoding.Default.GetString(value);
            }
            if (BitmapData.Equals(format)) //BMP Data
            {
                // The bitmap bytes are enclosed in ImageWrapSequence on both sides so that the
                // image can be located within the surrounding text.
                return ImageWrapSequence + Encoding.Default.GetString(value) + ImageWrapSequence;
            }
            // MetaFileData and any unrecognised format character produce an empty string.
            return string.Empty;
        }

        #endregion

        #region FormatNumericValue

        /// <summary>
        /// Converts the numeric value to a string using the formatting string
        /// </summary>
        /// <param name="value">Number to convert to string</param>
        /// <param name="numericFormat">Format chains for the string coded with the integer/decimal, the rounding and
        /// extraction/remotion of 0 to the right of the number</param>
        /// <returns>The converted string as a number</returns>
        public static string FormatNumericValue(double value, string numericFormat)
        {
            // numericFormat holds at least three characters: [0] integer or decimal, [1] rounding
            // mode, [2] keep or remove trailing zeroes. For the decimal type, the characters from
            // index 3 onward give the decimal count as an integer.
            char numericType = numericFormat[0],
                roundType = numericFormat[1],
                zeroesType = numericFormat[2];
            //Determine the count of decimals the number will have
            int decimals = FormatInteger.Equals(numericType) ? 0 : Convert.ToInt32(numericFormat.Substring(3));
            // Rounding works on the fractional part scaled by 10^decimals, so only that part is
            // rounded. For example, value 2.345 with 2 decimals and nearest rounding gives 34.5 +
            // 0.5 = 35, then Floor gives 35, and the result is 2 + 35/100 = 2.35.
            double scale = Math.Pow(10, decimals);
            // Floor moves toward negative infinity, so for negative numbers the fraction is
            // measured up from the lower integer. For example, -2.345 with 2 decimals rounded down
            // gives -3 + 65/100 = -2.35.
            double floorNumber = Math.Floor(value);
            //If the number is a decimal, determine the roundup or roundnearest charactes
            double roundedCalcul = ((value - floorNumber) * scale) + (RoundNearest.Equals(roundType) ? 0.5 : 0);
            // Only RoundUp uses Ceiling. RoundDown and RoundNearest both use Floor, with nearest
            // having added 0.5 beforehand. Any other rounding character behaves like RoundDown.
            value = floorNumber + ((RoundUp.Equals(roundType) ? Math.Ceiling(roundedCalcul) : Math.Floor(roundedCalcul)) / scale);
            int sign = value < 0 ? 1 : 0;
            // Formatting with the invariant culture guarantees the separator is '.', so it can be
            // searched for and swapped for the current culture's separator further down.
            string digits = Math.Abs(value).ToString("F" + decimals, CultureInfo.InvariantCulture.NumberFormat);
            int l = digits.IndexOf('.');
            // This drops the separator so the digits form one run, and the separator is
            // re-inserted at l in the current culture's form.
            if (l >= 0)
            {
                digits = digits.Remove(l, 1);
            }
            //Depending on the count of decimals remove or extract the zeroes at the right of the number
            if (FormatDecimal.Equals(numericType))
            {
                // Output uses the current culture's separator even though parsing used the
                // invariant one.
                string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                if (l < 1)
                {
                    digits = "0" + decimalSeparator + digits;
                }
                else
                {
                    digits = digits.Substring(0, l) + decimalSeparator + digits.Right(digits.Length - l);
                }

                if (RemoveZeroes.Equals(zeroesType))
                {
                    int i = digits.Length - 1;
                    // Trailing '0' characters are stripped back until a non-zero digit or the
                    // separator is reached.
                    while ('0'.Equals(digits[i]))
                    {
                        digits = digits.Substring(0, i);
                        i--;
                    }
                }
                // A separator left with nothing after it gets one '0', so 2.000 with zeroes
                // removed prints as 2.0 rather than "2.".
                if (digits.EndsWith(decimalSeparator, StringComparison.Ordinal)) //If its zero length, append a zero to the result
                {
                    digits += "0";
                }
                if (KeepZeroes.Equals(zeroesType))
                {
                    // Length minus the separator's index counts the separator plus the decimals
                    // present. For example, "2.3" with 3 decimals gives 3 - 2 + 1 = 2 zeroes,
                    // producing "2.300". When the count is already met, zero characters are added.
                    digits += new string('0', (decimals - (digits.Length - digits.IndexOf(decimalSeparator))) + 1);
                }
            }
            else
            {
                // An empty integer result is printed as "0".
                if (string.IsNullOrEmpty(digits))
                {
                    digits = "0";
                }
            }
            // The sign is added last, from the current culture, because the digits were formatted
            // from the absolute value.
            if (!0.Equals(sign))
            {
                digits = CultureInfo.CurrentCulture.NumberFormat.NegativeSign + digits;
            }
            return digits;
        }

        #endregion

        #region FormatBoolValue

        /// <summary>
        /// Converts the boolean character as number to a string using the formatting string
        /// </summary>
        /// <param name="value">Boolean value as bool</param>
        /// <param name="format">Even chain sequences with the format for the boolean value to convert to string</param>
        /// <param name="trueFormat">Chain for a true value</param>
        /// <param name="falseFormat">Chain for a false value</param>
        /// <returns>The converted string as a boolean character</returns>
        public static string FormatBoolValue(bool value, string format, string trueFormat, string falseFormat)
        {
            // The format character chooses which value maps to trueFormat. With '0', a false value
            // returns trueFormat; with '1', a true value does. Any other character always returns
            // falseFormat.
            if ((ZeroValue.Equals(format[0]) && !value) || (NonZeroValue.Equals(format[0]) && value))
            {
                return trueFormat;
            }
            return falseFormat;
        }

        /// <summary>
        /// Converts the boolean character as number to a string using the formatting string
        /// </summary>
        /// <param name="value">Boolean value as bool</param>
        /// <param name="format">Even chain sequences with the format for the boolean value to convert to string</param>
        /// <param name="position">The position of the value of the second or third boolean variable on the chain</param>
        /// <param name="trueFormats">All the true strings in order of position on the array</param>
        /// <param name="falseFormats">All the false strings in order of position on the array</param>
        /// <returns>The converted string as a boolean character</returns>
        public static string FormatBoolValue(bool value, string format, int position, List<string> trueFormats, List<string> falseFormats)
        {
            // This follows the same rule as the single-value overload, applied to the format
            // character at position. Both lists must have an entry at that same position.
            if ((ZeroValue.Equals(format[position]) && !value) || (NonZeroValue.Equals(format[position]) && value))
            {
                return trueFormats.ElementAt(position);
            }
            return falseFormats.ElementAt(position);
        }

        #endregion

        #region FormatDateTimeValue

        /// <summary>
        /// Formats a DateTime value to give it the format necessary for the barcode
        /// </summary>
        /// <param name="value">The date in a DateTime</param>
        /// <param name="format">Chain with the characters to be formated</param>
        /// <returns>A properly formated date</returns>
        public static string FormatDateTimeValue(DateTime value, string format)
        {
            // Each character of format is a code letter or a symbol letter, emitted in order. Any
            // character not listed becomes a single space.
            StringBuilder remarkfield = new StringBuilder();
            var length = format.Length;
            for (int index = 0; index < length; index++)
            {
                switch (format[index])
                {
                    case 'q': //(integer) Hour in 12-hour clock, no leading zero
                        // The '%' prefix makes a one-letter custom pattern such as "h" be read as
                        // a custom specifier instead of a standard format string. Names, AM/PM
                        // markers and week numbers all follow the current culture.
                        remarkfield.Append(value.ToString("%h"));
                        break;
                    case 'r': //(integer) Hour in 12-hour clock, two digits
                        remarkfield.Append(value.ToString("hh"));
                        break;
                    case 's': //(string) AM/PM string
                        remarkfield.Append(value.ToString("tt"));
                        break;
                    case 't': //(integer) Hour in 24-hour clock, from no leading zero to one leading zero if single-digit number
                        remarkfield.Append(value.ToString("%H"));
                        break;
                    case 'u': //(integer) Hour in 24-hour clock, from two leading zeroes if single-digit number
                        remarkfield.Append(value.ToString("HH"));
                        break;
                    case 'v': //(integer) Minutes, no leading zero
                        remarkfield.Append(value.ToString("%m"));
                        break;
                    case 'w': //(integer) Minutes, two digits
                        remarkfield.Append(value.ToString("mm"));
                        break;
                    case 'x': //(integer) Seconds, from no leading zero to one leading zero if single-digit number
                        remarkfield.Append(value.ToString("%s"));
                        break;
                    case 'y': //(integer) Seconds, from two leading zeroes if single-digit number
                        remarkfield.Append(value.ToString("ss"));
                        break;
                    case 'a':
                        // DayOfWeek is numbered from Sunday = 0 to Saturday = 6, whatever the
                        // culture.
                        remarkfield.Append((int)value.DayOfWeek);
                        break;
                    case 'b': //(string) First three letters of name of week day
                        remarkfield.Append(value.ToString("ddd"));
                        break;
                    case 'c': //(string) Day of week's as word
                        remarkfield.Append(value.ToString("dddd"));
                        break;
                    case 'd': //(integer) Day of month from no leading zero to one leading zero if single-digit number
                        remarkfield.Append(value.ToString("%d"));
                        break;
                    case 'e': //(integer) Day of month from two leading zeroes if single-digit number
                        remarkfield.Append(value.ToString("dd"));
                        break;
                    case 'f': //(integer) Day of of year, no leading zeroes
                        remarkfield.Append(value.DayOfYear);
                        break;
                    case 'g': //(integer) Day of of year, three digits
                        remarkfield.Append(value.DayOfYear.ToString("000"));
                        break;
                    case 'h': //(integer) Number of week of year, no leading zero
                        // The week number uses the current culture's calendar, week rule and first
                        // day of week, so the same date can give different weeks on differently
                        // configured machines.
                        var number1 = DateTimeFormatInfo.CurrentInfo.Calendar.GetWeekOfYear(value,
                          DateTimeFormatInfo.CurrentInfo.CalendarWeekRule, DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek);
                        remarkfield.Append(number1);
                        break;
                    case 'i': //Number of week of year, two digits
                        var number2 = DateTimeFormatInfo.CurrentInfo.Calendar.GetWeekOfYear(value,
                                 DateTimeFormatInfo.CurrentInfo.CalendarWeekRule, DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek);
                        remarkfield.Append(number2.ToString("00"));
                        break;
                    case 'j': //(integer) Month in year from no leading zero to one leading zero if single-digit number.
                        remarkfield.Append(value.ToString("%M"));
                        break;
                    case 'k': //(integer) Month in year number from two leading zeroes if single-digit number.
                        remarkfield.Append(value.ToString("MM"));
                        break;
                    case 'l': //(string) Month in year as name from first three letters
                        remarkfield.Append(value.ToString("MMM"));
                        break;
                    case 'm': //(string) Month in year as name from full name
                        remarkfield.Append(value.ToString("MMMM"));
                        break;
                    case 'n': //(integer) Last digit of the year
                        var date = value.Year.ToString();
                        // This takes the fourth character of the year's text, which is the last
                        // digit for four-digit years.
                        remarkfield.Append(date[3]);
                        break;
                    case 'o': //(integer) Year as two digits
                        remarkfield.Append(value.ToString("yy"));
                        break;
                    case 'p': //(integer) Year as four digits
                        remarkfield.Append(value.ToString("yyyy"));
                        break;
                    // Special symbols
                    case 'C':
                        remarkfield.Append(":");
                        break;
                    case 'B':
                        remarkfield.Append(",");
                        break;
                    case 'D':
                        remarkfield.Append("-");
                        break;
                    case 'F':
                        remarkfield.Append(".");
                        break;
                    case 'G':
                        remarkfield.Append("/");
                        break;
                    default:
                        remarkfield.Append(" ");
                        break;
                }
            }
            return remarkfield.ToString();
        }

        #endregion

        #endregion
    }
}
