/*
 * None is 0 and FiveByFive is 5, and no other values are named.
 */
namespace BrilaRix.Model.LabelNs
{
    public enum Grouping
    {
        None
        ,
        FiveByFive = 5
    };
}
