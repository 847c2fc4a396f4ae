/*
 * Treats two printer types as equal when their PrinterGroup values are equal, and hashes them by
 * PrinterGroup.
 */
using BrilaRix.Model;
using System;
using System.Collections.Generic;

namespace BrilaRix.ViewModel
{
    public class PrinterTypeEqualityComparer : IEqualityComparer<PrinterType>
    {
        public bool Equals(PrinterType x, PrinterType y) => x.PrinterGroup.Equals(y.PrinterGroup);

        public int GetHashCode(PrinterType obj) => obj.PrinterGroup.GetHashCode();
    }
}
