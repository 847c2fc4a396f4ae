/*
 * Walks a document's content tree and feeds it to two buffered renderers: text parts go to a
 * TextRenderer and other items to an InlineItemRenderer. Visiting a text part flushes pending
 * items, and visiting a non-text item flushes pending text, so the rendering context receives runs
 * and objects in document order. Each paragraph pushes its effective style, horizontal alignment
 * and itself onto stacks while its children are visited. Date and input items are filled in
 * through ContentItemExtensions before being rendered as items. References are resolved and
 * visited in place.
 */
using System.Collections.Generic;
using System.Linq;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Font;

namespace BrilaRix.PrintDoc
{
    public class InlineContentItemRendererVisitor : IContentItemVisitor
    {
        protected RenderingContext _renderingContext;
        /// <summary>
        /// The bottom entry is the style pushed by the constructor; paragraphs push and pop above
        /// it.
        /// </summary>
        protected Stack<Style> _currentStyle = new Stack<Style>();
        protected TextUtils _textUtils = TextUtils.GetInstance();
        protected Stack<Paragraph> _currentParagraph = new Stack<Paragraph>();
        protected TextRenderer _textRenderer;
        /// <summary>
        /// Shared empty run added at the start of every paragraph.
        /// </summary>
        protected TextPart _emptyTextPart = new TextPart { Text = "" };
        protected IFloatContentItemVisitorFactory FloatVisitorFactory = FloatContentItemVisitorFactory.GetInstance();
        protected ContentItemExtensions ContentItemExtensions = new ContentItemExtensions();
        protected Document _document;
        protected SeriesHolderUtil SeriesHolderUtil { get; set; }
        protected InlineItemRenderer InlineItemRenderer;

        protected InlineContentItemRendererVisitor()
        {
            SeriesHolderUtil = SeriesHolderUtil.GetInstance();
        }

        protected InlineContentItemRendererVisitor(Document document, RenderingContext renderingContext, Style defStyle)
            : this()
        {
            _renderingContext = renderingContext;

            _document = document;

            _textRenderer = new TextRenderer(renderingContext.PointToUnitsScaleFactor, renderingContext.ViewPort);


            // Seeds the style stack with the effective style built from the built-in default and
            // defStyle.
            _currentStyle.Push(_textUtils.GetEffectiveStyle(CreateDefaultStyle(), defStyle));

            InlineItemRenderer = new InlineItemRenderer(FloatVisitorFactory.Create(document, _renderingContext, defStyle));
        }


        protected Style CreateDefaultStyle()
        {
            return new Style { BackgroundColor = "#00000000", Color = "black", FontSize = 8.0f, FontFamily = "System"};
        }


        public virtual void visitContentItem(ContentItem contentItem)
        {
            FlushText();
            InlineItemRenderer.AddItem(contentItem);
        }

        public virtual void visitBarcodeItem(BarcodeItem item)
        {
            visitContentItem(item);
        }

        /// <summary>
        /// Cells and lines produce no output in this renderer.
        /// </summary>
        public virtual void visitCellItem(CellItem item)
        {
        }

        public virtual void visitFloatingTextItem(FloatingTextItem item)
        {
            visitContentItem(item);
        }

        public virtual void visitReferenceContentItem(ReferenceContentItem item)
        {
            // The resolved item is visited as if it stood here, so a reference to a paragraph or
            // text part follows the same rules.
            var refItem = ContentItemExtensions.GetContentItem(_document, item);
            refItem.accept(this);
        }

        public virtual void visitImageItem(ImageItem item)
        {
            visitContentItem(item);
        }

        public virtual void visitLineItem(LineItem item)
        {
        }

        public virtual void visitParagraph(Paragraph paragraph)
        {
            _currentParagraph.Push(paragraph);

            // Pending text and items from before the paragraph are flushed first, so they are not
            // merged into it.
            Flush();

            var savedBackgroundColor = paragraph.Style != null ? paragraph.Style.BackgroundColor : null;
            var savedColor = paragraph.Style != null ? paragraph.Style.Color : null;
            if (paragraph.Style != null)
            {
                // Clears the paragraph's own colours while its effective style is computed; they
                // are restored on the document model right after.
                paragraph.Style.BackgroundColor = null;
                paragraph.Style.Color = null;
            }

            // LastOrDefault on a Stack returns the bottom entry, so the paragraph's style is built
            // from the constructor's base style, not from the enclosing paragraph's.
            var paragraphStyle = _textUtils.GetEffectiveStyle(_currentStyle.LastOrDefault(), paragraph);
            if (paragraph.Style != null)
            {
                paragraph.Style.BackgroundColor = savedBackgroundColor;
                paragraph.Style.Color = savedColor;
            }
            _renderingContext.HorizontalAlignment.Push(_textUtils.GeHorizontalAlignment(paragraphStyle));
            _currentStyle.Push(paragraphStyle);

            _textRenderer.SetParagraphStyle(_currentStyle.Peek());

            // Opens the paragraph with an empty run in the paragraph style before any child text
            // is added.
            _textRenderer.AddText(_emptyTextPart, _currentStyle.Peek());
            if (paragraph.Content != null)
            {
                paragraph.Content.ForEach(item => item.accept(this));
            }

            // The paragraph and style are popped before the end marker is added, while the
            // alignment stays pushed until after it.
            _currentParagraph.Pop();
            _currentStyle.Pop();
            _textRenderer.AddEndParagraph(_renderingContext);

            _renderingContext.HorizontalAlignment.Pop();
        }

        public virtual void visitSeriesHolder(SeriesHolder item)
        {
            SeriesHolderUtil.Process(_document, item, this);
        }

        public virtual void visitTableItem(TableItem item)
        {
            visitContentItem(item);
        }

        public virtual void visitTextPart(TextPart text)
        {
            // Flushing items first keeps an object that preceded this text ahead of it in the
            // output.
            FlushInlineContent();
            var textStyle = _textUtils.GetEffectiveStyle( _currentStyle.Peek(), text);
            _textRenderer.AddText(text, textStyle);
        }
        
        public virtual void visitTextboxItem(TextboxItem item)
        {
            visitFloatingTextItem(item);
        }

        /// <summary>
        /// Vertical and circle textboxes pass through visitTextboxItem to the floating-text path,
        /// so overriding either of those methods also covers them.
        /// </summary>
        public virtual void visitVerticalTextboxItem(VerticalTextboxItem item)
        {
            visitTextboxItem(item);
        }

        public void visitCircleTextboxItem(CircleTextboxItem item)
        {
            visitTextboxItem(item);
        }

        public virtual void visitDateItem(DateItem item)
        {
            // Evaluate changes the item in place, so the rendered item carries the current date or
            // entered value.
            ContentItemExtensions.Evaluate(item);
            visitContentItem(item);
        }

        public virtual void visitInputItem(InputItem item)
        {
            ContentItemExtensions.Evaluate(item);
            visitContentItem(item);
        }

        public virtual void Flush()
        {
            FlushText();
            FlushInlineContent();
        }

        protected virtual void FlushInlineContent()
        {
            InlineItemRenderer.AddForRendering(_renderingContext);
        }

        protected virtual void FlushText()
        {
            _textRenderer.AddForRendering(_renderingContext);
        }

        public virtual void visitRectangleItem(RectangleItem item)
        {
            visitContentItem(item);
        }
    }
}
