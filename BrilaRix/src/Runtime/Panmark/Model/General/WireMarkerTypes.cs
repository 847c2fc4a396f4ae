/*
 * Wire marker kinds, where text is 0 and series is 1.
 */
namespace BrilaRix.Runtime.Panmark.Model.General
{
    public enum WireMarkerTypes
    {
        WMRK_TEXT = 0,
        WMRK_SERIES = 1
    }
}
