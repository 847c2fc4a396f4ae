using Newtonsoft.Json;
using System;

namespace BrilaRix.Model.Converters
{
	/// <summary>
	/// To convert between Units type and stored JSON string.
	/// </summary>
	/// <seealso cref="Newtonsoft.Json.JsonConverter" />
	public class UnitsEnumConverter : JsonConverter
	{
		/// <summary>
		/// Writes the JSON representation of the object.
		/// </summary>
		/// <param name="writer">The <see cref="T:Newtonsoft.Json.JsonWriter" /> to write to.</param>
		/// <param name="value">The value.</param>
		/// <param name="serializer">The calling serializer.</param>
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// Only inches and millimetres have a stored form.
			var code = (Unit)value;
			switch (code)
			{
				case Unit.Inches:
					writer.WriteValue("INCHES");
					break;
				case Unit.Millimeters:
					writer.WriteValue("MILLIMETERS");
					break;
				default:
					throw new Exception("Unknown Unit: " + code.ToString());

			}
		}

		/// <summary>
		/// Reads the JSON representation of the object.
		/// </summary>
		/// <param name="reader">The <see cref="T:Newtonsoft.Json.JsonReader" /> to read from.</param>
		/// <param name="objectType">Type of the object.</param>
		/// <param name="existingValue">The existing value of object being read.</param>
		/// <param name="serializer">The calling serializer.</param>
		/// <returns>The object value.</returns>
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			var value = (string)reader.Value;

			Unit? code = null;
			// Case-sensitive: "inches" is rejected and throws.
			if ("INCHES".Equals(value))
				code = Unit.Inches;
			else if ("MILLIMETERS".Equals(value))
				code = Unit.Millimeters;
			else
				throw new Exception("Unknown Unit: " + value);

			// Never null here, since unmatched text throws above.
			return code;
		}

		/// <summary>
		/// Tests for string, so attach by attribute.
		/// </summary>
		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(string);
		}
	}
}
