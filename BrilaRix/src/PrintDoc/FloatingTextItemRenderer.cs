/*
 * Draws a floating text item in a child rendering context sized to the item, where a missing width
 * or height counts as 0. Vertical alignment and direction come from the style. Each paragraph is
 * visited by a visitor built from the document, the child context and the style, and that visitor
 * is flushed before the context draws. Disposing the child context at the end releases its blocks
 * and canvas pushes.
 */
using System.Windows;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.PrintDoc
{
	public class FloatingTextItemRenderer : FloatItemRenderer<FloatingTextItem>
	{
		protected TextDirectionUtil TextDirectionUtil = TextDirectionUtil.GetInstance();

		protected TextUtils TextUtils = TextUtils.GetInstance();

		protected IInlineContentItemVisitorFactory InlineVisitorFactory = InlineContentItemVisitorFactory.GetInstance();

		private readonly Document _document;

        public FloatingTextItemRenderer(Document document, RenderingContext renderingContext, FloatingTextItem item, BrilaRix.Model.Style defStyle)
			: base(renderingContext, item, defStyle)
		{
			_document = document;
		}

		protected override void DrawItem()
		{
			if(Item.Content == null)
			{
				return;
			}
			var textBounds = new Rect(0, 0, Item.Width ?? 0, Item.Height ?? 0);
			using (var dc = RenderingContext.DuplicateWithNewViewport(textBounds))
			{

				dc.VerticalAlignment = TextUtils.GetVerticalAlignment(this.Style);

				TextDirectionUtil.HandleDirection(dc, textBounds, Style.Direction);

				var contentItemVisitor = InlineVisitorFactory.Create(_document, dc, Style);

				foreach (var paragraph in Item.Content)
				{
					paragraph.accept(contentItemVisitor);
				}
				InlineVisitorFactory.Flush(contentItemVisitor);

				if (Item.Autostretch)
				{
					// Top alignment keeps AlignVertically from moving the lines, because the scale
					// transform set up by FitVerticaly centers the content itself.
					dc.VerticalAlignment = VerticalAlignment.Top;
					dc.FitVerticaly();
				}
				dc.Draw();
			}
		}
	}
}
