/*
 * Inverts another criterion, passing the transform delegate through both ways so the wrapped
 * criterion's values are still transformed.
 */
namespace BrilaRix.Form
{
    public class NotCriteria : ICriteria
    {
        private readonly ICriteria _baseCriteria;

        public NotCriteria(ICriteria baseCriteria)
        {
            _baseCriteria = baseCriteria;
        }

        public Transform TransformValuesDelegate
        {
            get { return _baseCriteria.TransformValuesDelegate; }
            set { _baseCriteria.TransformValuesDelegate = value; }
        }
        public bool IsActive(IPropertyBean propertyBean)
        {
            return !_baseCriteria.IsActive(propertyBean);
        }
    }
}
