/*
 * Computes a modulo checksum over a string with a character table: each character's value is its
 * index in the table, the values are summed without weights, and the sum is reduced by the
 * modulus.
 */
using System;
using System.Linq;
using BrilaRix.CommonUtils;

namespace BrilaRix.PrintDoc.Barcodes
{
    public class ModChecksumEncoder
    {
        public int Mod
        {
            get { return _mod; }
        }

        public ModChecksumEncoder(string dictionary, int mod)
        {
            DebugUtil.GetInstance().Assert(!String.IsNullOrEmpty(dictionary), "");
            // mod must not exceed the table length, so that every remainder from 0 to mod - 1
            // indexes a character in GetCheckSum.
            DebugUtil.GetInstance().Assert(mod <= dictionary.Length, "");

            _dictionary = dictionary;
            _mod = mod;
        }

        public string GetCheckSum(string value)
        {
            var checkSum = GetCheckSumAsInt(value);
            return _dictionary.Substring(checkSum, 1); 
        }

        public int GetCheckSumAsInt(string value)
        {
            // An empty string sums to 0. With the Code 39 table, "AB" gives (10 + 11) % 43 = 21.
            return value.Sum(t => GetCharIndex(t))%_mod;
        }

        public int GetCharIndex(char c)
        {
            var index = _dictionary.IndexOf(c);
            DebugUtil.GetInstance().Assert(index >= 0, "");

            // This check repeats the assertion's condition, so an unknown character throws instead
            // of adding -1 to the sum.
            if (index < 0)
                throw new Exception("Illegal character " + c);
            
            return index;
        }
        
        private string _dictionary;
        private int _mod;
    }
}
