/*
 * Checksum schemes; None is -1, so Mod10 takes value 0.
 */
namespace BrilaRix.Model.LabelNs
{
	public enum ChecksumType
	{
		None = -1, 
		Mod10, 
		Mod11, 
		Mod16, 
		Mod43, 
		Mod103, 
		Code43, 
		TwoCode47, 
		Mod103Mod10
	}
}
