/*
 * Caption placement; Bottom is value 0, so it is the default.
 */
namespace BrilaRix.Model.LabelNs
{
	public enum CaptionPosition
	{
        Bottom,
        Top
    }
}
