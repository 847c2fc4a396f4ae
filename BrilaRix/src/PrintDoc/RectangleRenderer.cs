/*
 * Connects RectangleItem to the float item renderer base, passing the context, item and default
 * style through its constructor, and holds pen and text helper instances.
 */
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Gdi;

namespace BrilaRix.PrintDoc
{
	/// <summary>
	/// Draw rectangle
	/// </summary>
	class RectangleRenderer : FloatItemRenderer<RectangleItem>
	{
		protected PenUtil PenUtil = PenUtil.GetInstance();
		protected TextUtils TextUtils = TextUtils.GetInstance();
		public RectangleRenderer(RenderingContext renderingContext, RectangleItem item, Style defStyle)
			: base(renderingContext, item, defStyle)
		{
		}

		protected override void DrawItem()
		{
		}
	}
}
