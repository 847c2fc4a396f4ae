/*
 * Three wide-to-narrow bar width ratios: 2:1, 3:1 and 5:2.
 */
namespace BrilaRix.Model.LabelNs
{
	public enum BarRatio
	{
		TwoWideToOneNarrow, 
		ThreeWideToOneNarrow, 
		FiveWideToTwoNarrow
	}
}
