/*
 * Vertical textbox preview generator that only calls the TextboxPreviewGenerator base constructor.
 */
namespace BrilaRix.Preview.Generators
{
    class VerticalTextboxPreviewGenerator : TextboxPreviewGenerator
    {
        public VerticalTextboxPreviewGenerator() : base()
        {
        }
    }
}
