/*
 * Rendering block whose drawing and disposal are supplied as delegates; either call does nothing
 * while its delegate is unset.
 */
using System;

namespace BrilaRix.PrintDoc
{
    class DelegatedRenderingBlock : RenderingBlock
    {
        public Action DrawDelegate { get; set; }

        public Action DisposeDelegate { get; set; }

        public override void Draw()
        {
            if (DrawDelegate != null)
            {
                DrawDelegate();
            }
        }

        public override void Dispose()
        {
            if (DisposeDelegate != null)
            {
                DisposeDelegate();
            }
        }
    }
}
