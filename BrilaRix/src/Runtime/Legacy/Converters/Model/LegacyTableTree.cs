/*
 * Holds a root LegacyCellNode and walks the whole tree to renumber ids, to collect the cells that
 * have an id, and to collect the distinct X and Y edges of those cells. Every walk visits a node
 * before its children, top-left before bottom-right, and stops at null children.
 */
using System.Collections.Generic;

namespace BrilaRix.Runtime.Legacy.Converters.Model
{
    public class LegacyTableTree
    {
        public LegacyCellNode RootCellNode { get; private set; }

        /// <summary>
        /// The root has no parent and its Border stays null, unlike children added through the
        /// node's Add methods.
        /// </summary>
        public LegacyTableTree(int id, float height, float width, float x, float y)
        {
            RootCellNode = new LegacyCellNode
            {
                Id = id,
                Height = height,
                Width = width,
                X = x,
                Y = y
            };
        }

        public void RecountIdsStartingFrom(int id)
        {
            RecountIdsStartingFrom(RootCellNode, id);
        }

        /// <summary>
        /// Every id at or above the given value goes up by one, which frees that value. For
        /// example, ids 1,2,3 with id 2 become 1,3,4. Nodes without an id are left unchanged.
        /// </summary>
        private void RecountIdsStartingFrom(LegacyCellNode node, int id)
        {
            if (node == null)
            {
                return;
            }

            var nodeId = node.Id;
            if (nodeId.HasValue)
            {
                if (node.Id >= id)
                {
                    // ReSharper disable once PossibleInvalidOperationException
                    // checked in conditional "if"
                    node.Id = ++nodeId;
                }
            }

            RecountIdsStartingFrom(node.TopLeftChild, id);
            RecountIdsStartingFrom(node.BottomRightChild, id);
        }

        public ICollection<LegacyCellNode> FetchAllLeafCells()
        {
            return FetchAllLeafCells(RootCellNode);
        }

        /// <summary>
        /// Returns every node that has an id, in pre-order, whether or not it has children. Nodes
        /// without an id add only their descendants, and a null cell gives an empty list.
        /// </summary>
        public ICollection<LegacyCellNode> FetchAllLeafCells(LegacyCellNode cell)
        {
            var list = new List<LegacyCellNode>();

            if (cell == null)
            {
                return list;
            }

            if (cell.Id.HasValue)
            {
                list.Add(cell);
            }

            list.AddRange(FetchAllLeafCells(cell.TopLeftChild));
            list.AddRange(FetchAllLeafCells(cell.BottomRightChild));

            return list;
        }


        public ISet<float> FetchAllXCoordinates()
        {
            return FetchAllXCoordinates(RootCellNode);
        }

        /// <summary>
        /// Each cell with an id adds its left and right edges. The HashSet keeps shared edges only
        /// once, by exact float equality. For example, cells X=0,W=10 and X=10,W=5 give {0,10,15},
        /// in no guaranteed order.
        /// </summary>
        private ISet<float> FetchAllXCoordinates(LegacyCellNode cell)
        {
            var set = new HashSet<float>();

            if (cell != null)
            {
                if (cell.Id.HasValue)
                {
                    set.Add(cell.X);
                    set.Add(cell.X + cell.Width);
                }

                set.UnionWith(FetchAllXCoordinates(cell.TopLeftChild));
                set.UnionWith(FetchAllXCoordinates(cell.BottomRightChild));
            }

            return set;
        }

        public ISet<float> FetchAllYCoordinates()
        {
            return FetchAllYCoordinates(RootCellNode);
        }

        /// <summary>
        /// Works like the X version, adding each cell's top and bottom edges from Y and Height.
        /// </summary>
        private ISet<float> FetchAllYCoordinates(LegacyCellNode cell)
        {
            var set = new HashSet<float>();

            if (cell != null)
            {
                if (cell.Id.HasValue)
                {
                    set.Add(cell.Y);
                    set.Add(cell.Y + cell.Height);
                }

                set.UnionWith(FetchAllYCoordinates(cell.TopLeftChild));
                set.UnionWith(FetchAllYCoordinates(cell.BottomRightChild));
            }

            return set;
        }
    }
}
