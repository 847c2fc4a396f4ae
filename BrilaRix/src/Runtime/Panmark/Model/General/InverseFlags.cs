/*
 * Inverse setting, where off is 0 and on is 1.
 */
namespace BrilaRix.Runtime.Panmark.Model.General
{
    public enum InverseFlags
    {
        INVERSE_OFF = 0,
        INVERSE_ON = 1
    }
}
