/*
 * Date-time value status, where Valid is 0, Invalid is 1 and Null is 2.
 */
namespace BrilaRix.Runtime.Panmark.Archive
{
    public enum OleDateTimeStatus
    {
        Valid = 0,
        Invalid = 1,
        Null = 2
    }
}
