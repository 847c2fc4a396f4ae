/*
 * Fills a RenderingContext with blocks that a subclass builds for each free rectangle.
 * AddForRendering first runs AddFirstLine, which tries to place a block in the space left on the
 * current line. It then keeps asking the context for a free rectangle and CreateRenderingBlock for
 * a block that goes there. The first block gets a width check: if it is wider than the free
 * rectangle, it is dropped, and the line is finished with an end-of-line block when the line is
 * narrower than the view port. Subclasses supply CreateRenderingBlock and Dispose and may override
 * the other steps.
 */
using BrilaRix.CommonUtils;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Gdi;
using log4net;
using System;
using System.Windows;

namespace BrilaRix.PrintDoc.Font
{
    public abstract class AbstractRenderer : IDisposable
    {
        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly ILog AnotarLogger = log4net.LogManager.GetLogger("BrilaRix.PrintDoc.Font.AbstractRenderer");

        /// <summary>
        /// Creates rendering block for <code>freeSpace</code> restriction.
        /// </summary>
        /// <param name="canvas">Target canvas.</param>
        /// <param name="freeBlock">Free block on canvas.</param>
        /// <returns>Rendering block.</returns>
        protected abstract RenderingBlock CreateRenderingBlock(ICanvas canvas, Rect freeBlock);

        public virtual void AddForRendering(RenderingContext renderingContext)
        {
            AddFirstLine(renderingContext);
            // The context is asked again after each block is added. The loop ends only when the
            // context reports no free block or the subclass returns null.
            for (Rect? freeBlock = renderingContext.GetFreeBlock(); freeBlock.HasValue; freeBlock = renderingContext.GetFreeBlock())
            {
                // Unlike AddFirstLine, this path adds the block without comparing its width to the
                // free rectangle.
                RenderingBlock block = CreateRenderingBlock(renderingContext.Canvas, freeBlock.Value);
                AnotarLogger.DebugFormat("AddForRendering: Created block -> {0}", (object)block);
                // A null block stops this renderer even if the context still has free space.
                if (block == null)
                {
                    break;
                }
                AddBlockToRenderingContext(renderingContext, block);
            }
        }
				
		/// <summary>
		/// Returns without adding anything if there is no free space or the subclass returns no
		/// block.
		/// </summary>
		protected virtual void AddFirstLine(RenderingContext renderingContext)
		{
            Rect? freeBlock = renderingContext.GetFreeBlock();
            if (!freeBlock.HasValue)
            {
                AnotarLogger.DebugFormat("AddFirstLine: no free block - exited");
                return;
            }

            Rect block = freeBlock.Value;
            RenderingBlock renderingBlock = CreateRenderingBlock(renderingContext.Canvas, block);

            if (renderingBlock == null)
            {
                return;
            }

            AnotarLogger.DebugFormat("AddFirstLine: created block -> {0}", (object)renderingBlock);

			var bounds = renderingBlock.Bounds;
			// Example: free width 100 and block width 80 means the block is added. With block
			// width 120 it is disposed instead. Then, if the view port is 300 wide, the line is
			// only partly free and gets an end-of-line block. If the free rectangle spans the
			// whole 300, nothing is added here, and the loop in AddForRendering places the block
			// without a width check.
			if (block.Width >= bounds.Width)
			{
                AnotarLogger.DebugFormat("AddFirstLine: add block to the rendering context -> {0}", (object)renderingBlock);
                AddBlockToRenderingContext(renderingContext, renderingBlock);
				return;
			}
            
            // The rejected block is never handed to the context, so it is disposed here; the loop
            // creates a new block for the next free rectangle.
            renderingBlock.Dispose();
            Rect viewPort = renderingContext.ViewPort;
			if (viewPort.Width > block.Width)
			{
                AnotarLogger.DebugFormat("AddFirstLine: block doesn't fit entirely into free space in the line, so finish line");
				AddEolBlock(renderingContext);
			}
		}
				
		protected virtual void AddBlockToRenderingContext(RenderingContext renderingContext, RenderingBlock block)
		{
			renderingContext.AddRenderingBlock(block);
		}
		
		public virtual void AddEolBlock(RenderingContext renderingContext)
		{
			EndOfLineBlock eolBlock = CreateEolBlock();
			renderingContext.AddRenderingBlock(eolBlock);
		}

        /// <summary>
        /// Creates end of line block.
        /// </summary>
        /// <returns>End of line block.</returns>
        protected virtual EndOfLineBlock CreateEolBlock()
        {
            // The end-of-line marker has an empty zero-size Rect, so it takes up no area.
            return new EndOfLineBlock(new Rect());
        }

        /// <summary>
        /// Process resource relasing.
        /// </summary>
        public abstract void Dispose();
    }
}
