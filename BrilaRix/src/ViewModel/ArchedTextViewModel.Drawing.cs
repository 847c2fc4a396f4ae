namespace BrilaRix.ViewModel {
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using BrilaRix.Model.LabelNs;
using Font = System.Drawing.Font;

public partial class ArchedTextViewModel {

    /// <summary>
    /// Draws the text along a circle around center on a transparent canvas twice center's size and
    /// gives it as PNG bytes. The font size makes the circle and the letters fit the canvas; the
    /// circle's radius is the font size times RadiusToFontSizeRatio. The letters start at
    /// StartAngle (degrees, 0 at the top) and each takes the arc of its width times Spacing:
    /// clockwise on the outside, or, with InvertText, counter-clockwise on the inside, read from
    /// below.
    /// </summary>
    private byte[] DrawCurvedTextAsBytes(System.Drawing.Point center) {
        int width = center.X * 2;
        int height = center.Y * 2;
        string text = ManagedObject.Text ?? string.Empty;
        float ratio = ManagedObject.RadiusToFontSizeRatio > 0 ? ManagedObject.RadiusToFontSizeRatio : 1f;
        float fontSize = Math.Max(1f, (Math.Min(center.X, center.Y) - 2) / (ratio + 1));
        float radius = fontSize * ratio;
        float spacing = ManagedObject.Spacing > 0 ? ManagedObject.Spacing : 1f;

        FontStyle style = FontStyle.Regular;
        TextStyle textStyle = ManagedObject.TextStyle;
        if (textStyle != null) {
            if (textStyle.IsBold) style |= FontStyle.Bold;
            if (textStyle.IsItalic) style |= FontStyle.Italic;
            if (textStyle.IsUnderlined) style |= FontStyle.Underline;
        }

        using (var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb))
        using (Graphics graphics = Graphics.FromImage(bitmap))
        using (var font = new Font(string.IsNullOrEmpty(ManagedObject.Font) ? "Arial" : ManagedObject.Font, fontSize, style, GraphicsUnit.Pixel))
        using (var brush = new SolidBrush(ConvertToDrawingColor(ManagedObject.TextColor))) {
            graphics.Clear(System.Drawing.Color.Transparent);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.TextRenderingHint = TextRenderingHint.AntiAlias;

            float[] widths = GetCharacterWidths(graphics, text, font).ToArray();
            bool invert = ManagedObject.InvertText;
            double angle = ManagedObject.StartAngle;
            for (int i = 0; i < text.Length; i++) {
                double arc = widths[i] * spacing / radius * 180 / Math.PI;
                double middle = invert ? angle - arc / 2 : angle + arc / 2;
                graphics.ResetTransform();
                graphics.TranslateTransform(center.X, center.Y);
                graphics.RotateTransform((float)middle);
                // Outside, the letter stands on the circle; inside, it hangs from it.
                float y = invert ? radius : -radius - fontSize;
                graphics.DrawString(text[i].ToString(), font, brush, -widths[i] / 2, y, StringFormat.GenericTypographic);
                angle = invert ? angle - arc : angle + arc;
            }

            using (var stream = new MemoryStream()) {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}

}
