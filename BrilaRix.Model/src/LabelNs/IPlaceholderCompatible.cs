/*
 * Requires four read-write strings (Title, PlaceholderDescriptor, Uid, RuntimeId) and a read-write
 * IsPlaceholder flag.
 */
using BrilaRix.Model.LabelNs;

namespace BrilaRix.Model.LabelNs
{
    public interface IPlaceholderCompatible
    {
        string Title { get; set; }
        string PlaceholderDescriptor { get; set; }
        bool IsPlaceholder { get; set; }
        string Uid { get; set; }
        string RuntimeId { get; set; }
    }
}
