/*
 * Letter case, where upper is 0 and lower is 1.
 */
namespace BrilaRix.Runtime.Panmark.Model.General
{
    public enum CaseFlags
    {
        CASE_UPPER = 0,
        CASE_LOWER = 1
    }
}
