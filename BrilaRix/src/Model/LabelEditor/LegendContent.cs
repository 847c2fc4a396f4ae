/*
 * Legend content choices, where Different is 0 and Same is 1.
 */
namespace BrilaRix.Model.LabelEditor
{
    public enum LegendContent
    {
        Different,
        Same
    }
}
