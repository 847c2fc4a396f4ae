/*
 * Matches when each listed property of a bean equals its expected value. Values start as int ids
 * and become value objects once a transform delegate is set, whether they were added before or
 * after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrilaRix.Form
{
    public class PropertyEqualCriteria : ICriteria
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();
        private Transform _transformValue;

        public Transform TransformValuesDelegate
        {
            get
            {
                return _transformValue;
            }
            set
            {
                // A second assignment throws, so one criterion cannot be registered twice.
                if (_transformValue != null)
                {
                    throw new InvalidOperationException("TransformDelegate is already set");
                }
                _transformValue = value;
                TransformAllValues();
            }
        }

        protected void TransformAllValues()
        {
            if (_transformValue == null)
            {
                return;
            }

            // Keys are copied first so values can be written back inside the loop; null entries
            // stay null, and the others must still be boxed ints.
            List<string> k = new List<string>(_properties.Keys);
            foreach (string s in k)
            {
                object property = this._properties[s];
                if (property != null)
                {
                    property = _transformValue.Invoke(s, (int) property);
                    this._properties[s] = property;
                }
            }
        }

        public PropertyEqualCriteria Add(string propertyName, int valueId)
        {
            object value = valueId;
            if (TransformValuesDelegate != null)
            {
                value = TransformValuesDelegate.Invoke(propertyName, valueId);
            }

            // A repeated property name makes Dictionary.Add throw ArgumentException.
            _properties.Add(propertyName, value);
            return this;
        }

        public bool IsActive(IPropertyBean propertyBean)
        {
            // Starts true, so a criterion with no entries is active for any bean.
            bool isActive = true;
            foreach (KeyValuePair<string, object> pair in _properties)
            {
                string property = pair.Key;
                object value = pair.Value;

                object beanValue = propertyBean.GetProperty(property);
                // Equal values match, such as boxed 2 and 2. Two IEnumerable<object> sequences
                // with the same items in the same order also match, such as a List<object> and an
                // object[]. A property missing from the bean reads as null and matches only null.
                if (!Equals(beanValue, value))
                {
                    IEnumerable<object> valueEnumerable = value as IEnumerable<object>;
                    IEnumerable<object> beanValueEnumerable = beanValue as IEnumerable<object>;
                    bool sequenceEqual = valueEnumerable != null && beanValueEnumerable != null && valueEnumerable.SequenceEqual(beanValueEnumerable);
                    if (!sequenceEqual)
                    {
                        isActive = false;
                        break;
                    }
                }
            }

            return isActive;
        }

        /// <summary>
        /// Returns the live dictionary, so changes made through it affect later matching.
        /// </summary>
        public Dictionary<string, object> Values
        {
            get { return _properties; }
        }
    }
}
