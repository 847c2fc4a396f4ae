using BrilaRix.Model.LabelNs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrilaRix.PrintDoc.Barcodes
{
    // CheckDigitGenerator.cs
    internal class CheckDigitGenerator
    {
        private static readonly string BaseCharset = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";

        // For Code39/Mod43, usually use the base characters without the extended codes.
        private static readonly string Code39Charset = BaseCharset;

        // For Code93, the check digit computation supports 47 values (0–46) plus extended characters ('a'–'d').
        // This extended charset is ONLY USED for checksum computing.
        private static readonly string Code93Charset = BaseCharset + "abcd";
        /// <summary>
        /// Maps each charset character to its position, 0 to 46, which is its Code93 value.
        /// </summary>
        private static readonly Dictionary<char, int> Code93ValueMap = Code93Charset.Select((c, i) => new { c, i }).ToDictionary(x => x.c, x => x.i);
            
        /// <summary>
        /// Returns the caption with its check characters appended; a checksum type not handled
        /// below returns the caption unchanged.
        /// </summary>
        public static string GetDataWithChecksum(BarcodeItem barcodeItem)
        {
            ChecksumType cd = barcodeItem.ChecksumType;
            string data = barcodeItem.Caption;
            string ret = "";
            switch (cd)
            {
                case ChecksumType.Mod10:
                case ChecksumType.Mod11:
                case ChecksumType.Mod103:
                case ChecksumType.Mod103Mod10:
                    // These types go through createCheckDigit and append its integer as decimal
                    // text, which may be more than one character.
                    ret += ModulusCheckDigitGenerator.createCheckDigit(data, cd, null).ToString();
                    break;

                case ChecksumType.Mod16:
                    ret += ModulusCheckDigitGenerator.GetDefaultModCheckDigit(data, 16);
                    break;

                case ChecksumType.Mod43:
                    ret += GetMod43CheckDigit(data);
                    break;

                case ChecksumType.TwoCode47:
                    ret += GetCode93CheckDigits(barcodeItem.Caption);
                    break;
            }
            return data + ret;
        }

        // Code39 Mod43 check digit calculation:
        public static char GetMod43CheckDigit(string input)
        {
            int total = 0;
            foreach (char c in input)
            {
                // Each character adds its charset position; e.g. "AB" is 10 + 11 = 21, so the
                // check character is charset[21], "L".
                int idx = Code39Charset.IndexOf(c);
                if (idx == -1)
                {
                    throw new ArgumentException($"Invalid character '{c}' for Code39/Mod43.");
                }
                total += idx;
            }
            int mod = total % 43;
            return Code39Charset[mod];
        }

        // Code93 check digit calculation:
        // 1. Compute C checksum over the data (using weights 1–20, repeating; here maxWeight=20).
        // 2. Append C to data, recompute over data+C using weights 1–15 (maxWeight=15) to get K.
        // Return the two check characters as a two‑char string.
        public static string GetCode93CheckDigits(string input)
        {
            int cVal = ComputeCode93WeightedValue(input, 20);
            char cChar = Code93Charset[cVal];

            // K covers the data plus C, so C must be computed first.
            int kVal = ComputeCode93WeightedValue(input + cChar, 15);
            char kChar = Code93Charset[kVal];

            return $"{cChar}{kChar}";
        }

        private static int ComputeCode93WeightedValue(string input, int maxWeight)
        {
            int sum = 0;
            int weight = 1;
            // Weights start at 1 on the rightmost character and wrap back to 1 after maxWeight.
            for (int i = input.Length - 1; i >= 0; i--)
            {
                char c = input[i];
                if (!Code93ValueMap.TryGetValue(c, out int value))
                {
                    throw new ArgumentException($"Invalid character '{c}' in input.");
                }
                sum += value * weight;
                weight++;
                if (weight > maxWeight)
                {
                    weight = 1;
                }
            }
            return sum % 47;
        }

    }
}
