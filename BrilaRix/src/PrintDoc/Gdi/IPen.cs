/*
 * A pen resource that exposes its line thickness.
 */
namespace BrilaRix.PrintDoc.Gdi
{
    public interface IPen : IGraphicResource
    {
        double Thickness { get; }
    }
}
