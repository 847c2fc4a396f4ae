/*
 * Form rules keyed by property name: whether a property is enabled, its allowed values, validation
 * messages for a bean, and the properties tied to one for refresh.
 */
using System.Collections.Generic;

namespace BrilaRix.Form
{
    public interface IFormDataRules
    {
        bool IsPropertyEnabled(string name, IPropertyBean bean);
        List<object> GetValuesForProperty(string propertyName, IPropertyBean bean);
        List<string> Validate(IPropertyBean bean);
        IEnumerable<string> GetRefreshDependencies(string property);
    }
}
