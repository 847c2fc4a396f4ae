// Stand-in for Simplexcel's Worksheet (this is not the real library): a named sheet whose cells
// 004's XlsExportUtil fills through Cells[row, column].
using System;

namespace Simplexcel
{
    public sealed class Worksheet
    {
        private static readonly char[] ForbiddenInName = { '[', ']', ':', '*', '?', '/', '\\' };

        public Worksheet(string name)
        {
            if (string.IsNullOrEmpty(name) || name.Length > 31 || name.IndexOfAny(ForbiddenInName) >= 0)
            {
                throw new ArgumentException("A worksheet name has 1 to 31 characters and none of [ ] : * ? / \\: '" + name + "'.", "name");
            }
            Name = name;
            Cells = new CellCollection();
        }

        internal string Name { get; private set; }

        public CellCollection Cells { get; private set; }
    }
}
