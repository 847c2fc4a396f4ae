/*
 * Supplement barcode options: None is -1, TwoDigit is 0 and FiveDigit is 1.
 */
namespace BrilaRix.Model.LabelNs
{
	public enum SupplementSymbology
	{
		None = -1, 
		TwoDigit, 
		FiveDigit
	}
}
