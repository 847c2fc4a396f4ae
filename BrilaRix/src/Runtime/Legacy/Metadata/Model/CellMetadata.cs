/*
 * Describes one node of a binary tree of table cells, holding decimal position and size, four
 * border thicknesses, four paddings and header, image and lock flags. A node may split into a
 * top-left and a bottom-right child that point back to it through ParentCellNode. Children are
 * added through the two Add methods, which build nodes with zeroed borders and paddings, and
 * FindNodeById walks the tree depth first.
 */
using System;

namespace BrilaRix.Runtime.Legacy.Metadata.Model
{
    public class CellMetadata
    {
        #region Variables And Properties
        public int? Id { get; set; }
        public Decimal X { get; set; }
        public Decimal Y { get; set; }
        public Decimal Height { get; set; }
        public Decimal Width { get; set; }

        public CellMetadata ParentCellNode { get; set; }
        public CellMetadata TopLeftChild { get; set; }
        public CellMetadata BottomRightChild { get; set; }

        /// <summary>
        /// Not set by the Add methods, so new children leave it null.
        /// </summary>
        public bool? VerticalSplit { get; set; }

        public Decimal LeftBorder { get; set; }
        public Decimal RightBorder { get; set; }
        public Decimal TopBorder { get; set; }
        public Decimal BottomBorder { get; set; }
        public Decimal RightPadding { get; set; }
        public Decimal TopPadding { get; set; }
        public Decimal LeftPadding { get; set; }
        public Decimal BottomPadding { get; set; }

        public bool Header { get; set; }
        public bool Image { get; set; }
        public bool Locked { get; set; }

        #endregion

        #region Public methodsn

        public bool HasChildNodes()
        {
            return TopLeftChild != null || BottomRightChild != null;
        }

        /// <summary>
        /// Pre-order search: this node, then the whole top-left subtree, then the bottom-right one,
        /// returning the first match or null. Nodes with a null Id never match, but their children
        /// are still searched.
        /// </summary>
        public CellMetadata FindNodeById(int id)
        {
            if (Id != null)
            {
                if (Id.Value.Equals(id))
                {
                    return this;
                }
            }

            CellMetadata result = null;
            if (TopLeftChild != null)
            {
                result = TopLeftChild.FindNodeById(id);
            }
            if (result == null && BottomRightChild != null)
            {
                result = BottomRightChild.FindNodeById(id);
            }
            return result;
        }

        /// <summary>
        /// Replaces any existing top-left child, dropping the old subtree from this node, and
        /// returns the new child; AddBottomRightCellNode does the same on the other side.
        /// </summary>
        public CellMetadata AddTopLeftCellNode(int id, decimal width, decimal height, decimal x, decimal y)
        {
            TopLeftChild = CreateCellMetadata(id, width, height, x, y, this);

            return TopLeftChild;
        }

        public CellMetadata AddBottomRightCellNode(int id, decimal width, decimal height, decimal x, decimal y)
        {
            BottomRightChild = CreateCellMetadata(id, width, height, x, y, this);

            return BottomRightChild;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Header, Image and Locked keep their false defaults, and the new node has no children.
        /// </summary>
        private CellMetadata CreateCellMetadata(int id, decimal width, decimal height, decimal x, decimal y, CellMetadata parentCellNode)
        {
            CellMetadata result = new CellMetadata()
            {
                Id = id,
                Height = height,
                Width = width,
                X = x,
                Y = y,
                ParentCellNode = parentCellNode,

                //Default borders and paddings
                LeftBorder = 0,
                RightBorder = 0,
                TopBorder = 0,
                BottomBorder = 0,
                LeftPadding = 0,
                RightPadding = 0,
                TopPadding = 0,
                BottomPadding = 0,
            };

            return result;
        }
        #endregion
    }
}
