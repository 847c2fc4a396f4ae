/*
 * Active when any wrapped criterion is active, stopping at the first match; with no wrapped
 * criteria it is never active.
 */
using System.Collections.Generic;
using System.Linq;

namespace BrilaRix.Form
{
    public class OrCriteria : ICriteria
    {
        private readonly IEnumerable<ICriteria> _baseCriteria;

        public OrCriteria(params ICriteria[] baseCriteria)
        {
            _baseCriteria = baseCriteria;
        }

        /// <summary>
        /// The sequence is stored as given, so a lazy one is enumerated again on each IsActive call
        /// and each delegate assignment.
        /// </summary>
        public OrCriteria(IEnumerable<ICriteria> baseCriteria)
        {
            _baseCriteria = baseCriteria;
        }

        public Transform TransformValuesDelegate
        {
            get { return null; }
            // Reading the property gives null; assigning it passes the delegate to each child.
            set
            {
                foreach (ICriteria criteria in _baseCriteria)
                {
                    criteria.TransformValuesDelegate = value;
                }
            }
        }
        public bool IsActive(IPropertyBean propertyBean)
        {
            return _baseCriteria.Any(criteria => criteria.IsActive(propertyBean));
        }
    }
}
