/*
 * Flip bits, where vertical is 1, horizontal is 2 and FLIP_BOTH, 3, combines them.
 */
namespace BrilaRix.Runtime.Panmark.Model.General
{
    public enum FlipFlags
    {
        FLIP_NONE = 0,
        FLIP_VERTICAL = 1,
        FLIP_HORIZONTAL = 2,
        FLIP_BOTH = 3
    }
}
