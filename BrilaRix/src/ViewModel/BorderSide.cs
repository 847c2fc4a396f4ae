/*
 * Border sides, with None first, followed by the four edges and the horizontal and vertical centre
 * lines.
 */
namespace BrilaRix.ViewModel
{
    public enum BorderSide
    {
        None,
        Left,
        Top,
        Right,
        Bottom,
        HCenter,
        VCenter
    }
}
