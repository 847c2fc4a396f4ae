using BrilaRix.Model;

using System.Windows.Media.TextFormatting;

namespace BrilaRix.PrintDoc.Font
{
    /**
     * End of line content block contains an end of line position inside.
     */
    public class EndOfLineBlock : RenderingBlock
    {
        /// <summary>
        /// The default is an empty rectangle at the origin; only its height usually matters for
        /// advancing lines.
        /// </summary>
        public EndOfLineBlock(System.Windows.Rect rect = new System.Windows.Rect())
        {
            Bounds = rect;
        }

        public override void Draw() { }

        public override void Dispose() { }
    }
}
