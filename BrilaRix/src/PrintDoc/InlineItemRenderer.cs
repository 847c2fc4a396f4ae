/*
 * Lays out queued content items one at a time into free blocks offered by AbstractRenderer. Each
 * block is drawn through the visitor given to the constructor. An item leaves the queue only when
 * its block is added to the rendering context.
 */
using System.Collections.Generic;
using System.Windows;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Font;
using BrilaRix.PrintDoc.Gdi;

namespace BrilaRix.PrintDoc
{
    public class InlineItemRenderer : AbstractRenderer
    {
        protected IContentItemVisitor Renderer;
        protected Queue<ContentItem> ContentItems = new Queue<ContentItem>();

        public InlineItemRenderer(IContentItemVisitor renderer)
        {
            Renderer = renderer;
        }

        public void AddItem(ContentItem contentItem)
        {
            ContentItems.Enqueue(contentItem);
        }

        /// <summary>
        /// The head item is only peeked at. It fits when the free block is at least as wide as the
        /// item; its height is not compared. For example, a free width of 50 with an item width of
        /// 60 yields null.
        /// </summary>
        protected override RenderingBlock CreateRenderingBlock(ICanvas canvas, Rect freeBlock)
        {
            if (ContentItems.Count > 0)
            {
                var next = ContentItems.Peek();

                if (freeBlock.Width >= next.Width.GetValueOrDefault())
                {
                    return new RenderingInlineBlock(new Rect(freeBlock.X, freeBlock.Y, next.Width.GetValueOrDefault(), next.Height.GetValueOrDefault()), next, Renderer);
                }
            }

            return null;
        }

        protected override void AddBlockToRenderingContext(RenderingContext renderingContext, RenderingBlock block)
        {
            base.AddBlockToRenderingContext(renderingContext, block);

            // The dequeue removes the head item on the assumption that the block just added was
            // built for it by CreateRenderingBlock.
            ContentItems.Dequeue();
        }

        public override void Dispose()
        {
        }
    }
}
