/*
 * A WPF converter that binds an enum property to a boolean, such as a radio button's IsChecked.
 * Convert returns true only when the bound value equals the converter parameter. The parameter can
 * be an enum value, or a name parsed case-insensitively into the value's own enum type.
 * ConvertBack returns the parameter as an enum only when the control reports true. For false, a
 * null parameter or a name that cannot be parsed, it returns Binding.DoNothing, so the source
 * stays unchanged.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Data;

namespace CADConnect.Utils
{
    [ValueConversion(typeof(Enum), typeof(bool))]
    public class EnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value or parameter converts to false instead of throwing.
            if (value == null || parameter == null) return false;

            try
            {
                // If parameter is an enum instance, compare directly
                if (parameter.GetType().IsEnum)
                {
                    return value.Equals(parameter);
                }

                // If parameter is a string, convert to value enum type
                if (parameter is string stringParam)
                {
                    Type enumType = value.GetType();
                    if (!enumType.IsEnum)
                        return false;

                    // Enum.Parse accepts names in any letter case and also numeric strings. An
                    // unknown name throws, and the catch below turns that into false.
                    object parsed = Enum.Parse(enumType, stringParam, ignoreCase: true);
                    return value.Equals(parsed);
                }
            }
            catch
            {
                // In case of an error, return false
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only true writes back, so when one radio button in a group is unchecked nothing is
            // written, and the checked button supplies the new value.
            if (value is bool boolValue && boolValue == true)
            {
                if (parameter == null) return Binding.DoNothing;
                if (parameter.GetType().IsEnum)
                    return parameter;

                if (parameter is string stringParam)
                {
                    var enumType = targetType;
                    // For a nullable enum target, the underlying enum type is used, because
                    // Enum.Parse needs the enum type itself.
                    if (enumType.IsGenericType && enumType.GetGenericTypeDefinition() == typeof(Nullable<>))
                    {
                        enumType = Nullable.GetUnderlyingType(enumType);
                    }

                    try
                    {
                        return Enum.Parse(enumType, stringParam, ignoreCase: true);
                    }
                    catch
                    {
                        return Binding.DoNothing;
                    }
                }
            }

            return Binding.DoNothing;
        }
    }
}
