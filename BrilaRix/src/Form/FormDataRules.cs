/*
 * Answers rule queries from property definitions made by FormDataRulesBuilder. A property without
 * criteria offers all its defined values. A property with criteria offers the value ids of its
 * first criterion that is active for the bean. A property counts as enabled only when more than
 * one value is left.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrilaRix.Form
{
    public class FormDataRules : IFormDataRules
    {
        /// <summary>
        /// Keyed by property name; these are the builder's own dictionaries, shared with it rather
        /// than copied.
        /// </summary>
        private Dictionary<string, PropertyDef> _allProperties;
        private Dictionary<string, PropertyDef> _rootProperties;
        
        /// <summary>
        /// Leaves both dictionaries null, for subclasses to fill.
        /// </summary>
        protected FormDataRules() { }

        public FormDataRules(Dictionary<string, PropertyDef> allProperties, Dictionary<string, PropertyDef> rootProperties)
        {
            _allProperties = allProperties;
            _rootProperties = rootProperties;
        }

        public bool IsPropertyEnabled(string name, IPropertyBean bean)
        {
            List<object> values = GetValuesForProperty(name, bean);
            // A single value, no values, or no active criterion (null) all mean disabled.
            return values != null && values.Count > 1;
        }

        public List<object> GetValuesForProperty(string propertyName, IPropertyBean bean)
        {
            // An unknown name throws KeyNotFoundException.
            PropertyDef property = _allProperties[propertyName];
            if (property.DependencyPropertyValueMapping.Count == 0)
            {
                return new List<object>(property.Values.Select(x => x.Object));
            }

            // Criteria are tried in the order AddCriteria added them; the first active one
            // decides.
            foreach (KeyValuePair<ICriteria, object[]> item in property.DependencyPropertyValueMapping)
            {
                if (item.Key.IsActive(bean))
                {
                   return GetTransformedValues(property, item.Value);
                }
            }

            return null;
        }

        protected List<object> GetTransformedValues(PropertyDef property, IEnumerable<object> values)
        {
            List<object> result = new List<object>();
            foreach (object o in values)
            {
                // Null ids pass through: {1, null, 3} gives [object of 1, null, object of 3]; an
                // id without a defined value throws NullReferenceException at value.Object.
                if (o == null)
                {
                    result.Add(null);
                    continue;
                }
                int valueId = (int) o;
                PropertyValue value = property.Values.Find(x => x.Id == valueId);

                result.Add(value.Object);
            }
            return result;
        }

        public List<string> Validate(IPropertyBean bean)
        {
            return null;
        }

        public IEnumerable<string> GetRefreshDependencies(string property)
        {
            return GetRefreshDependencies(property, null);
        }

        /// <summary>
        /// Collects every property that depends on this one, directly or through others, so all of
        /// them get refreshed. A cycle ends because a name is recursed into only when it is first
        /// added to the set.
        /// </summary>
        protected IEnumerable<string> GetRefreshDependencies(string property, HashSet<string> result)
        {
            if (result == null)
            {
                result = new HashSet<string>();
            }
            // If B depends on A and C depends on B, asking for A adds B and then, by recursion, C,
            // giving {B, C}.
            foreach (PropertyDef prop in _allProperties.Values)
            {
                if (HasDependency(prop, property) && result.Add(prop.Name))
                {
                    GetRefreshDependencies(prop.Name, result);
                }
            }
            return result;
        }

        protected bool HasDependency(PropertyDef property, string dependency)
        {
            // Compares the parent's name ordinally and case-sensitively.
            return property.Dependencies.Any(dependencyDef => dependencyDef.Property.Name.Equals(dependency));
        }
    }
}
