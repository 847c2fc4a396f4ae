/*
 * A colour held as red, green and blue components in double fields.
 */
namespace BrilaRix.PrintDoc.Utils
{
    public struct Rgb
    {
        public double r;
        public double g;
        public double b;
    }
}
