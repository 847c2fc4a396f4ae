/*
 * One choice of a form property: criteria and mappings refer to its Id, rules hand out its Object,
 * and DisplayString holds its text.
 */
using System;

namespace BrilaRix.Form
{
    public class PropertyValue
    {
        public int Id { get; set; }
        public object Object { get; set; }
        public string DisplayString { get; set; }

        public PropertyValue()
        {
        }

        public PropertyValue(int id, object o, string displayString)
        {
            Id = id;
            Object = o;
            DisplayString = displayString;
        }
    }
}
