/*
 * Protection setting, where PR_NO is 0 and PR_YES is 1.
 */
namespace BrilaRix.Runtime.Panmark.Model.General
{
    public enum ProtectType
    {
        PR_NO = 0,
        PR_YES = 1
    }
}
