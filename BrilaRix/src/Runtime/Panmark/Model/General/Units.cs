/*
 * Length units, where inches is 0, millimeters is 1 and centimeters is 2.
 */
namespace BrilaRix.Runtime.Panmark.Model.General
{
    public enum Units
    {
        INCHES = 0,
        MILLIMETERS = 1,
        CENTIMETERS = 2
    }
}
