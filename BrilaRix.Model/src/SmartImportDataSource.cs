/*
 * Abstract base of DatabaseDataSource and FileDataSource. It holds a copy count and a Type.
 */
using System;

namespace BrilaRix.Model
{
    public abstract class SmartImportDataSource
    {
        public int Copies { get; set; }
        public Type Type { get; set; }
    }
}
