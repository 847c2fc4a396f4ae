/*
 * Format dimension kinds: label, radius, repeat, margin and page, numbered 0 to 4.
 */
namespace BrilaRix.Runtime.Panmark.Model.General
{
    public enum FormatDimm
    {
        FD_LABEL = 0,
        FD_RADIUS = 1,
        FD_REPEAT = 2,
        FD_MARGIN = 3,
        FD_PAGE = 4
    }
}
