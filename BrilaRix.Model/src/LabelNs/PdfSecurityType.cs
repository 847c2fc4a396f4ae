/*
 * PDF security levels; None is -1, so Level1 holds value 0.
 */
namespace BrilaRix.Model.LabelNs
{
	public enum PdfSecurityType
	{
		None = -1, 
		Level1, 
		Level2, 
		Level3, 
		Level4, 
		Level5, 
		Level6, 
		Level7
	}
}
