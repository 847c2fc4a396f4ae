// Stand-in for DevExpress.Mvvm.Native's value helpers (DevExpress MVVM, not served here):
// IsNotNull on any reference, and ToEnum, which parses an enum member name with a fallback.
using System;

namespace DevExpress.Mvvm.Native
{
    public static class ValueExtensions
    {
        public static bool IsNotNull<T>(this T value) where T : class
        {
            return value != null;
        }

        /// <summary>
        /// The enum member named by the text (case ignored, surrounding blanks trimmed), or
        /// <paramref name="defaultValue"/> when the text is empty or names no member.
        /// </summary>
        public static T ToEnum<T>(this string value, T defaultValue) where T : struct
        {
            if (string.IsNullOrWhiteSpace(value))
                return defaultValue;
            T result;
            return Enum.TryParse(value.Trim(), true, out result) && Enum.IsDefined(typeof(T), result)
                ? result
                : defaultValue;
        }
    }
}
