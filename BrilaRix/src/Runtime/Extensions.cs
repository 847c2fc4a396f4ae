/*
 * Adds a string extension returning the last length characters, the whole string if shorter, or
 * empty for null.
 */
namespace BrilaRix.Runtime {
    internal static class Extensions
    {
        public static string Right(this string value, int length)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            return value.Length > length ? value.Substring(value.Length - length) : value;
        }
    }
}
