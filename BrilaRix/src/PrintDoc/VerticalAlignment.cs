/*
 * Vertical placement, where Top is 0, Middle is 1 and Bottom is 2.
 */
namespace BrilaRix.PrintDoc
{
    public enum VerticalAlignment
    {
        Top,
        Middle,
        Bottom
    }
}
