/*
 * Draws one floating content item through a RenderingContext whose transforms, opacity and
 * geometry form a stack. The constructor stores the result of Clone on the passed item, so every
 * later step that writes Width, Height, X or Y works on Item and not on the caller's object.
 * Margins and borders shrink Item's size as they are applied, so each later step sees the smaller
 * box. A subclass supplies only DrawItem and, if it needs one, ScaleItem. Anything they push is
 * removed together with the base steps when Render pops back to its saved position.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Font;
using BrilaRix.PrintDoc.Gdi;
using BrilaRix.PrintDoc.Utils;
using Style = BrilaRix.Model.Style;

namespace BrilaRix.PrintDoc
{
    public abstract class FloatItemRenderer<T> where T : ContentItem
    {
        protected RenderingContext RenderingContext;
        protected Style Style { get; private set; }
        protected T Item;

        protected MeasureUtil MeasureUtil = MeasureUtil.GetInstance();
        protected TextUtils _textUtils = TextUtils.GetInstance();

        protected IBorderRenderer BorderRenderer = BorderRendererEx.GetInstance();

        protected PenUtil PenUtil = PenUtil.GetInstance();
        protected TextUtils TextUtils = TextUtils.GetInstance();

        protected FloatItemRenderer()
        {
        }

        protected FloatItemRenderer(RenderingContext renderingContext, T item, Style style)
        {
            RenderingContext = renderingContext;
            Item = (T)item.Clone();
            // Style comes from GetEffectiveStyle over the passed style and the item's own Style,
            // but the margin, background and border steps below read Item.Style or the ObjectItem
            // fields directly.
            Style = _textUtils.GetEffectiveStyle(style, Item.Style);
        }

        /// <summary>
        /// Each null Width, Height, X or Y is traced as a warning and set to 0, so Render can call
        /// .Value on all four without throwing.
        /// </summary>
        protected void ValidateItemDimensions()
        {
            if (Item.Width == null)
            {
                Trace.WriteLine($"ValidateItemDimensions: !!!!!!! WARNING !!!!!!! Unspecified width for {Item.GetType()}");
                Item.Width = 0;
            }
            if (Item.Height == null)
            {
                Trace.WriteLine($"ValidateItemDimensions: !!!!!!! WARNING !!!!!!! Unspecified height for {Item.GetType()}");
                Item.Height = 0;
            }
            if (Item.X == null)
            {
                Trace.WriteLine($"ValidateItemDimensions: !!!!!!! WARNING !!!!!!! Unspecified X coordinate for {Item.GetType()}");
                Item.X = 0;
            }
            if (Item.Y == null)
            {
                Trace.WriteLine($"ValidateItemDimensions: !!!!!!! WARNING !!!!!!! Unspecified Y coordinate for {Item.GetType()}");
                Item.Y = 0;
            }
        }

        /// <summary>
        /// The origin moves by the left and top margins, and the box shrinks by both sums: for
        /// example, width 100 with left 5 and right 10 becomes 85. The transform stays pushed until
        /// Render pops back to its saved position.
        /// </summary>
        protected virtual void HandleMargins()
        {
            if (Item.Style != null && Item.Style.Margins != null)
            {
                var margin = Item.Style.Margins;

                RenderingContext.Push(new TranslateTransform(margin.Left, margin.Top));
                Item.Width = Item.Width - (margin.Right + margin.Left);
                Item.Height = Item.Height - (margin.Top + margin.Bottom);
            }
        }

        protected virtual void FillBackground()
        {
            var backgroundColor = Item.Style?.BackgroundColor;

            if (backgroundColor != null)
            {
                // If GetColor yields null for the style value, the fill is transparent rather than
                // skipped.
                var color = PenUtil.GetColor(backgroundColor) ?? Colors.Transparent;

                var canvas = RenderingContext.Canvas;
                var brush = canvas.CreateBrush(color);
                // The rectangle starts at the current origin, which is already shifted by the
                // margins, and uses the width and height after the margins were taken off.
                canvas.DrawRectangle(brush, null, new Rect(0, 0, Item.Width ?? 0, Item.Height ?? 0));
            }
        }

        protected virtual double GetOpacity()
        {
            double opacity = 1;
            var objItem = Item as ObjectItem;
            if (objItem != null)
            {
                 // Only ObjectItem carries an opacity, which is divided by 100 here; every other
                 // item type stays at 1.
                 opacity = objItem.Opacity / 100;
            }
            return opacity;
        }

        protected virtual void HandleObjectItem()
        {
            var objectItem = Item as ObjectItem;
            if (objectItem != null)
            {
                if (objectItem.FlipH)
                {
                    // This matrix maps x to width minus x, mirroring the box in place: with width
                    // 80, x 10 lands at 70.
                    var mat = new Matrix(-1, 0, 0, 1, objectItem.Width.GetValueOrDefault(), 0);

                    RenderingContext.Push(new MatrixTransform(mat));
                }

                if (objectItem.FlipV)
                {
                    // This matrix maps y to height minus y. When both flags are set, both mirrors
                    // are pushed in turn.
                    var mat = new Matrix(1, 0, 0, -1, 0, objectItem.Height.GetValueOrDefault());

                    RenderingContext.Push(new MatrixTransform(mat));
                }
            }
        }

        /// <summary>
        /// When there is a border, BorderRenderer draws it and returns a rectangle whose size
        /// becomes Item's size. That rectangle is pushed as a geometry, and the origin moves by its
        /// offset from bounds. For example, bounds (0,0,100,50) and a returned (2,2,96,46) give a
        /// 96x46 item and a shift of (2,2).
        /// </summary>
        protected virtual void DrawBorder(Rect bounds)
        {
            var border = GetBorder();

            var drawBounds = bounds;

            if (border != null)
            {
                drawBounds = BorderRenderer.Render(RenderingContext.Canvas, drawBounds, border);
                Item.Width = (float)drawBounds.Width;
                Item.Height = (float)drawBounds.Height;
            }

            RenderingContext.Push(new RectangleGeometry(drawBounds));
            RenderingContext.Push(new TranslateTransform(drawBounds.X - bounds.X, drawBounds.Y - bounds.Y));
        }

        /// <summary>
        /// Only ObjectItem has a border; for other items null is returned and DrawBorder keeps the
        /// full bounds.
        /// </summary>
        protected virtual Border GetBorder()
        {
            Border border = null;
            var objItem = Item as ObjectItem;
            if (objItem != null)
            {
                border = objItem.Border;
            }
            return border;
        }

        /// <summary>
        /// Draws the item in its own box: the origin moves to the item's position and turns by its
        /// angle about the box centre; then opacity, flips, margins, background and border are
        /// applied before DrawItem, and everything pushed here is popped at the end.
        /// </summary>
        public virtual void Render()
        {
            ValidateItemDimensions();
            // The saved stack position lets Pop(pos) remove everything pushed below it, including
            // pushes made by ScaleItem and DrawItem.
            int pos = RenderingContext.CurrentPos();
            RenderingContext.Push(new TranslateTransform(Item.X.Value, Item.Y.Value));
            if (Item.Angle.GetValueOrDefault() != 0)
            {
                // The rotation centre uses item-local coordinates, because the translation to X
                // and Y is already on the stack.
                RenderingContext.Push(new RotateTransform(Item.Angle.Value, Item.Width.Value / 2, Item.Height.Value / 2));
            }
            RenderingContext.PushOpacity(GetOpacity(), new Model.Size { Width = Item.Width.Value, Height = Item.Height.Value });
            HandleObjectItem();
            HandleMargins();
            FillBackground();
            DrawBorder(new Rect(0, 0, Item.Width.Value, Item.Height.Value));
            // ScaleItem runs after the border step, so any scale a subclass pushes acts inside the
            // border's box.
            ScaleItem();
            DrawItem();
            RenderingContext.Pop(pos);
        }

        protected abstract void DrawItem();

        protected virtual void ScaleItem()
        {

        }
    }
}
