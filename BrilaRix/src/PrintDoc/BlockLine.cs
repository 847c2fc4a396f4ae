/*
 * Holds one horizontal row of rendering blocks and places them. Its width is the sum of its block
 * widths, Align turns the alignment and a viewport width into a start offset, and
 * TranslateBlocksHorizontally lays the blocks out left to right from that offset. RenderingContext
 * fills Blocks, sets Height and LeftTop, and aligns the line when it ends.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace BrilaRix.PrintDoc
{
    /// <summary>
    /// Horizontal text line consists of blocks
    /// </summary>
    public class BlockLine
    {
        public int Id { get; set; }
        public double Height { get; set; }
        public Point LeftTop { get; set; }
        public bool BrokenPart { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }

        private List<RenderingBlock> _blocks;

        public List<RenderingBlock> Blocks
        {
            get
            {
                // Created on first access, so Blocks is never null.
                return _blocks ?? (_blocks = new List<RenderingBlock>());
            }
        }

        public virtual double GetWidth()
        {
            return Blocks.Sum(block => block.Bounds.Width);
        }

        public virtual void Align(double viewPortWidth)
        {
            var blockWidth = GetWidth();
            double horizontalOffset = 0;
            if(HorizontalAlignment == HorizontalAlignment.Center)
            {
                // Example: a viewport of 100 and a width of 60 give 20 here and 40 for Right; a
                // line wider than the viewport gets a negative offset.
                horizontalOffset = (viewPortWidth - blockWidth)/2.0;
            }
            else if(HorizontalAlignment == HorizontalAlignment.Right)
            {
                horizontalOffset = (viewPortWidth - blockWidth);
            }

            TranslateBlocksHorizontally(horizontalOffset);
        }

        public virtual void TranslateBlocksHorizontally(double offset)
        {
            var horizontalOffset = offset;
            foreach (var block in Blocks)
            {
                var r = block.Bounds;
                // Bottom-aligns each block: a line height of 12 and a block height of 8 put the
                // block's top 4 below LeftTop.Y.
                var verticalOffset = this.Height - r.Height;
                block.Bounds = new Rect(new Point(LeftTop.X + horizontalOffset, LeftTop.Y + verticalOffset),
                    new Size(r.Width, r.Height));
                horizontalOffset = horizontalOffset + r.Width;
            }
        }
    }
}
