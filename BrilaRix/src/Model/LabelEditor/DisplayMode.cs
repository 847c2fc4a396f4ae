/*
 * Label editor modes, where Edit is 0 and PrintMode is 1.
 */
namespace BrilaRix.Model.LabelEditor
{
    public enum DisplayMode
    {
        Edit,
        PrintMode
    }
}
