/*
 * Holds a string in a mutable object; the constructor stores its argument as given, including
 * null.
 */
using System.Dynamic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

namespace BrilaRix.Model
{
    public class StringWrapper
    {
        public StringWrapper(string s)
        {
            StringValue = s;
        }

        public string StringValue { get; set; }
    }
}
