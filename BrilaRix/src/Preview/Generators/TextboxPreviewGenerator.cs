/*
 * Builds a preview label holding one textbox, fitted and centred in the viewport the same way as a
 * rectangle, and dressed so it shows even when it is bare. GetLabel writes the fitted geometry
 * onto the object returned by PrepareObjectForPreview. It adds a dotted black border when there is
 * none and normalises the background, using white when the colour cannot be read. It converts
 * border and stroke widths to the target unit. An empty textbox gets a centred placeholder
 * paragraph whose text colour is the inverse of the background. Colours pass between Color values
 * and "#AARRGGBB" strings through PenUtil.GetColor and ConvertColorToString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Gdi;

namespace BrilaRix.Preview.Generators
{
    class TextboxPreviewGenerator:AbstractGenerator
    {
        protected BorderUtil BorderUtil = BorderUtil.GetInstance();
        protected PenUtil PenUtil = PenUtil.GetInstance();
        protected PrintDoc.TextUtils TextUtils = PrintDoc.TextUtils.GetInstance();

        protected override void ProcessViewportSize(ContentItem item, Size viewportSize, Unit unit)
        {}

        public override Label GetLabel(ContentItem item, Size viewportSize, Unit unit)
        {
            var textBoxItem = (TextboxItem)item;
            double width = item.Width ?? 2;
            double height = item.Height ?? 2;    
            double originalWidth = width,
                originalHeight = height;
            // textBoxItem is item, so a set size is kept; a null side becomes the viewport side
            // minus the fallback 2.
            width = textBoxItem.Width ?? (viewportSize.Width - originalWidth);
            height = textBoxItem.Height ?? (viewportSize.Height - originalHeight);
            // A 40×10 box in a 100×50 viewport scales by min(2.5, 5) = 2.5 to 100×25, and then y =
            // 12.5.
            double scale = Math.Min(viewportSize.Width / width, viewportSize.Height / height);
            width *= scale;
            height *= scale;


            double x = (viewportSize.Width - width) / 2;
            double y = (viewportSize.Height - height) / 2;

            var clonedTextBoxItem = PrepareObjectForPreview(textBoxItem);

            clonedTextBoxItem.X = Convert.ToSingle(x);
            clonedTextBoxItem.Y = Convert.ToSingle(y);
            clonedTextBoxItem.Width = Convert.ToSingle(width);
            clonedTextBoxItem.Height = Convert.ToSingle(height);

            // The default border has thickness 1 and is converted by the unit step below, together
            // with any existing border.
            if (clonedTextBoxItem.Border == null)
                clonedTextBoxItem.Border = BorderUtil.CreateBorder(1, PenUtil.CreateColor(System.Windows.Media.Colors.Black), PenPattern.Dotted);

            // This must run before the stroke-width and placeholder steps, because it guarantees
            // that clonedTextBoxItem.Style is non-null and has a BackgroundColor string.
            InitBackgroundColor(clonedTextBoxItem);

            BorderUtil.ConvertBorderUnitsFromPt(clonedTextBoxItem.Border, unit);

            // The stroke width is read from the incoming item's Style and written to the prepared
            // item's Style.
            if (textBoxItem.Style != null)
                clonedTextBoxItem.Style.StrokeWidth = ConvertLineWidth(textBoxItem.Style.StrokeWidth, unit);

            // Because InitBackgroundColor has already set BackgroundColor, CreateParagraph takes
            // its parsed-colour branch here.
            if (clonedTextBoxItem.Content == null || clonedTextBoxItem.Content.Count == 0)
                clonedTextBoxItem.Content = new List<Paragraph> { CreateParagraph(clonedTextBoxItem.Style) };

            return new Label
            {
                Style = CreateLabelStyle(),
                FloatingObjects = new List<ContentItem> {clonedTextBoxItem}
            };
        }

        protected void InitBackgroundColor(TextboxItem clonedItem)
        {
            Style style = clonedItem.Style;
            if (style == null)
                style = clonedItem.Style = new Style();
            // A missing or unparsable colour becomes opaque white, and a readable one is rewritten
            // in "#AARRGGBB" form.
            style.BackgroundColor = ConvertColorToString(PenUtil.GetColor(style.BackgroundColor) ?? System.Windows.Media.Colors.White);
        }

        protected System.Windows.Media.Color InvertColor(System.Windows.Media.Color color)
        {
            // Each channel is bit-complemented, and alpha is forced to 255. For example, white
            // gives black, and R 0x20 gives 0xDF.
            return System.Windows.Media.Color.FromArgb(255, (byte)~color.R, (byte)~color.G, (byte)~color.B);
        }

        protected ContentItem CreateTextboxBackground(TextboxItem textboxItem)
        {
            // The colour must be read before the Style's BackgroundColor is cleared below; after
            // that it moves from the textbox to the returned rectangle.
            System.Windows.Media.Color backgroundColor = GetBackgroundColor(textboxItem,  System.Windows.Media.Colors.LightGray);

            var  defaultTextBoxStyle = new Style{BackgroundColor = ConvertColorToString(backgroundColor)};
            Margins margins = GetMargins(textboxItem);
            if (textboxItem.Style != null)
                textboxItem.Style.BackgroundColor = null;


            // The rectangle is inset by the margins. For example, X 10, Width 100 and margins 5/5
            // give X 15 and Width 90.
            var rectangleItem = new RectangleItem
            {
                X = textboxItem.X + margins.Left,
                Y = textboxItem.Y + margins.Top,
                Width = textboxItem.Width - margins.Left - margins.Right,
                Height = textboxItem.Height - margins.Top - margins.Bottom,
                Style = defaultTextBoxStyle
            };

            return rectangleItem;
        }

        protected Margins GetMargins(ContentItem contentItem)
        {
            // A null Style or null Margins gives a fresh Margins instead of null.
            if (contentItem.Style == null || contentItem.Style.Margins == null)
                return new Margins();
            return contentItem.Style.Margins;
        }

        protected System.Windows.Media.Color GetBackgroundColor(ContentItem contentItem, System.Windows.Media.Color defColor)
        {
            // A null style, a null colour or an unparsable colour string all fall back to
            // defColor.
            if (contentItem.Style == null || contentItem.Style.BackgroundColor == null)
                return defColor;
            return PrintDoc.Gdi.PenUtil.GetColor(contentItem.Style.BackgroundColor) ?? defColor;
        }

        protected string ConvertColorToString(System.Windows.Media.Color color)
        {
            // For example, A 255, R 0, G 128, B 64 gives "#FF008040".
            return $"#{color.A,2:X2}{color.R,2:X2}{color.G,2:X2}{color.B,2:X2}";
        }

        protected static Style CreateLabelStyle()
        {
            return new Style();
        }


        protected Paragraph CreateParagraph(Style textBoxStyle)
        {
            // With a background string, an unparsable value becomes Transparent. Without one,
            // Black is passed, and the inverted text colour then comes out white.
            var paragraph = new Paragraph
            {
                Content = new List<ContentItem> { CreateTextPart(textBoxStyle.BackgroundColor != null ? PrintDoc.Gdi.PenUtil.GetColor(textBoxStyle.BackgroundColor) ?? System.Windows.Media.Colors.Transparent : System.Windows.Media.Colors.Black) },
                Style = new Style { TextAlign = "center", VerticalAlign = "middle" }
            };
            return paragraph;
        }

        protected ContentItem CreateTextPart(System.Windows.Media.Color backgroundColor)
        {
            // The text colour is the inverse of the background, so the placeholder text contrasts
            // with it.
            var style = new Style { Color = ConvertColorToString(InvertColor(backgroundColor)) };
            var textPart = new TextPart
            {
                Text = @"Some Text Some Text Some Text Some Text Some Text Some Text Some Text Some Text Some Text Some Text Some Text Some Text Some Text Some Text Some Text Some Text Some Text Some Text Some Text Some Text Some Text Some Text",
                Style = style
            };
            return textPart;
        }


    }
}
