/*
 * Direction, where descending is 0 and ascending is 1.
 */
namespace BrilaRix.Runtime.Panmark.Model.General
{
    public enum DirectionFlags
    {
        DIRECTION_DESCENDING = 0,
        DIRECTION_ASCENDING = 1
    }
}
