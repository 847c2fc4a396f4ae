/*
 * Holds one form property: its name, its defined values, the properties it depends on, and the
 * criteria that choose which value ids it offers.
 */
using System.Collections.Generic;
using BrilaRix.CommonUtils;

namespace BrilaRix.Form
{
    public class PropertyDef
    {
        public PropertyDef()
        {
            Values = new List<PropertyValue>();
            DependencyPropertyValueMapping = new List<KeyValuePair<ICriteria, object[]>>();
            Dependencies = new HashSet<PropertyDependency>();
        }

        public string Name { get; set; }

        public HashSet<PropertyDependency> Dependencies { get; private set; }
        public List<PropertyValue> Values { get; private set; }

        public List<KeyValuePair<ICriteria, object[]>> DependencyPropertyValueMapping { get; private set; }

        public void AddDependency(PropertyDependency dependency)
        {
            if (Dependencies == null)
            {
                Dependencies = new HashSet<PropertyDependency>();
            }
            bool success = Dependencies.Add(dependency);
            // The set's Add result is passed to DebugUtil's Assert, so an equal dependency added
            // twice reaches it as false.
            DebugUtil.GetInstance().Assert(success);
        }

        public void AddCriteria(ICriteria criteria, int[] values)
        {
            DebugUtil.GetInstance().Assert(values != null);
            // Ids are boxed into an object[] because the mapping stores objects, and FormDataRules
            // casts them back to int; list order sets which criterion wins.
            object[] resultValues = new object[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                resultValues[i] = values[i];
            }

            DependencyPropertyValueMapping.Add(new KeyValuePair<ICriteria, object[]>(criteria, resultValues));
        }
    }
}
