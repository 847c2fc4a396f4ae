/*
 * Scaling mode, where non-uniform is 0 and uniform is 1.
 */
namespace BrilaRix.Runtime.Panmark.Model.General
{
    public enum ScaleFlags
    {
        NON_UNIFORM = 0,
        UNIFORM = 1
    }
}
