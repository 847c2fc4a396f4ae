/*
 * Chooses how imported text entities are ordered before their text is returned.
 */
namespace CADConnect.Enums
{
    public enum TextSortMode
    {
        Alphabetic,
        TimeStamp,
        OrderSelected,
        Positional
    }
}
