// Stand-in for the DevExpress.Mvvm enums of a UICommand's layout (DevExpress MVVM, not served here):
// where a dialog button sits, how an asynchronous command shows its progress, where its glyph is.
// The stand-in's dialog service records them only.
namespace DevExpress.Mvvm
{
    public enum DialogButtonAlignment
    {
        Right,
        Center,
        Left
    }

    public enum AsyncDisplayMode
    {
        None,
        Wait,
        WaitCancel
    }

    public enum GlyphAlignment
    {
        Left,
        Top,
        Right,
        Bottom
    }
}
