namespace BrilaRix.Runtime.Utils
{
    public static class StringExtensions
    {
        /// <summary>
        /// Substring that stops at the end of the string instead of throwing: "HELLO"
        /// from 3 with length 5 gives "LO", and a start past the end gives "".
        /// </summary>
        public static string SmartSubstring(this string value, int startIndex, int length)
        {
            if (value == null || startIndex >= value.Length)
                return string.Empty;
            if (startIndex + length > value.Length)
                length = value.Length - startIndex;
            return value.Substring(startIndex, length);
        }
    }
}
