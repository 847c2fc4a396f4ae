/*
 * Print type codes: dot matrix, laser and thermal, then PT_PTR1 and PT_PTR2, numbered 0 to 4.
 */
namespace BrilaRix.Runtime.Panmark.Model.General
{
    public enum PrintType
    {
        PT_DOTMATRIX = 0,
        PT_LASER = 1,
        PT_THERMAL = 2,
        PT_PTR1 = 3,
        PT_PTR2 = 4
    }
}
