/*
 * Sizing bits, where width is 1, height is 2 and S_BOTH, 3, combines them.
 */
namespace BrilaRix.Runtime.Panmark.Model.General
{
    public enum Sizing
    {
        S_WIDTH = 1,
        S_HEIGHT = 2,
        S_BOTH = 3
    }
}
