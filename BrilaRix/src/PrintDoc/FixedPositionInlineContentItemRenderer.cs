/*
 * Extends the inline renderer so that, when the document enables fixed-position inline objects,
 * items with both X and Y set are drawn at their own coordinates instead of in text flow. A
 * top-level fixed paragraph registers one DelegatedRenderingBlock whose draw runs a sorted set of
 * DrawActions. Text parts and other items visited inside it add actions to that set rather than
 * going to the flow renderers. Coordinates are rescaled by a DPI factor derived from the root
 * paragraph's width and converted to inches. Items that are not fixed, or sit outside a fixed root
 * paragraph, fall back to the base behaviour.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Utils;
using Style = BrilaRix.Model.Style;

namespace BrilaRix.PrintDoc
{
    public class FixedPositionInlineContentItemRenderer : InlineContentItemRendererVisitor
    {
        /// <summary>
        /// Visitor used by deferred actions to draw non-text items at their fixed bounds; it is
        /// created with no default style.
        /// </summary>
        protected IContentItemVisitor FloatingContentItemVisitor;
        /// <summary>
        /// Action set of the fixed root paragraph being visited. It is null outside one, which
        /// sends items back to flow rendering.
        /// </summary>
        protected SortedSet<DrawAction> DrawParagraph;
        protected MeasureUtil MeasureUtil = MeasureUtil.GetInstance();
        protected FixedPositionUtil FixedPositionUtil = FixedPositionUtil.GetInstance();

        protected FixedPositionInlineContentItemRenderer()
        {
        }

        public FixedPositionInlineContentItemRenderer(Document document, RenderingContext renderingContext, Style defStyle)
            : base(document, renderingContext, defStyle)
        {
            FloatingContentItemVisitor = FloatVisitorFactory.Create(document, renderingContext, null);
        }

        public override void visitContentItem(ContentItem contentItem)
        {
            if (!IsFixedPosition(contentItem) || DrawParagraph == null)
            {
                base.visitContentItem(contentItem);
                return;
            }

            // The work is done on a clone so that positioning and margin removal leave the
            // document model unchanged; the clone is placed by its bounds alone.
            var clonedItem = contentItem.Clone();
            if (clonedItem.Style != null
                && clonedItem.Style.Margins != null)
            {
                clonedItem.Style.Margins = null;
            }

            var bounds = GetBounds(clonedItem);

            clonedItem.X = (float) bounds.X;
            clonedItem.Y = (float) bounds.Y;
            clonedItem.Width = (float) bounds.Width;
            clonedItem.Height = (float) bounds.Height;
            // Level 10 runs after both text levels, so these items are drawn over all text of the
            // paragraph.
            AddParagraphDrawAcion(10,
                () => { clonedItem.accept(FloatingContentItemVisitor); });
        }

        public override void visitTextPart(TextPart text)
        {
            if (!IsFixedPosition(text) || DrawParagraph == null)
            {
                base.visitTextPart(text);
                return;
            }

            if (string.IsNullOrEmpty(text.Text))
            {
                return;
            }

            var bounds = GetBounds(text);

            // The style is cloned now so the deferred draw uses it as it is at visit time.
            var style = _currentStyle.Peek();
            if (style != null)
            {
                style = (Style) style.Clone();
            }

            // Each text part is queued twice: with the last argument true at level 0 and false at
            // level 5. Every true pass in the paragraph therefore runs before any false pass. For
            // example, two parts add (0,0),(5,1),(0,2),(5,3), which run as
            // (0,0),(0,2),(5,1),(5,3).
            AddParagraphDrawAcion(0,
                () => { _textUtils.DrawText(text, bounds, style, _renderingContext, true); });

            AddParagraphDrawAcion(5,
                () => { _textUtils.DrawText(text, bounds, style, _renderingContext, false); });
        }

        protected void AddParagraphDrawAcion(int level, Action action)
        {
            // Index is the current count, so each new action sorts after those already added at
            // the same level.
            DrawParagraph.Add(new DrawAction(level, DrawParagraph.Count, action));
        }


        public override void visitParagraph(Paragraph paragraph)
        {
            // A top-level paragraph starts with no action set; one is created below only if the
            // paragraph is fixed.
            if (CurrentParagraph == null)
            {
                DrawParagraph = null;
            }
            var originalX = paragraph.X;
            var originalY = paragraph.Y;
            if (IsFixedPosition(paragraph))
            {
                // A nested fixed paragraph is shifted by the enclosing paragraph's position for
                // this visit. It is restored afterwards, so the model keeps its relative values.
                var currentParagraph = CurrentParagraph;
                if (currentParagraph != null)
                {
                    paragraph.X = paragraph.X + currentParagraph.X;
                    paragraph.Y = paragraph.Y + currentParagraph.Y;
                }
                else
                {
                    var newBounds = GetBounds(paragraph);

                    var drawParagraph = new SortedSet<DrawAction>();
                    // The delegate captures the set, so actions added while the children are
                    // visited below are included when the block is drawn.
                    Action action = () =>
                    {
                        foreach (var drawAction in drawParagraph)
                        {
                            drawAction.Action();
                        }
                    };
                    _renderingContext.AddRenderingBlock(new DelegatedRenderingBlock
                    {
                        Bounds = newBounds,
                        DrawDelegate = action
                    });

                    DrawParagraph = drawParagraph;
                }
            }

            base.visitParagraph(paragraph);
            paragraph.X = originalX;
            paragraph.Y = originalY;
        }

        public override void visitDateItem(DateItem item)
        {
            IsFixedPosition(item);
            base.visitDateItem(item);
        }

        public override void visitInputItem(InputItem item)
        {
            IsFixedPosition(item);
            base.visitInputItem(item);
        }

        public override void visitFloatingTextItem(FloatingTextItem item)
        {
            IsFixedPosition(item);
            base.visitFloatingTextItem(item);
        }

        public override void visitReferenceContentItem(ReferenceContentItem item)
        {
            if (IsFixedPosition(item))
            {
                // The resolved item takes the reference's size and position and is visited by this
                // renderer, so fixed-position handling applies to it.
                var refItem = ContentItemExtensions.GetContentItem(_document, item);
                refItem.Width = item.Width;
                refItem.Height = item.Height;
                refItem.X = item.X;
                refItem.Y = item.Y;
                refItem.accept(this);
            }
            else
            {
                base.visitReferenceContentItem(item);
            }
        }


        /// <summary>
        /// Computes item bounds in inches: coordinates and size are divided by the DPI factor for
        /// the root paragraph's width, then converted from the document unit. A missing X or Y
        /// defaults to 1, and a missing width or height to 0. Y adds the root paragraph's Y unless
        /// the item is that paragraph, while X gets no such offset. For example, factor 2 and X 4
        /// give 2 document units before conversion.
        /// </summary>
        protected Rect GetBounds(ContentItem contentItem)
        {
            var rootParagraph = CurrentParagraph;
            if (rootParagraph == null)
            {
                // Outside any paragraph, only a paragraph can supply the width; any other item
                // makes this throw.
                rootParagraph = contentItem as Paragraph;
                if (rootParagraph == null)
                {
                    throw new InvalidOperationException("Cannot determine width");
                }
            }

            var pageWidth = rootParagraph.Width.GetValueOrDefault();

            var pointOffset = new Point();
            var zoomFactor = FixedPositionUtil.GetDpi(pageWidth, _renderingContext, _document);
            var unzoomFactor = 1.0/zoomFactor;

            pointOffset.X = unzoomFactor*contentItem.X.GetValueOrDefault(1);
            pointOffset.Y = unzoomFactor*
                            (contentItem.Y.GetValueOrDefault(1) +
                             (rootParagraph != contentItem ? rootParagraph.Y.GetValueOrDefault() : 0));

            pointOffset.X = MeasureUtil.ConvertMeasure(pointOffset.X, _document.Format.Unit, Unit.Inches);
            pointOffset.Y = MeasureUtil.ConvertMeasure(pointOffset.Y, _document.Format.Unit, Unit.Inches);

            var width = contentItem.Width.GetValueOrDefault()*unzoomFactor;
            width = MeasureUtil.ConvertMeasure(width, _document.Format.Unit, Unit.Inches);

            var height = contentItem.Height.GetValueOrDefault()*unzoomFactor;
            height = MeasureUtil.ConvertMeasure(height, _document.Format.Unit, Unit.Inches);

            return new Rect(pointOffset, new System.Windows.Size(width, height));
        }

        /// <summary>
        /// Top of the paragraph stack, or null when no paragraph is being visited.
        /// </summary>
        protected Paragraph CurrentParagraph
        {
            get
            {
                if (_currentParagraph.Count <= 0)
                {
                    return null;
                }
                return _currentParagraph.Peek();
            }
        }

        /// <summary>
        /// False for every item unless the document enables fixed-position inline objects. When it
        /// does, true only when X and Y both have values.
        /// </summary>
        protected bool IsFixedPosition(ContentItem item)
        {
            if (_document.IsInlineObjectsFixedPosition)
            {
                return item.X.HasValue && item.Y.HasValue;
            }
            return false;
        }
    }
}
