/*
 * Declares an empty border type with no state and only a parameterless constructor.
 */
namespace BrilaRix.Runtime.Legacy.Metadata.Model
{
    public class CellBorder
    {
        public CellBorder()
        {
        }
    }
}
