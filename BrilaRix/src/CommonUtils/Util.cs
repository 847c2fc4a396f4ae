/*
 * String helpers: one rewrites decimal commas as points in number text, the other escapes
 * Like-pattern characters.
 */
using System;

namespace BrilaRix.CommonUtils
{
    class Util
    {

        public static string CommaToDecimalPoint(string valueString)
        {
            // Commas are changed only after the first digit has been seen. For example, "a,1,2"
            // becomes "a,1.2" and "1,000,5" becomes "1.000.5". Every other character is copied
            // unchanged, and a null input throws.
            bool firstNumber = false;
            char thisChar = ' ';
            string valueQualifier = "";
            for (int i = 0; i < valueString.Length; i++)
            {
                thisChar = valueString[i];
                if (!Char.IsDigit(thisChar))
                {
                    if (firstNumber)
                    {
                        if (thisChar == ',')
                        {
                            thisChar = '.';
                        }
                    }
                }
                else
                {
                    firstNumber = true;
                }
                valueQualifier = valueQualifier + thisChar.ToString();
            }

            return valueQualifier;
        }

        /// <summary>
        /// Escapes the characters that a Like pattern gives a meaning to ([, # and ?), so each one
        /// matches itself.
        /// </summary>
        public static string EscapeLikePattern(string text)
        {
            // "[" is replaced first; otherwise the brackets added around # and ? would be escaped
            // again, turning "[#]" into "[[]#]".
            return text.Replace("[", "[[]").Replace("#", "[#]").Replace("?", "[?]");
        }
    }
}
