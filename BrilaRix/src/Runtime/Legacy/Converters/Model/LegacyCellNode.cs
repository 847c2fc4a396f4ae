/*
 * Binary tree of rectangular cells for a legacy table layout. Each node has a position, a size, an
 * optional id, a parent link and up to two children, top-left and bottom-right. Children created
 * through the Add methods get a border of four solid pens of zero thickness. FindNodeById searches
 * the tree depth-first.
 */
using System;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.Runtime.Legacy.Converters.Model
{
    public class LegacyCellNode
    {
        public int? Id { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Height { get; set; }
        public float Width { get; set; }

        public LegacyCellNode ParentCellNode { get; set; }
        public LegacyCellNode TopLeftChild { get; set; }
        public LegacyCellNode BottomRightChild { get; set; }

        public bool? VerticalSplit { get; set; }

        public Border Border { get; set; }

        public bool HasChildNodes()
        {
            return TopLeftChild != null || BottomRightChild != null;
        }

        /// <summary>
        /// Pre-order search: it returns this node if its id matches, otherwise the first match in
        /// the top-left subtree, then the bottom-right one. It returns null when nothing matches.
        /// Nodes without an id are passed through but never returned.
        /// </summary>
        public LegacyCellNode FindNodeById(int id)
        {
            if (Id.HasValue)
            {
                if (Id.Value.Equals(id))
                {
                    return this;
                }
            }

            LegacyCellNode foundNode = null;
            if (TopLeftChild != null)
            {
                foundNode = TopLeftChild.FindNodeById(id);
            }
            if (foundNode == null && BottomRightChild != null)
            {
                foundNode = BottomRightChild.FindNodeById(id);
            }

            return foundNode;
        }

        /// <summary>
        /// Replaces any existing top-left child, so the earlier subtree is no longer reachable from
        /// this node.
        /// </summary>
        public LegacyCellNode AddTopLeftCellNode(int id, float height, float width, float x, float y)
        {
            TopLeftChild = CreateLegacyCellNode(id, height, width, x, y,this);
            return TopLeftChild;
        }

        public LegacyCellNode AddBottomRightCellNode(int id, float height, float width, float x, float y)
        {
            BottomRightChild = CreateLegacyCellNode(id, height, width, x, y, this);
            return BottomRightChild;
        }

        /// <summary>
        /// The new node's Border is never null, unlike a node built directly with an object
        /// initializer.
        /// </summary>
        private LegacyCellNode CreateLegacyCellNode(int id, float height, float width, float x, float y, LegacyCellNode parentCellNode)
        {
            return new LegacyCellNode
            {
                Id = id,
                Height = height,
                Width = width,
                X = x,
                Y = y,
                ParentCellNode = parentCellNode,
                Border = new Border {
                    Radius = 0,
                    BottomBorder = ZeroBlackPen(), 
                    LeftBorder = ZeroBlackPen(),
                    RightBorder = ZeroBlackPen(),
                    TopBorder = ZeroBlackPen()
                }
            };
        }

        private Pen ZeroBlackPen()
        {
            // unchecked is needed because the constant is above int.MaxValue; the cast keeps its
            // bit pattern as a negative int.
            return new Pen(0f, unchecked((int)0xFF000000), PenPattern.Solid);
        }

        /// <summary>
        /// Treats lineCell as a line beside contentCell and turns it into one side of contentCell's
        /// border. A smaller Y gives the top border and a larger Y gives the bottom border, with
        /// the line's height as thickness. With equal Y, the line's width becomes the thickness, on
        /// the left side if its X is smaller and otherwise on the right. For example, a line at
        /// Y=10 next to content at Y=20 sets TopBorder.
        /// </summary>
        private Border BuildBorderAccordingToLineZone(LegacyCellNode lineCell, LegacyCellNode contentCell)
        {
            Pen pen = new Pen
            {
                Color = unchecked((int)0xFF000000),
                Pattern = PenPattern.Solid
            };

            // If contentCell already has a Border, that same object is changed and returned, so
            // the other sides it had are kept.
            Border border = contentCell.Border == null ? new Border() : contentCell.Border; // buffering all previous
            bool above = lineCell.Y > contentCell.Y;
            bool under = lineCell.Y < contentCell.Y;
            bool left = lineCell.X < contentCell.X;

            if (under || above)
            {
                pen.Thickness = lineCell.Height;
                if (under)
                {
                    border.TopBorder = pen;
                }
                else // above
                {
                    border.BottomBorder = pen;
                }
            }
            else
            {
                pen.Thickness = lineCell.Width;
                if (left)
                {
                    border.LeftBorder = pen;
                }
                else // right
                {
                    border.RightBorder = pen;
                }
            }

            return border;
        }
    }
}
