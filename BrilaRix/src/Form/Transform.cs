/*
 * Delegate that maps a property name and an integer to an object value.
 */
namespace BrilaRix.Form
{
    public delegate object Transform(string propertyName, int value);
}
