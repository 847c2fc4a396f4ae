/*
 * Lists the destinations that extracted text can be exported to.
 */
namespace CADConnect.Enums
{
    public enum ExportMode
    {
        CSV,
        Excel,
        BrilaRixPlus
    }
}
