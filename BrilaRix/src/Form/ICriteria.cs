/*
 * A rule that decides from a property bean whether it is active, and carries a Transform delegate.
 */
namespace BrilaRix.Form
{
    public interface ICriteria
    {
        Transform TransformValuesDelegate { get; set; }
        bool IsActive(IPropertyBean propertyBean);
    }
}
