/*
 * Reuses the textbox preview generator unchanged for circle textboxes.
 */
namespace BrilaRix.Preview.Generators
{
    internal class CircleTextboxPreviewGenerator : TextboxPreviewGenerator
    {
    }
}
