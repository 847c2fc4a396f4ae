/*
 * Matches when one property equals any of several value ids, by wrapping one PropertyEqualCriteria
 * per id in an OrCriteria. SetValues must run before IsActive or before a delegate is assigned,
 * since both use the base criterion.
 */
using System.Collections.Generic;

namespace BrilaRix.Form
{
    public class InCriteria : ICriteria
    {
        private ICriteria _baseCriteria;
        private readonly string _propertyName;

        public InCriteria(string propertyName)
        {
            _propertyName = propertyName;
        }

        public Transform TransformValuesDelegate
        {
            get { return null;  }
            set
            {
                _baseCriteria.TransformValuesDelegate = value;
            }
        }
        public InCriteria SetValues(params int[] values)
        {
            List<ICriteria> result = new List<ICriteria>();
            foreach (int value in values)
            {
                result.Add(new PropertyEqualCriteria().Add(_propertyName, value));
            }

            // Calling SetValues again replaces the earlier ids; with no ids the OrCriteria is
            // never active.
            _baseCriteria = new OrCriteria(result);
            return this;
        }

        public bool IsActive(IPropertyBean propertyBean)
        {
            return _baseCriteria.IsActive(propertyBean);
        }
    }
}
