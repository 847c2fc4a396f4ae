using Newtonsoft.Json;
using System;

namespace BrilaRix.Model.Converters
{
	/// <summary>
	/// To convert between RestrictionLengthType type and stored JSON string.
	/// </summary>
	/// <seealso cref="Newtonsoft.Json.JsonConverter" />
	public class RestrictionLengthTypeEnumConverter : JsonConverter
	{
		/// <summary>
		/// Writes the JSON representation of the object.
		/// </summary>
		/// <param name="writer">The <see cref="T:Newtonsoft.Json.JsonWriter" /> to write to.</param>
		/// <param name="value">The value.</param>
		/// <param name="serializer">The calling serializer.</param>
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// Each member maps to one upper-case token that must stay in step with ReadJson.
			var code = (RestrictionLengthType)value;
			switch (code)
			{
				case RestrictionLengthType.Unrestricted:
					writer.WriteValue("UNRESTRICTED");
					break;
				case RestrictionLengthType.Fixed:
					writer.WriteValue("FIXED");
					break;
				case RestrictionLengthType.Max:
					writer.WriteValue("MAX");
					break;
				case RestrictionLengthType.Min:
					writer.WriteValue("MIN");
					break;
				default:
					throw new Exception("Unknown RestrictionLengthType: " + code.ToString());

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

			RestrictionLengthType? code = null;
			// An exact, case-sensitive match; "max" or a null value throws.
			if ("UNRESTRICTED".Equals(value))
				code = RestrictionLengthType.Unrestricted;
			else if ("FIXED".Equals(value))
				code = RestrictionLengthType.Fixed;
			else if ("MAX".Equals(value))
				code = RestrictionLengthType.Max;
			else if ("MIN".Equals(value))
				code = RestrictionLengthType.Min;
			else
				throw new Exception("Unknown RestrictionLengthType: " + value);

			// Boxed RestrictionLengthType; never null because other input throws.
			return code;
		}

		/// <summary>
		/// Tests for string, so use by explicit attribute is required.
		/// </summary>
		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(string);
		}
	}
}
