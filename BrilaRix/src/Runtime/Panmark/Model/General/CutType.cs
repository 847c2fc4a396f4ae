/*
 * Cut types, where a butt cut is 0 and a die cut is 1.
 */
namespace BrilaRix.Runtime.Panmark.Model.General
{
    public enum CutType
    {
        CT_BUTT = 0,
        CT_DIE = 1
    }
}
