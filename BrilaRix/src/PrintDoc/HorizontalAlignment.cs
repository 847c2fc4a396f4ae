/*
 * Left, Center and Right are 0 to 2, and Default is an alias with the same value as Center, 1.
 */
namespace BrilaRix.PrintDoc
{
    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right,
        Default = Center
    }
}
