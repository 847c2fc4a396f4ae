using BrilaRix.CommonUtils;
using BrilaRix.Model.LabelNs;
using System;
using System.Linq;

namespace BrilaRix.PrintDoc.Barcodes
{
    internal static class ModulusCheckDigitGenerator { 

        private static readonly string Code93Charset = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";
        private static readonly String CodabarCharset = "0123456789-$:/.+ABCD";
        
        public static int createCheckDigit(string code, ChecksumType version, bool? leftToRight)
        {

            switch (version)
            {
                case ChecksumType.Mod10:
                    // The mod-10 result is one of the Codabar characters 0 to 9, so its numeric
                    // value is the digit.
                    return System.Convert.ToInt32(char.GetNumericValue(GetDefaultModCheckDigit(code, 10)));

                case ChecksumType.Mod11:
                    return GetMod11CheckDigit(code);

                case ChecksumType.TwoCode47:
                    return GetMod47CheckDigit(code);

                case ChecksumType.Mod103:
                    return GetMod103CheckDigit(code);

                case ChecksumType.Mod103Mod10:
                    // Parsing drops a leading zero, so mod10 = 0 gives at most three digits
                    // instead of four.
                    return Int32.Parse(GetMod103Mod10(code));


                default:
                    throw new Exception(string.Format("Illegal Modulus version: {0}", version));
            }
        }

        private static string GetMod103Mod10(string input)
        {
            // 1. Compute modulo10 of the barcode data.
            int mod10 = GetLuhnMod10CheckDigit(input, false);
            
            // 2. Compute modulo103 of (data + mod10)
            int mod103 = GetMod103CheckDigit(input + mod10.ToString());
            
            // 3. Output mod10 followed by modulo103 as a 3-digit string.
            return $"{mod10}{mod103:D3}";
        }

        // Computes the modulo 10 (Luhn) check digit.
        // If leftToRight is true, processing is done from the left; otherwise, from the right.
        private static int GetLuhnMod10CheckDigit(string input, bool leftToRight)
        {
            int sum = 0;
            int length = input.Length;
            // When reading from the right, the rightmost digit is always doubled; from the left,
            // the start is chosen so the same digit positions are doubled.
            bool multiply = leftToRight ? length % 2 != 0 : true;
            if (leftToRight)
            {
                for (int i = 0; i < length; i++)
                {
                    // Assumes digits only; other characters give out-of-range values with no
                    // error.
                    int d = input[i] - '0';
                    if (multiply)
                    {
                        d *= 2;
                        if (d > 9)
                            d -= 9;
                    }
                    sum += d;
                    multiply = !multiply;
                }
            }
            else
            {
                for (int i = length - 1; i >= 0; i--)
                {
                    int d = input[i] - '0';
                    if (multiply)
                    {
                        d *= 2;
                        if (d > 9)
                            d -= 9;
                    }
                    sum += d;
                    multiply = !multiply;
                }
            }
            int mod = sum % 10;
            // The final % 10 turns a remainder of 0 into check digit 0 instead of 10.
            return (10 - mod) % 10;

        }

        // Computes the modulo 11 check digit using a repeating weight series 2, 3, 4, 5, 6, 7.
        // Processing is from right to left.
        private static int GetMod11CheckDigit(string input)
        {
            int sum = 0;
            // Weights 2 to 7 start on the rightmost digit; e.g. "12" gives 2*2 + 1*3 = 7, check
            // (11 - 7) % 11 = 4.
            int weight = 2;
            // Process from right to left.
            for (int i = input.Length - 1; i >= 0; i--)
            {
                int d = input[i] - '0';
                sum += d * weight;
                weight++;
                if (weight > 7) weight = 2;
            }
            int mod = sum % 11;
            // A remainder of 1 gives 10, a two-digit result.
            return (11 - mod) % 11;
        }

        // Mod11 then Mod10
        // 1. Compute Mod11 over the barcode data.
        // 2. Append the Mod11 check digit to the data and compute Mod10.
        // Return the two check digits concatenated.
        private static string GetMod11Mod10(string input)
        {
            int mod11 = GetMod11CheckDigit(input);
            int mod10 = GetLuhnMod10CheckDigit(input + mod11.ToString(), false);
            return $"{mod11}{mod10}";
        }

        private static int GetMod47CheckDigit(string input)
        {
            // Code93 Mod47 checksum: iterate from right to left, with weighted values from 1 to 20.
            int sum = 0;
            int weight = 1;
            for (int i = input.Length - 1; i >= 0; i--)
            {
                int val = Code93Charset.IndexOf(input[i]);
                if (val == -1)
                    throw new ArgumentException($"Invalid character '{input[i]}' in input.");
                sum += val * weight;
                weight++;
                if (weight > 20)
                    weight = 1;
            }
            return sum % 47;
        }

        private static int GetMod103CheckDigit(string input)
        {
            int total = 0;

            // In fact it is the sum of weighted value and each position's weight which starts with 1.
            total = 104;
            for (int i = 0; i < input.Length; i++)
            {
                int cvalue = GetCode128CharValue(input[i]);
                // Weights start at 1 for the first character; e.g. "A" is 104 + 33*1 = 137, mod
                // 103 = 34.
                total += (cvalue) * (i + 1);
            }

            return (total % 103);
        }

        private static int GetCode128CharValue(char c)
        {
            // In Codeset B, The value of character is its character code minus 32.
            int value = c - 32;
            return value;
        }

        private static int GetCode128ValueFromSetA(char c)
        {
            // Code Set A: encodes ASCII 32–95 directly and control characters (0–31).
            // ASCII 32–95 map to values 0–63, and control characters 0–31 map to values 64–95.
            if (c >= 32 && c <= 95)
            {
                return c - 32;
            }
            if (c >= 0 && c < 32)
            {
                return c + 64;
            }
            throw new ArgumentException($"Character '{c}' is not valid in Code 128 Set A.");
        }
        private static int GetCode128ValueFromSetB(char c)
        {
            // Code Set B: encodes ASCII 32–127. In this encoding (with start code 104),
            // the value is ASCII code minus 32.
            if (c >= 32 && c <= '\x7F')
            {
                return c - 32;
            }
            throw new ArgumentException($"Character '{c}' is not valid in Code 128 Set B.");
        }

        public static string GetCode128EncodedStringFromSetC(string numericInput)
        {
            // Pairs are taken two at a time, so an odd length is rejected before looping.
            if (numericInput.Length % 2 != 0)
            {
                throw new ArgumentException("Code 128 Set C requires an even number of digits.");
            }
            for (int i = 0; i < numericInput.Length; i += 2)
            {
                string pair = numericInput.Substring(i, 2);
                if (!int.TryParse(pair, out int value) || value > 99)
                {
                    throw new ArgumentException($"Invalid numeric pair '{pair}' in Code 128 Set C.");
                }
            }

            return numericInput;
        }


        /// <summary>
        /// Calculate check digit in default checksum way(docs.oracle.com/cd/E23178_01/E27256_01/SR_FR/composer_sr_barcode_book/checkdigit_default.htm).
        /// </summary>
        /// <param name="value">Input data to calculate check digit.</param>
        /// <param name="mod">Modulus length.</param>
        public static char GetDefaultModCheckDigit(string value, int mod)
        {
            // Each Codabar position is summed with no weights; e.g. "12" gives 1 + 2 = 3, check
            // '3'.
            int sum = value.Sum(c => GetCharIndex(c)) % mod;

            if (!(sum >= 0 && sum < CodabarCharset.Length))
            {
                throw new Exception($"Computed index {sum} is out of bounds.");
            }
            // A modulus above 20 could give indexes past the end of the charset.
            if (mod > CodabarCharset.Length)
            {
                throw new ArgumentException($"Modulus {mod} is greater than Codabar charset length {CodabarCharset.Length}.");
            }

            return CodabarCharset[sum];
        }

        private static int GetCharIndex(char c)
        {
            int ret = CodabarCharset.IndexOf(c);
            // Asserts in debug, then throws the same failure in every build.
            DebugUtil.GetInstance().Assert(ret >= 0, "");
            if (ret < 0)
            {
                throw new Exception($"Illegal character '{c}' not found in Codabar charset.");
            }
            return ret;
        }
    }
}
