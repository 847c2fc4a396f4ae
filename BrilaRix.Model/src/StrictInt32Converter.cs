using System;
using Newtonsoft.Json;

/// <summary>
/// Reads JSON integers for int members and rejects null outright; the companion
/// FontSizeLoggingConverter accepts null for int? instead.
/// </summary>
public class StrictInt32Converter : JsonConverter
{
    public override bool CanConvert(Type objectType)
    {
        // Handle parsing of Int32 only
        return objectType == typeof(int);
    }

    public override object ReadJson(
        JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        // Log the raw value in the JSON file
        Console.WriteLine($"Raw fontSize value: {reader.Value}");

        // A null token cannot become an int, so it fails here with a named error instead of later
        // inside Convert.
        if (reader.TokenType == JsonToken.Null)
        {
            throw new JsonSerializationException("fontSize cannot be null.");
        }

        // Attempt to parse the value as Int32
        try
        {
            // Convert.ToInt32 rounds a fractional value (12.5 gives 12 under banker's rounding,
            // 13.5 gives 14) and parses numeric strings such as "12".
            return Convert.ToInt32(reader.Value);
        }
        catch (Exception ex)
        {
            throw new JsonSerializationException($"Error deserializing fontSize to Int32: {reader.Value}", ex);
        }
    }

    /// <summary>
    /// Writes the value unchanged, so output stays a plain JSON number.
    /// </summary>
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        writer.WriteValue(value);
    }
}
