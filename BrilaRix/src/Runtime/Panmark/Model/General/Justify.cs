/*
 * Justification values: left, center, right, top and bottom, numbered 0 to 4.
 */
namespace BrilaRix.Runtime.Panmark.Model.General
{
    public enum Justify
    {
        JTY_LEFT = 0,
        JTY_CENTER = 1,
        JTY_RIGHT = 2,
        JTY_TOP = 3,
        JTY_BOTTOM = 4
    }
}
