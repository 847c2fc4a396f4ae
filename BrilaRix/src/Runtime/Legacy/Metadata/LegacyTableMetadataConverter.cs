/*
 * Turns a legacy table description into a TableItem grid of rows, columns and CellItem cells. The
 * sorted X and Y coordinates of the table are clustered into column and row bands. Each leaf cell
 * is placed at the band holding its top-left corner, with a span found from the band holding its
 * bottom-right corner, and the table takes its position and size from the root cell. Band sizes
 * are then rounded down and cell sizes rebuilt from them, and last the border thicknesses of
 * touching cells are added together. The converter keeps no per-call state, so one shared instance
 * serves every call.
 */
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.Runtime.Legacy.Metadata.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrilaRix.Runtime.Legacy.Metadata
{
    public class LegacyTableMetadataConverter
    {
        #region Singleton pattern

        private LegacyTableMetadataConverter() {
        }

        private static readonly object SyncRoot = new object();
        /// <summary>
        /// Volatile so that a thread which sees a non-null reference outside the lock also sees a
        /// fully built instance.
        /// </summary>
        private static volatile LegacyTableMetadataConverter _instance;

        public static LegacyTableMetadataConverter Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both passed the outer test from each
                // building one.
                if(_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                            _instance = new LegacyTableMetadataConverter();
                    }
                }

                return _instance;
            }
        }

        #endregion

        #region Variables

        /// <summary>
        /// Minimum width and height, compared against the decimal metadata, that a leaf cell needs
        /// to get a grid slot; thinner cells are dropped.
        /// </summary>
        private const decimal UncountedCellsDimensionD = 0.05m;

        /// <summary>
        /// The same threshold as a float: the smallest gap between sorted coordinates that opens a
        /// new band.
        /// </summary>
        private const float UncountedCellsDimensionF = (float)0.05;

        #endregion

        #region Convertion

        public TableItem ConvertTableMetadata(DalnetoMetadata metadata)
        {
            // Ascending order is what the band clustering relies on; OrderBy is lazy, so each
            // later ElementAt or Count enumerates the sorted sequence again.
            var sortedTableXCoordinates = metadata.Table.FetchAllXCoordinates().OrderBy(coord => coord);
            var sortedTableYCoordinates = metadata.Table.FetchAllYCoordinates().OrderBy(coord => coord);

            // N distinct coordinate clusters give N-1 bands, so Cols and Rows count the gaps
            // between edges, not the edges.
            var columnWidhsDescriptors = CountDimenstionDescriptors(sortedTableXCoordinates);
            var rowHeightsDescriptors = CountDimenstionDescriptors(sortedTableYCoordinates);

            var sourceRootCell = metadata.Table.RootCell;
            // Cells are built with zero width and height here and get their sizes only from
            // RoundTableDimensions below; every conversion gets a fresh Uid.
            var result = new TableItem()
            {
                Rows = rowHeightsDescriptors.Count(),
                Cols = columnWidhsDescriptors.Count(),
                ColWidth = columnWidhsDescriptors.Select(x => x.Width).ToArray(),
                RowHeight = rowHeightsDescriptors.Select(x => x.Width).ToArray(),
                Cells = GenerateCells(metadata, sortedTableXCoordinates, columnWidhsDescriptors, sortedTableYCoordinates, rowHeightsDescriptors),
                X = Convert.ToSingle(sourceRootCell.X),
                Y = Convert.ToSingle(sourceRootCell.Y),
                Width = Convert.ToSingle(sourceRootCell.Width),
                Height = Convert.ToSingle(sourceRootCell.Height),
                Angle = 0,
                Uid = Guid.NewGuid().ToString(),
                Style = new Style(),
            };

            // Must run before ProcessCellsBorders, since it is what gives every placed cell its
            // size; the unit picks the rounding step.
            RoundTableDimensions(result, metadata.Format.Unit);

            ProcessCellsBorders(result);

            return result;
        }

        /// <summary>
        /// For each placed cell, row by row and left to right, finds the nearest cell to its right
        /// and the nearest cell below, and adds each side's thickness to the other side of the
        /// shared edge, changing the pens in place.
        /// </summary>
        protected void ProcessCellsBorders(TableItem table)
        {
            // Left sides as they were before summing: a cell spanning several rows takes the sum
            // once, and each of its left neighbours adds its original left side.
            var leftBorders = new Dictionary<CellItem, float>();
            for (int rowNumber = 0; rowNumber < table.Cells.Length; ++rowNumber)
            {
                CellItem[] row = table.Cells.ElementAt(rowNumber);

                for (int colNumber = 0; colNumber < row.Length; ++colNumber)
                {
                    CellItem currentCell = row.ElementAt(colNumber);

                    if (currentCell != null)
                    {
                        #region Right - Left thinkness normalization

                        CellItem nextCell = null;
                        // The scan starts just past the cell's own span, with a span of 0 counted
                        // as 1, and stops at the first slot covered by any cell, including one
                        // from an upper row spanning down into this row.
                        for(int nextColNumber = colNumber + Math.Max(currentCell.Colspan, 1); nextColNumber < row.Length; ++nextColNumber)
                        {
                            var colCandidat = FindCoveringCell(table, rowNumber, nextColNumber);
                            if (colCandidat != null)
                            {
                                nextCell = colCandidat;
                                break;
                            }
                        }

                        if (nextCell != null)
                        {
                            float tmp = currentCell.Border.RightBorder.Thickness;
                            float nextLeft;
                            // Only the first left neighbour to reach a cell adds to its left side,
                            // and the original is stored first. Example: A right 1, B left 2 gives
                            // B left 3 and A right 3; a later neighbour C with right 4 reads B's
                            // stored 2, so C right becomes 6 and B left stays 3.
                            if (!leftBorders.TryGetValue(nextCell, out nextLeft))
                            {
                                leftBorders[nextCell] = nextLeft = nextCell.Border.LeftBorder.Thickness;
                                nextCell.Border.LeftBorder.Thickness += tmp;
                            }
                            currentCell.Border.RightBorder.Thickness += nextLeft;
                        }

                        #endregion

                        #region Bottom - Top thinknest normalization
                        CellItem nextRowCell = null;
                        // Reads the slot at the same column index directly, so only a cell whose
                        // top-left corner lies in this column matches; a cell covering the column
                        // from the left is passed over.
                        for (int nextRowNumber = rowNumber + 1; nextRowNumber < table.Cells.Length; ++nextRowNumber)
                        {
                            var rowCandidat = table.Cells.ElementAt(nextRowNumber).ElementAt(colNumber);
                            if (rowCandidat != null)
                            {
                                nextRowCell = rowCandidat;
                                break;
                            }
                        }

                        if (nextRowCell != null)
                        {
                            float tmp = currentCell.Border.BottomBorder.Thickness;
                            // tmp keeps the bottom value before it grows, so the sum is symmetric:
                            // bottom 2 and top 1 both become 3.
                            currentCell.Border.BottomBorder.Thickness += nextRowCell.Border.TopBorder.Thickness;
                            nextRowCell.Border.TopBorder.Thickness += tmp;
                        }
                        #endregion
                    }
                }
            }
        }

        /// <summary>
        /// Returns the cell whose area covers the given grid position, including cells that start
        /// in an upper row or a left column and span into it.
        /// </summary>
        private CellItem FindCoveringCell(TableItem table, int rowNumber, int colNumber)
        {
            for (int r = rowNumber; r >= 0; --r)
            {
                CellItem[] candidateRow = table.Cells[r];
                // The column start is clamped to the row's last index so a target past the row end
                // still checks that row's cells.
                for (int c = Math.Min(colNumber, candidateRow.Length - 1); c >= 0; --c)
                {
                    CellItem candidate = candidateRow[c];
                    // Rows are scanned upward from the target and columns right to left, and the
                    // first cell whose span (0 counted as 1) reaches the target wins. Example: a
                    // cell at row 0, column 1 with Rowspan 2 and Colspan 2 covers row 1, column 2,
                    // since 0+2>1 and 1+2>2.
                    if (candidate != null
                        && r + Math.Max(candidate.Rowspan, 1) > rowNumber
                        && c + Math.Max(candidate.Colspan, 1) > colNumber)
                        return candidate;
                }
            }

            return null;
        }

        /// <summary>
        /// Replaces both size arrays with rounded copies, then resets each placed cell to the sum
        /// of the rounded bands it spans, so cell sizes add up to the rounded grid.
        /// </summary>
        protected void RoundTableDimensions(TableItem table, Unit unit)
        {
            float[] roundedWidths = new float[table.ColWidth.Length];

            int iterator = 0;
            foreach (float width in table.ColWidth)
            {
                roundedWidths[iterator++] = RoundFloat(width, unit);
            }
            table.ColWidth = roundedWidths;

            float[] roundedHeights = new float[table.RowHeight.Length];
            iterator = 0;
            foreach (float height in table.RowHeight)
            {
                roundedHeights[iterator++] = RoundFloat(height, unit);
            }
            table.RowHeight = roundedHeights;

            for (int rowIndex = 0; rowIndex < table.Cells.Length; ++rowIndex)
            {
                CellItem[] row = table.Cells[rowIndex];
                for (int colIndex = 0; colIndex < row.Length; ++colIndex)
                {
                    CellItem cell = row[colIndex];
                    if (cell != null)
                    {
                        RecalculateCellDimensions(cell, rowIndex, colIndex, roundedWidths, roundedHeights);
                    }
                }
            }
        }

        /// <summary>
        /// A span of 0 leaves the size at 0, and a span running past the arrays throws
        /// IndexOutOfRangeException. Example: col 1, Colspan 2 with widths [10, 15, 20] gives 35.
        /// </summary>
        private void RecalculateCellDimensions(CellItem cell, int row, int col, float[] colWidhts, float[] rowHeights)
        {
            cell.Width = 0;
            for (int colIt = col; colIt < col + cell.Colspan; ++colIt)
            {
                cell.Width += colWidhts[colIt];
            }

            cell.Height = 0;
            for (int rowIt = row; rowIt < row + cell.Rowspan; ++rowIt)
            {
                cell.Height += rowHeights[rowIt];
            }
        }

        /// <summary>
        /// Rounds down to a whole multiple of one step: 1/3.779528 for millimetres, about 1/96 for
        /// any other unit. Example for a non-millimetre unit: 2.3 times 96 is 220.8, floored to
        /// 220, giving about 2.2917.
        /// </summary>
        private float RoundFloat(float width, Unit unit)
        {
            if (Unit.Millimeters.Equals(unit))
                return Convert.ToSingle(Math.Floor(width * 3.779528d) / 3.779528d);

            return Convert.ToSingle(Math.Floor(width * 96.0000000000011d) / 96.0000000000011d);
        }

        /// <summary>
        /// Each gap from the last accepted coordinate is kept as a width only when it is at least
        /// 0.05, which moves the reference forward; smaller gaps are absorbed. Example: 0, 0.02,
        /// 10, 25 gives [10, 15].
        /// </summary>
        protected float[] CountColumnWidths(IOrderedEnumerable<decimal> columnsXCoordinates, Unit unit)
        {
            List<float> widthsList = new List<float>();

            decimal lastColumnCoordinate = columnsXCoordinates.ElementAt(0);
            for (int i = 1; i < columnsXCoordinates.Count(); ++i)
            {
                float tmp = Decimal.ToSingle(columnsXCoordinates.ElementAt(i) - lastColumnCoordinate);
                if(tmp >= UncountedCellsDimensionF)
                {
                    widthsList.Add(tmp);
                    lastColumnCoordinate = columnsXCoordinates.ElementAt(i);
                }
            }

            return widthsList.ToArray();
        }

        /// <summary>
        /// One column or row band: Width is its size, also for rows, and Coordinates holds the raw
        /// coordinates clustered at the band's starting edge, which GenerateCells matches cell
        /// corners against.
        /// </summary>
        protected class DimensionDescriptor
        {
            public float Width
            {
                get;
                set;
            }

            public List<decimal> Coordinates
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Same gap rule as CountColumnWidths, but each accepted gap also records the cluster that
        /// lay within 0.05 of the previous accepted coordinate. Example: 0, 0.02, 10, 25 gives {10,
        /// [0, 0.02]} and {15, [10]}; the closing cluster [25] starts no band. One coordinate gives
        /// an empty list.
        /// </summary>
        protected List<DimensionDescriptor> CountDimenstionDescriptors(IOrderedEnumerable<decimal> coordinates)
        {
            List < DimensionDescriptor > result = new List<DimensionDescriptor>();

            // An empty coordinate sequence throws ArgumentOutOfRangeException here.
            decimal lastCoordinate = coordinates.ElementAt(0);
            List<decimal> tmpList = new List<decimal>() { lastCoordinate };
            for (int i = 1; i < coordinates.Count(); ++i)
            {
                float tmp = Decimal.ToSingle(coordinates.ElementAt(i) - lastCoordinate);
                if (tmp >= UncountedCellsDimensionF)
                {
                    DimensionDescriptor descriptor = new DimensionDescriptor()
                    {
                        Width = tmp,
                        Coordinates = new List<decimal>(tmpList)
                    };
                    result.Add(descriptor);
                    lastCoordinate = coordinates.ElementAt(i);
                    tmpList.Clear();
                }
                // Added after any Clear, so the coordinate that opened a band becomes the first
                // member of the next cluster.
                tmpList.Add(coordinates.ElementAt(i));
            }

            return result;
        }

        /// <summary>
        /// Inclusive tolerance of 0.05, the same value as the band threshold.
        /// </summary>
        protected bool IsNearCoordinate(float position, float coordinate)
        {
            return Math.Abs(position - coordinate) <= 0.05;
        }

        /// <summary>
        /// Row counterpart of CountColumnWidths; Y values 0, 5, 5.01, 12 give [5, 7].
        /// </summary>
        protected float[] CountRowHeights(IOrderedEnumerable<decimal> rowYCoordinates, Unit unit)
        {
            List<float> heightsList = new List<float>();

            decimal lastRowCoordinate = rowYCoordinates.ElementAt(0);
            for (int i = 1; i < rowYCoordinates.Count(); ++i)
            {
                float tmp = Decimal.ToSingle(rowYCoordinates.ElementAt(i) - lastRowCoordinate);
                if (tmp >= UncountedCellsDimensionF)
                {
                    heightsList.Add(tmp);
                    lastRowCoordinate = rowYCoordinates.ElementAt(i);
                }
            }

            return heightsList.ToArray();
        }

        /// <summary>
        /// The grid is rows by columns with null wherever no cell starts; each leaf cell goes at
        /// its top-left band with sizes left at 0 for RoundTableDimensions.
        /// </summary>
        protected CellItem[][] GenerateCells(DalnetoMetadata metadata, IOrderedEnumerable<decimal> columnsXCoordinates, List<DimensionDescriptor> columnsWidth, IOrderedEnumerable<decimal> rowsYCoordinates, List<DimensionDescriptor> rowsHeights)
        {
            var table = metadata.Table;
            var result = new CellItem[rowsHeights.Count][];
            //Fill the array with the empty cells
            for(int i = 0; i < result.Length; ++i)
            {
                result[i] = new CellItem[columnsWidth.Count];
            }

            var cellsList = table.FetchAllLeafCells();
            foreach (var cell in cellsList)
            {
                if (cell.Width < UncountedCellsDimensionD || cell.Height < UncountedCellsDimensionD)
                    continue;

                var topLeftX = cell.X;
                var topLeftY = cell.Y;
                var bottomRightX = cell.X + cell.Width;
                var bottomRightY = cell.Y + cell.Height;

                // The top-left X must equal a clustered coordinate exactly as a decimal; tolerance
                // applies only to the far corner.
                var columnStart = columnsWidth.IndexOf(columnsWidth.Find(x => x.Coordinates.Contains(topLeftX)));

                // The right edge of band k is the start cluster of band k+1, so that band's index
                // minus the start index is the span. Example with bands {10, [0]} and {15, [10]}:
                // a cell from 0 to 10 finds band 1, span 1.
                var tmpColumn = columnsWidth.Find(x => x.Coordinates.Any((coord) => IsNearCoordinate(Convert.ToSingle(bottomRightX), Convert.ToSingle(coord))));
                var columnSpan = 0;
                if (tmpColumn != null)
                {
                    columnSpan = columnsWidth.IndexOf(tmpColumn) - columnStart;
                }
                else
                {
                    // The closing edge belongs to no descriptor, so a cell reaching it lands here:
                    // widths are summed from band 0, and the span ends at the first band whose
                    // total is within 0.05 of the right edge, or runs to the last band once the
                    // total passes it. Example: a cell from 10 to 25 sums 10, then 25, span 1.
                    // Otherwise the span stays 0.
                    float tmpColumnWidth = 0;
                    for (int i = 0; i < columnsWidth.Count; ++i)
                    {
                        if (i < columnStart)
                        {
                            tmpColumnWidth += columnsWidth.ElementAt(i).Width;
                            continue;
                        }
                        tmpColumnWidth += columnsWidth.ElementAt(i).Width;
                        if (IsNearCoordinate(Convert.ToSingle(bottomRightX), tmpColumnWidth))
                        {
                            columnSpan = i - columnStart + 1;
                            break;
                        }
                        if (Convert.ToSingle(bottomRightX) < tmpColumnWidth)
                        {
                            columnSpan = columnsWidth.Count - columnStart;
                            break;
                        }
                    }
                }

                // Rows are resolved exactly as columns, with the descriptor Width holding the row
                // height.
                var rowStart = rowsHeights.IndexOf(rowsHeights.Find(x => x.Coordinates.Contains(topLeftY)));
                var tmpRow = rowsHeights.Find(x => x.Coordinates.Any((coord) => IsNearCoordinate(Convert.ToSingle(bottomRightY), Convert.ToSingle(coord))));
                var rowSpan = 0;
                if (tmpRow != null)
                {
                    rowSpan = rowsHeights.IndexOf(tmpRow) - rowStart;
                }
                else
                {
                    float tmpRowHeight = 0;
                    for (int i = 0; i < rowsHeights.Count; ++i)
                    {
                        if (i < rowStart)
                        {
                            tmpRowHeight += rowsHeights.ElementAt(i).Width;
                            continue;
                        }
                        tmpRowHeight += rowsHeights.ElementAt(i).Width;
                        if (IsNearCoordinate(Convert.ToSingle(bottomRightY), tmpRowHeight))
                        {
                            rowSpan = i - rowStart + 1;
                            break;
                        }
                        if (Convert.ToSingle(bottomRightY) < tmpRowHeight)
                        {
                            rowSpan = rowsHeights.Count - rowStart;
                            break;
                        }
                    }
                }

                // A later cell with the same top-left slot replaces the earlier one.
                result[rowStart][columnStart] = GenerateCellItem(cell, columnSpan, rowSpan, 0, 0);
            }

            return result;
        }

        /// <summary>
        /// Variant taking plain band sizes: positions and spans come from running sums matched
        /// within 0.05, and each cell gets its summed width and height at once.
        /// </summary>
        protected CellItem[][] GenerateCells(DalnetoMetadata metadata, IOrderedEnumerable<decimal> columnsXCoordinates, float[] columnsWidth, IOrderedEnumerable<decimal> rowsYCoordinates, float[] rowsHeights)
        {
            var table = metadata.Table;
            var result = new CellItem[rowsHeights.Length][];
            //Fill the array with the empty cells
            for(int i = 0; i < result.Length; ++i)
            {
                result[i] = new CellItem[columnsWidth.Length];
            }

            var cellsList = table.FetchAllLeafCells();
            foreach (var cell in cellsList)
            {
                if (cell.Width < UncountedCellsDimensionD || cell.Height < UncountedCellsDimensionD)
                    continue;

                var topLeftX = cell.X;
                var topLeftY = cell.Y;
                var bottomRightX = cell.X + cell.Width;
                var bottomRightY = cell.Y + cell.Height;

                var columnStart = CalculateCellPosition(topLeftX, columnsWidth);
                var columnSpan = CalculateCellSpan(columnStart, bottomRightX, columnsWidth);
                var width = CalculateCellDimension(columnStart, columnSpan, columnsWidth);

                var rowStart = CalculateCellPosition(topLeftY, rowsHeights);
                var rowSpan = CalculateCellSpan(rowStart, bottomRightY, rowsHeights);
                var height = CalculateCellDimension(rowStart, rowSpan, rowsHeights);

                result[rowStart][columnStart] = GenerateCellItem(cell, columnSpan, rowSpan, width, height);
            }

            return result;
        }

        /// <summary>
        /// Sums sizes[position] through sizes[position + span - 1]; span 0 gives 0, and a range
        /// past the array end throws.
        /// </summary>
        protected float CalculateCellDimension(int position, int span, float[] sizes)
        {
            float dim = 0;
            for (int i = position; i < position + span; i++)
            {
                dim += sizes[i];
            }

            return dim;
        }

        /// <summary>
        /// Returns the first index whose left edge, the sum of earlier sizes from 0, is within 0.05
        /// of the coordinate, else the last index. Example: sizes [10, 15] with coordinate 10 give
        /// 1, and coordinate 40 gives 1 too.
        /// </summary>
        protected int CalculateCellPosition(decimal coordinateToSearch, float[] spanWidths)
        {
            float tmpWidth = 0;
            for (int i = 0; i < spanWidths.Count(); ++i)
            {
                if (IsNearCoordinate(Convert.ToSingle(coordinateToSearch), tmpWidth))
                    return i;

                tmpWidth += spanWidths[i];
            }

            return spanWidths.Length-1;
        }

        /// <summary>
        /// Starts at the start band's right edge and adds one band at a time until the edge is
        /// within 0.05 of endCoordinate, returning the bands crossed. Example: sizes [10, 15, 20],
        /// position 0, end 25 give 2; with no match it returns the total band count, not the count
        /// from position.
        /// </summary>
        protected int CalculateCellSpan(int position, decimal endCoordinate, float[] spanWidths)
        {
            float tmpWidth = 0;
            for (int i = 0; i <= position; i++)
            {
                tmpWidth +=  spanWidths[i];
            }

            int result = 1;
            for (int i = position + 1; i < spanWidths.Count(); i++)
            {
                if (IsNearCoordinate(Convert.ToSingle(endCoordinate), tmpWidth))
                {
                    return result;
                }

                tmpWidth += spanWidths[i];
                ++result;
            }

            if (IsNearCoordinate(Convert.ToSingle(endCoordinate), tmpWidth))
            {
                return result;
            }

            return spanWidths.Length;
        }


        /// <summary>
        /// Cells are placed by grid slot, so X and Y are 0; each call gets a fresh Uid and a new
        /// Style.
        /// </summary>
        protected CellItem GenerateCellItem(CellMetadata cell, int colSpan, int rowSpan, float width, float height)
        {
            CellItem result = new CellItem();
            result.Width = width;
            result.Height = height;
            result.X = 0;
            result.Y = 0;
            result.Colspan = colSpan;
            result.Rowspan = rowSpan;
            // Id is nullable in the metadata; a null Id makes Value throw
            // InvalidOperationException.
            result.Id = cell.Id.Value;
            result.Border = GenerateCellBorder(cell);

            result.Uid = Guid.NewGuid().ToString();

            // The Locked flag is passed as both arguments.
            result.EditLockMode = new EditLockMode(cell.Locked, cell.Locked);

            result.Style = new Style();

            return result;
        }

        /// <summary>
        /// Maps the four metadata thicknesses onto solid pens sharing one fixed colour value, with
        /// no corner radius; paddings are not carried over.
        /// </summary>
        protected Border GenerateCellBorder(CellMetadata cellMetadata)
        {
            return new Border()
            {
                Radius = 0,
                BottomBorder = new Pen(Convert.ToSingle(cellMetadata.BottomBorder), -16777216, PenPattern.Solid),
                TopBorder = new Pen(Convert.ToSingle(cellMetadata.TopBorder), -16777216, PenPattern.Solid),
                LeftBorder = new Pen(Convert.ToSingle(cellMetadata.LeftBorder), -16777216, PenPattern.Solid),
                RightBorder = new Pen(Convert.ToSingle(cellMetadata.RightBorder), -16777216, PenPattern.Solid),
            };
        }
        #endregion
    }
}
