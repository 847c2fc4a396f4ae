// Stand-in for Simplexcel's Cell and the Cells collection of a Worksheet (this is not the real
// library): a cell holds the text or the number 004's XlsExportUtil assigns through
// Cells[row, column]; the implicit conversions are how the values get in.
using System.Collections.Generic;
using System.Globalization;

namespace Simplexcel
{
    /// <summary>One cell value: a text, or a number kept as the text Excel writes for it.</summary>
    public sealed class Cell
    {
        private Cell(string text, string number)
        {
            Text = text;
            Number = number;
        }

        /// <summary>The text of a text cell, else null.</summary>
        internal string Text { get; private set; }

        /// <summary>The invariant-culture form of a number cell, else null.</summary>
        internal string Number { get; private set; }

        public static implicit operator Cell(string value)
        {
            return value == null ? null : new Cell(value, null);
        }

        public static implicit operator Cell(long value)
        {
            return new Cell(null, value.ToString(CultureInfo.InvariantCulture));
        }

        public static implicit operator Cell(float value)
        {
            // The shortest text that gives back the float, so 0.1f is written 0.1 and not 0.100000001.
            // A spreadsheet number cannot be NaN or infinite: those are written as text.
            string text = value.ToString("R", CultureInfo.InvariantCulture);
            return float.IsNaN(value) || float.IsInfinity(value) ? new Cell(text, null) : new Cell(null, text);
        }

        public static implicit operator Cell(double value)
        {
            string text = value.ToString("R", CultureInfo.InvariantCulture);
            return double.IsNaN(value) || double.IsInfinity(value) ? new Cell(text, null) : new Cell(null, text);
        }

        public static implicit operator Cell(decimal value)
        {
            return new Cell(null, value.ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>The cells of a worksheet by zero-based row and column; a missing cell reads as null.</summary>
    public sealed class CellCollection
    {
        private readonly Dictionary<long, Cell> _cells = new Dictionary<long, Cell>();

        internal CellCollection()
        {
        }

        public Cell this[int row, int column]
        {
            get
            {
                Cell cell;
                return _cells.TryGetValue(Key(row, column), out cell) ? cell : null;
            }
            set
            {
                if (row < 0 || column < 0 || row >= 1048576 || column >= 16384)
                {
                    throw new System.ArgumentOutOfRangeException(row < 0 || row >= 1048576 ? "row" : "column",
                        "Cell [" + row + ", " + column + "] is outside a worksheet (1048576 rows, 16384 columns).");
                }
                if (value == null)
                {
                    _cells.Remove(Key(row, column));
                }
                else
                {
                    _cells[Key(row, column)] = value;
                }
            }
        }

        /// <summary>The filled cells ordered by row, then column.</summary>
        internal IEnumerable<KeyValuePair<long, Cell>> Ordered()
        {
            var keys = new List<long>(_cells.Keys);
            keys.Sort();
            foreach (var key in keys)
            {
                yield return new KeyValuePair<long, Cell>(key, _cells[key]);
            }
        }

        internal static int RowOf(long key)
        {
            return (int)(key >> 16);
        }

        internal static int ColumnOf(long key)
        {
            return (int)(key & 0xFFFF);
        }

        private static long Key(int row, int column)
        {
            return ((long)row << 16) | (uint)column;
        }
    }
}
