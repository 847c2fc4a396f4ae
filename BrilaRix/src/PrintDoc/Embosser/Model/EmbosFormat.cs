/*
 * Carries the layout measures shared by both builders. Offsets, label size and character and line
 * metrics are held as doubles whose units depend on the builder. EmbosPrintBuilder gets whole
 * units in the transformer's unit mode, while Embos400PrintBuilder gets millimetres that it
 * rescales into steps.
 */
namespace BrilaRix.PrintDoc.Embosser.Model
{
    public class EmbosFormat
    {
        public const int FontNormal = 0;
        public const int FontOcr = 1;

        public const int Spacing07 = 7;
        public const int Spacing10 = 10;

        /// <summary>
        /// The transformer always sets 1, the same value as FontOcr. EmbosPrintBuilder writes this
        /// digit first in each line command.
        /// </summary>
        public int Font { get; set; }
        public int Spacing { get; set; }
        public double LeftOffset { get; set; }
        /// <summary>
        /// Used by both builders. Right and top offsets are set only on the 400-series path.
        /// </summary>
        public double BottomOffset { get; set; }

        public double RightOffset { get; set; }
        public double TopOffset { get; set; }

        public double Width { get; set; }
        public double Height { get; set; }
        public double CharWidth { get; set; }
        public double CharHeight { get; set; }
        public double LineHeight { get; set; }
    }
}
