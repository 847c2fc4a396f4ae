/*
 * Rotation in quarter turns, where 0, 90, 180 and 270 degrees map to 0 to 3.
 */
namespace BrilaRix.Runtime.Panmark.Model.General
{
    public enum RotateFlags
    {
        ROTATE_0 = 0,
        ROTATE_90 = 1,
        ROTATE_180 = 2,
        ROTATE_270 = 3
    }
}
