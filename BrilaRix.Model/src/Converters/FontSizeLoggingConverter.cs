/*
 * A Json.NET converter for int and int? that prints the raw token value to the console before each
 * read. It returns null for a JSON null and otherwise converts with Convert.ToInt32. Any
 * conversion error is wrapped in a JsonSerializationException, and writing passes the value
 * through unchanged.
 */
using System;
using Newtonsoft.Json;

namespace BrilaRix.Model.Converters
{
    public class FontSizeLoggingConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Handle parsing of Int32 and nullable Int32
            return objectType == typeof(int) || objectType == typeof(int?);
        }

        public override object ReadJson(
            JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Log the raw value in the JSON file
            Console.WriteLine($"Raw fontSize value: {reader.Value}");

            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            // Attempt to parse the value as Int32
            try
            {
                // Convert.ToInt32 accepts a long or a numeric string such as "12" and rounds a
                // double, so 12.6 becomes 13, but the string "12.5" throws.
                return Convert.ToInt32(reader.Value);
            }
            catch (Exception ex)
            {
                throw new JsonSerializationException($"Error deserializing fontSize: {reader.Value}", ex);
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value);
        }
    }
}
