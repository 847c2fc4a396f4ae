/*
 * A colour held as hue, saturation and value in double fields.
 */
namespace BrilaRix.PrintDoc.Utils
{
    public struct Hsv
    {
        public double h;
        public double s;
        public double v;
    }
}
