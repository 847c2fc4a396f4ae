using Newtonsoft.Json;
using System;

namespace BrilaRix.Model.Converters
{
    /// <summary>
    /// To convert between CutType type and stored JSON string.
    /// </summary>
    /// <seealso cref="Newtonsoft.Json.JsonConverter" />
    public class CutTypeEnumConverter : JsonConverter
    {
        /// <summary>
        /// Writes the JSON representation of the object.
        /// </summary>
        /// <param name="writer">The <see cref="T:Newtonsoft.Json.JsonWriter" /> to write to.</param>
        /// <param name="value">The value.</param>
        /// <param name="serializer">The calling serializer.</param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Only Butt and Die have a stored form; any other cast value throws rather than
            // writing something unreadable.
            CutType code = (CutType)value;
            switch (code)
            {
                case CutType.Butt:
                    // These upper-case tokens must match ReadJson exactly, because reading is
                    // case-sensitive.
                    writer.WriteValue("BUTT");
                    break;
                case CutType.Die:
                    writer.WriteValue("DIE");
                    break;
                default:
                    throw new Exception("Unknown CutType: " + code.ToString());
            }
        }

        /// <summary>
        /// Reads the JSON representation of the object.
        /// </summary>
        /// <param name="reader">The <see cref="T:Newtonsoft.Json.JsonReader" /> to read from.</param>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="existingValue">The existing value of object being read.</param>
        /// <param name="serializer">The calling serializer.</param>
        /// <returns>
        /// The object value.
        /// </returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Expects a string token; a non-string token makes this cast throw.
            var value = (string)reader.Value;

            CutType? code = null;
            // An ordinal, case-sensitive match, so "butt" fails; a null value falls through to the
            // exception.
            if ("BUTT".Equals(value))
                code = CutType.Butt;
            else if ("DIE".Equals(value))
                code = CutType.Die;
            else
                throw new Exception("Unknown CutType: " + value);

            // The result is boxed as a CutType value, never null, since every other path throws.
            return code;
        }

        /// <summary>
        /// Tests for string, not CutType, so the converter only applies where it is named
        /// explicitly by attribute.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }
    }

}
