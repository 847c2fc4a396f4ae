/*
 * Arched-text preview generator that adds nothing to its ImagePreviewGenerator base; the
 * constructor is empty.
 */
namespace BrilaRix.Preview.Generators
{
    class ArchedTextPreviewGenerator : ImagePreviewGenerator
    {
        public ArchedTextPreviewGenerator()
        {
        }
    }
}
