/*
 * Numbered from 1, so default(DatabaseProvider) is 0 and matches no named member.
 */
namespace BrilaRix.Model.Wizard
{
    public enum DatabaseProvider
    {
        SqlServer=1,
        Oracle=2,
        Access=3
    }
}
