/*
 * A mutable pair of a string key and a string value. Both start null, and nothing validates them.
 */
using System.Dynamic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.CodeDom.Compiler;
using BrilaRix.Model.Converters;

namespace BrilaRix.Model
{
    public class GenericKeyValue
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
