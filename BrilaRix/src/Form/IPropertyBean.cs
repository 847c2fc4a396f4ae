/*
 * Read access to an object's properties by name, with each value returned as object.
 */
namespace BrilaRix.Form
{
    public interface IPropertyBean
    {
        object GetProperty(string name);
    }
}
