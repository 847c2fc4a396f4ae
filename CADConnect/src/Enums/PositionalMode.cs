/*
 * Chooses whether positional sorting groups text by column or by row.
 */
namespace CADConnect.Enums
{
    public enum PositionalMode
    {
        ByColumn,
        ByRow
    }
}
