/*
 * A criterion whose IsActive is true for any bean, which it never reads.
 */
namespace BrilaRix.Form
{
    internal class AlwaysTrueCriteria : ICriteria
    {
        public Transform TransformValuesDelegate { get; set; }

        public bool IsActive(IPropertyBean propertyBean)
        {
            return true;
        }
    }
}
