/*
 * Alignment bit values, where A_NONE and A_STATIC share 0 and A_BOTH, 12, equals A_HCENTER plus
 * A_VCENTER.
 */
namespace BrilaRix.Runtime.Panmark.Model.General
{
    public enum Alignment
    {
        A_NONE = 0,
        A_STATIC = 0,
        A_TOP = 1,
        A_LEFT = 2,
        A_HCENTER = 4,
        A_VCENTER = 8,
        A_BOTH = 12,
        A_BOTTOM = 16,
        A_RIGHT = 32,
        A_DYNAMIC = 64
    }
}
