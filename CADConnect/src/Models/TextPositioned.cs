/*
 * The item type shown in the window's two lists, pairing a text with an integer position.
 */
namespace CADConnect.Models
{
    public class TextPositioned
    {
        public int Position { get; set; }
        public string Text { get; set; }
    }
}
