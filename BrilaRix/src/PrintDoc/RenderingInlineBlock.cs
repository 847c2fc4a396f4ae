/*
 * Wraps a content item as a rendering block so it can take part in line layout and be drawn
 * through a visitor.
 */
using System.Windows;

using BrilaRix.Model;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.PrintDoc
{
	public class RenderingInlineBlock: RenderingBlock
	{
		protected ContentItem ContentItem;
		protected IContentItemVisitor Renderer;

		#region Init
		public RenderingInlineBlock(Rect bounds, ContentItem contentItem, IContentItemVisitor renderer)
		{
			this.Bounds = bounds;
			this.ContentItem = contentItem;
			this.Renderer = renderer;
		}
		#endregion

		#region API
		public override void Draw()
		{
			// Copies the laid-out position into the item before visiting it, so the renderer draws
			// the item where the line placed it.
			ContentItem.X = (float)Bounds.X;
			ContentItem.Y = (float)Bounds.Y;
			ContentItem.accept(Renderer);
		}

		public override void Dispose()
		{
		}
		#endregion
	}
}
