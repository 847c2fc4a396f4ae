using BrilaRix.Model.LabelNs;
using Newtonsoft.Json;
using System;

namespace BrilaRix.Model.Converters
{
	/// <summary>
	/// To convert between PenPattern enum and stored JSON string.
	/// </summary>
	/// <seealso cref="BrilaRix.Model.LabelNs.PenPattern" />
	public class PenPatternEnumConverter : JsonConverter
	{
		/// <summary>
		/// Writes the JSON representation of the object.
		/// </summary>
		/// <param name="writer">The <see cref="T:Newtonsoft.Json.JsonWriter" /> to write to.</param>
		/// <param name="value">The value.</param>
		/// <param name="serializer">The calling serializer.</param>
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// Writes all four patterns as upper-case tokens; unknown values throw.
			var code = (PenPattern)value;
			switch (code)
			{
				case PenPattern.Dashed:
					writer.WriteValue("DASHED");
					break;
				case PenPattern.Dotted:
					writer.WriteValue("DOTTED");
					break;
				case PenPattern.Double:
					writer.WriteValue("DOUBLE");
					break;
				case PenPattern.Solid:
					writer.WriteValue("SOLID");
					break;
				default:
					throw new Exception("Unknown PenPattern: " + code.ToString());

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

			PenPattern? code = null;
			// Unlike the other enum converters, matching ignores case under the current culture,
			// so "dashed" is read too.
			if ("DASHED".Equals(value, StringComparison.CurrentCultureIgnoreCase))
				code = PenPattern.Dashed;
			else if ("DOTTED".Equals(value, StringComparison.CurrentCultureIgnoreCase))
				code = PenPattern.Dotted;
			else if ("DOUBLE".Equals(value, StringComparison.CurrentCultureIgnoreCase))
				code = PenPattern.Double;
			else if ("SOLID".Equals(value, StringComparison.CurrentCultureIgnoreCase))
				code = PenPattern.Solid;
			else
				throw new Exception("Unknown PenPattern: " + value);

			// Always a PenPattern value here; unknown or null input throws above.
			return code;
		}

		/// <summary>
		/// Tests for string, so the converter takes effect only when named by attribute.
		/// </summary>
		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(string);
		}
	}
}
