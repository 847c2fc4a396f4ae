/*
 * Export states with no explicit values, so Update is 0 and None is 3.
 */
namespace BrilaRix.CommonUtils
{
    public enum XlsExportState
    {
        Update,
        Delete,
        New,
        None
    }
}
