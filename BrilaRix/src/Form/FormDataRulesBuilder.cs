/*
 * Builds property definitions through chained calls and hands them to FormDataRules. A name must
 * be added with AddProperty before AddValue, AddDependency or AddCriteria use it, or the lookup
 * throws KeyNotFoundException. ToFormDataRules passes these same dictionaries, so later builder
 * calls also change rules already built.
 */
using System;
using System.Collections.Generic;

namespace BrilaRix.Form
{
    public class FormDataRulesBuilder
    {
        protected Dictionary<string, PropertyDef> AllProperties = new Dictionary<string, PropertyDef>();
        protected Dictionary<string, PropertyDef> RootProperties = new Dictionary<string, PropertyDef>();

        protected FormDataRulesBuilder AddProperty(PropertyDef property)
        {
            // A duplicate name makes Dictionary.Add throw ArgumentException; each property starts
            // as a root until AddDependency names a parent.
            AllProperties.Add(property.Name, property);
            RootProperties.Add(property.Name, property);
            return this;
        }

        public FormDataRulesBuilder AddProperty(string name)
        {
            PropertyDef propertyDef = new PropertyDef {Name = name};
            return AddProperty(propertyDef);
        }

        public FormDataRulesBuilder AddValue(string property, PropertyValue value)
        {
            AllProperties[property].Values.Add(value);
            return this;
        }

        public FormDataRulesBuilder AddDependency(string propertyName, params string[] dependsOn)
        {
            PropertyDef property = AllProperties[propertyName];
            foreach (string s in dependsOn)
            {
                PropertyDef parentProperty = AllProperties[s];
                property.AddDependency(new PropertyDependency {Property = parentProperty});
                // Removing again for later parents has no further effect; with an empty dependsOn
                // the property stays a root.
                RootProperties.Remove(propertyName);
            }
            return this;
        }

        public FormDataRulesBuilder AddCriteria(string propertyName, ICriteria criteria, params int[] values)
        {
            AllProperties[propertyName].AddCriteria(criteria, values);
            // A PropertyEqualCriteria rewrites its ids into value objects when this delegate is
            // set, so the referenced values must already be added; registering it a second time
            // throws, since its delegate can be set once only.
            criteria.TransformValuesDelegate = TransformValue;
            return this;
        }

        protected object TransformValue(string property, int value)
        {
            // Looks up the property the criterion tests: with value (2, "A4") on "Size", Size = 2
            // becomes Size = "A4"; an undefined id throws NullReferenceException.
            PropertyValue propertyValue = AllProperties[property].Values.Find(v => v.Id == value);
            return propertyValue.Object;
        }

        public IFormDataRules ToFormDataRules()
        {
            FormDataRules formDataRules = new FormDataRules(AllProperties, RootProperties);
            return formDataRules;   
        }
    }
}
