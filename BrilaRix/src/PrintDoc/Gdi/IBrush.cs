namespace BrilaRix.PrintDoc.Gdi
{
    /// <summary>
    /// A fill created by a canvas; like pens it is a graphic resource to dispose.
    /// </summary>
    public interface IBrush : IGraphicResource
    {
    }
}
