/*
 * Contract for items that carry a string Uid and a settable RefCount.
 */
namespace BrilaRix.Model
{
	public interface IReferenceableItem
	{
		string Uid { get; set; }

		int RefCount { get; set; }
	}
}
