/*
 * Currency value status, where Valid is 0, Invalid is 1 and Null is 2.
 */
namespace BrilaRix.Runtime.Panmark.Archive
{
    public enum OleCurrencyStatus
    {
        Valid = 0,
        Invalid,
        Null
    }
}
