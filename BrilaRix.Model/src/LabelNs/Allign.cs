/*
 * Three alignment choices; Center is value 0, so it is the default.
 */
namespace BrilaRix.Model.LabelNs
{
	public enum Allign
	{
		Center, 
		Left, 
		Right
	}
}
