/*
 * Models a table as a binary tree of CellMetadata nodes whose root covers the full width and
 * height at the origin. Nodes with a non-null Id count as cells, the root included. The X and Y
 * sets collect the cells' origins plus the root's far edges as distinct boundary positions.
 */
using System.Collections.Generic;

namespace BrilaRix.Runtime.Legacy.Metadata.Model
{
    public class TableMetadata
    {
        public CellMetadata RootCell { get; private set; }


        public TableMetadata(decimal width, decimal height)
        {
            RootCell = new CellMetadata()
            {
                Id = 0, Height = height, Width = width, X = 0, Y = 0
            };
        }

        public void RecountIdsStartingFrom(int id)
        {
            RecountIdsStartingFrom(RootCell, id);
        }

        /// <summary>
        /// Raises every Id at or above id by one to free that slot: ids 0, 1, 2 with id 1 become 0,
        /// 2, 3; nodes with null Ids are skipped.
        /// </summary>
        private void RecountIdsStartingFrom(CellMetadata node, int id)
        {
            if (node == null) return;
            if (node.Id != null && node.Id >= id) node.Id++;
            RecountIdsStartingFrom(node.TopLeftChild, id);
            RecountIdsStartingFrom(node.BottomRightChild, id);
        }

        public ICollection<CellMetadata> FetchAllLeafCells()
        {
            return FetchAllLeafCells(RootCell);
        }

        /// <summary>
        /// Pre-order walk: the node itself, then its top-left subtree, then its bottom-right
        /// subtree.
        /// </summary>
        public ICollection<CellMetadata> FetchAllLeafCells(CellMetadata cell)
        {
            List<CellMetadata> cells = new List<CellMetadata>();
            if (cell == null) return cells;
            if (cell.Id != null) cells.Add(cell);
            cells.AddRange(FetchAllLeafCells(cell.TopLeftChild));
            cells.AddRange(FetchAllLeafCells(cell.BottomRightChild));
            return cells;
        }

        public ISet<decimal> FetchAllXCoordinates()
        {
            // The HashSet drops repeated positions, so cells that share a column edge add it only
            // once.
            ISet<decimal> xCoordinates = new HashSet<decimal>();
            var cells = FetchAllLeafCells(RootCell);
            foreach (var cell in cells)
            {
                xCoordinates.Add(cell.X);
            }
            // Cells add only their left edges, so the right edge is added here: width 10 with
            // cells at X 0 and 4 gives {0, 4, 10}.
            xCoordinates.Add(RootCell.X + RootCell.Width);
            return xCoordinates;
        }

        public ISet<decimal> FetchAllYCoordinates()
        {
            ISet<decimal> yCoordinates = new HashSet<decimal>();
            var cells = FetchAllLeafCells(RootCell);
            foreach (var cell in cells)
            {
                yCoordinates.Add(cell.Y);
            }
            // The bottom edge is added here because cells contribute only their top edges.
            yCoordinates.Add(RootCell.Y + RootCell.Height);
            return yCoordinates;
        }
    }
}
