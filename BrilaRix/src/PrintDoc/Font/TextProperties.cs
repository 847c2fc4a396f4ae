using System.Windows;
using System.Windows.Media;

namespace BrilaRix.PrintDoc.Font
{
    /**
   * An object that describes characteristics applied to a span of text.
   */
    public class TextProperties : System.Windows.Media.TextFormatting.TextRunProperties
    {
        /// <summary>
        /// Background is white unless set, so a style colour must be applied to get a transparent
        /// or other fill.
        /// </summary>
        private Brush backgroundBrush =System.Windows.Media.Brushes.White;
        private System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.CurrentUICulture;
        /// <summary>
        /// Both em sizes are 0 until set, and WPF will not lay out runs with a zero size, so
        /// callers must set them.
        /// </summary>
        private double fontHintingEmSize = 0;
        private double fontRenderingEmSize = 0;
        private Brush foregroundBrush;
        private TextDecorationCollection textDecorations;
        private TextEffectCollection textEffects;
        private Typeface typeface;

        public double FontSizeInPt { get; set; }

        public override Brush BackgroundBrush => this.backgroundBrush;
        public override System.Globalization.CultureInfo CultureInfo => this.cultureInfo;
        public override double FontHintingEmSize => this.fontHintingEmSize;
        public override double FontRenderingEmSize => this.fontRenderingEmSize;
        public override Brush ForegroundBrush => this.foregroundBrush;
        public override TextDecorationCollection TextDecorations => this.textDecorations;
        public override TextEffectCollection TextEffects => this.textEffects;
        public override Typeface Typeface => this.typeface;
        private BaselineAlignment _baselineAlignment;

        public override BaselineAlignment BaselineAlignment => _baselineAlignment;

        public void SetBackgroundBrush(Brush value)
        {
            this.backgroundBrush = value;
        }

        public void SetCultureInfo(System.Globalization.CultureInfo cultureInfo)
        {
            this.cultureInfo = cultureInfo;
        }

        public void SetFontHintingEmSize(double fontHintingEmSize)
        {
            this.fontHintingEmSize = fontHintingEmSize;
        }

        /**
         * Sets value of 'fontRenderingEmSinze' property.<br>
         *
         * EM is a relative value – the height of a capital M in the nominal typeface design.
         * For example, if a font's em height were 12 pixels, and you wanted to draw text in
         * that typeface at 36point(48pixels), you would use 4.0(48px/12px) as the rendering size.
         * The font would be drawn at 36points.
         */

        public void SetFontRenderingEmSize(double fontRenderingEmSize)
        {
            this.fontRenderingEmSize = fontRenderingEmSize;
        }

        public void SetForegroundBrush(Brush brush)
        {
            foregroundBrush = brush;
        }

        public void SetTextDecorations(TextDecorationCollection textDecorations)
        {
            this.textDecorations = textDecorations;
        }

        public void SetTextEffects(TextEffectCollection textEffects)
        {
            this.textEffects = textEffects;
        }

        public void SetTypeface(Typeface typeface)
        {
            this.typeface = typeface;
        }

        public void SetBaselineAlignment(BaselineAlignment baselineAlignment)
        {
            _baselineAlignment = baselineAlignment;
        }
    }
}
