/*
 * Dispatches each content item kind to its renderer. The document, rendering context and default
 * style given to the constructor are shared by every renderer it creates. Cell and vertical
 * textbox items fall through to the textbox path and then to floating text; date and input items
 * are evaluated first and then rendered as floating text. Reference items, series holders and
 * tables pass this visitor along, so nested or resolved items come back through the same dispatch.
 * Paragraphs and text parts throw NotImplementedException.
 */
using System;
using System.Windows;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Barcodes;
using BrilaRix.PrintDoc.Gdi;
using BrilaRix.PrintDoc.Renderers;
using Style = BrilaRix.Model.Style;

namespace BrilaRix.PrintDoc
{
    public class FloatingContentItemVisitor : IContentItemVisitor
    {
        protected RenderingContext _renderingContext;
        protected Style _defStyle;
        protected Document _document;

        protected SeriesHolderUtil SeriesHolderUtil = SeriesHolderUtil.GetInstance();
        protected ContentItemExtensions ContentItemExtensions = new ContentItemExtensions();

        protected FloatingContentItemVisitor()
        {
        }

        /// <summary>
        /// The parameterless constructor runs first and sets nothing; the three fields are assigned
        /// only here.
        /// </summary>
        protected FloatingContentItemVisitor(Document document, RenderingContext renderingContext, Style defStyle) : this()
        {
            _renderingContext = renderingContext;
            _defStyle = defStyle;
            _document = document;
        }

        public virtual void visitBarcodeItem(BarcodeItem item)
        {
            new BarcodeItemRenderer(_renderingContext, item, _defStyle).Render();
        }

        public virtual void visitCellItem(CellItem item)
        {
            visitTextboxItem(item);
        }

        public virtual void visitFloatingTextItem(FloatingTextItem item)
        {
            new FloatingTextItemRenderer(_document, _renderingContext, item, _defStyle).Render();
        }

        public virtual void visitReferenceContentItem(ReferenceContentItem item)
        {
            // The reference is resolved against the document, and the resolved item is dispatched
            // again to this visitor, so it gets whatever handling its own type has here.
            ContentItemExtensions.GetContentItem(_document, item).accept(this);
        }

        public virtual void visitImageItem(ImageItem item)
        {
            new ImageRenderer(_renderingContext, item, _defStyle, _document).Render();
        }

        public virtual void visitLineItem(LineItem item)
        {
            new LineItemRenderer(_renderingContext, item, _defStyle).Render();
        }

        public virtual void visitParagraph(Paragraph item)
        {
            throw new NotImplementedException();
        }

        public virtual void visitSeriesHolder(SeriesHolder item)
        {
            // SeriesHolderUtil receives this visitor and calls back into it for the holder's
            // content.
            SeriesHolderUtil.Process(_document, item, this);
        }

        public virtual void visitTableItem(TableItem item)
        {
            // The table renderer receives this visitor as well, which it can use to render its
            // content.
            new TableRenderer(_renderingContext, item, _defStyle, this).Render();
        }
        
        public virtual void visitTextPart(TextPart item)
        {
            throw new NotImplementedException();
        }

        public virtual void visitRectangleItem(RectangleItem item)
        {
            new RectangleRenderer(_renderingContext, item, _defStyle).Render();
        }

        public virtual void visitTextboxItem(TextboxItem item)
        {
            visitFloatingTextItem(item);
        }

        public virtual void visitVerticalTextboxItem(VerticalTextboxItem item)
        {
            visitTextboxItem(item);
        }

        /// <summary>
        /// Unlike the other visit methods, this one is not virtual, so derived visitors cannot
        /// override it.
        /// </summary>
        public void visitCircleTextboxItem(CircleTextboxItem item)
        {
            new CircleItemRenderer(_document, _renderingContext, item, _defStyle).Render();
        }

        public virtual void visitDateItem(DateItem item)
        {
            // The evaluated item replaces the parameter, and that result, not the original, goes
            // to floating-text rendering.
            item = ContentItemExtensions.Evaluate(item);
            visitFloatingTextItem(item);
        }

        public virtual void visitInputItem(InputItem item)
        {
            item = ContentItemExtensions.Evaluate(item);
            visitFloatingTextItem(item);
        }
    }
}
