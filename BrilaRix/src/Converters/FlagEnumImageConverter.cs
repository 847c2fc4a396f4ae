/*
 * Maps a Flag value to the pack URI text of a PNG icon in the BrilaRix assembly resources, one
 * image per listed member, named after that member. The value is matched through its ToString
 * text, so a Flag or a string holding a member name both work. Conversion back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using BrilaRix.Model;

namespace BrilaRix.Converters
{
    public class FlagEnumImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Enum.Parse also accepts numeric text and throws for text naming no member; a null
            // value throws before parsing.
            var flag = (Flag)Enum.Parse(typeof(Flag), value.ToString());

            switch (flag)
            {
                case Flag.HOR_B_M:
                    return "pack://application:,,,/BrilaRix;component/Resources/Images/Icons/HOR_B_M.png";
                case Flag.HOR_B_NM:
                    return "pack://application:,,,/BrilaRix;component/Resources/Images/Icons/HOR_B_NM.png";
                case Flag.HOR_U_M:
                    return "pack://application:,,,/BrilaRix;component/Resources/Images/Icons/HOR_U_M.png";
                case Flag.HOR_U_NM:
                    return "pack://application:,,,/BrilaRix;component/Resources/Images/Icons/HOR_U_NM.png";
                case Flag.VER_L_M:
                    return "pack://application:,,,/BrilaRix;component/Resources/Images/Icons/VER_L_M.png";
                case Flag.VER_L_NM:
                    return "pack://application:,,,/BrilaRix;component/Resources/Images/Icons/VER_L_NM.png";
                case Flag.VER_R_M:
                    return "pack://application:,,,/BrilaRix;component/Resources/Images/Icons/VER_R_M.png";
                case Flag.VER_R_NM:
                    return "pack://application:,,,/BrilaRix;component/Resources/Images/Icons/VER_R_NM.png";
                // A Flag member or number not listed above throws here.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
