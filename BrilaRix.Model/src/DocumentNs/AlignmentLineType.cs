/*
 * The two orientations an alignment line can take.
 */
namespace BrilaRix.Model.DocumentNs
{
	public enum AlignmentLineType
	{
		HORIZONTAL, 
		VERTICAL
	}
}
