/*
 * Builds a preview Format or Label for one content item from a viewport size and a unit.
 */
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.Preview.Generators
{
    public interface IPreviewGenerator
    {
        Format GetFormat(ContentItem item, Size viewportSize, Unit unit);
        Label GetLabel(ContentItem item, Size viewportSize, Unit unit);
    }
}
