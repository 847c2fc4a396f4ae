/*
 * Presents a dictionary, held by reference, as an IPropertyBean, so later changes to the
 * dictionary reach the criteria.
 */
using System.Collections.Generic;

namespace BrilaRix.Form
{
    public class DictionaryPropertyBean : IPropertyBean
    {
        private readonly Dictionary<string, object> _properties;

        public DictionaryPropertyBean(Dictionary<string, object> properties)
        {
            _properties = properties;
        }
        public object GetProperty(string name)
        {
            // A missing name and a name stored with null both give null.
            if (!_properties.ContainsKey(name))
            {
                return null;
            }
            return _properties[name];
        }
    }
}
