using Newtonsoft.Json;
using System;

namespace BrilaRix.Model.Converters
{
	/// <summary>
	/// To convert between WrapMode type and stored JSON string.
	/// </summary>
	/// <seealso cref="Newtonsoft.Json.JsonConverter" />
	public class WrapModeTypeEnumConverter : JsonConverter
	{
		/// <summary>
		/// Writes the JSON representation of the object.
		/// </summary>
		/// <param name="writer">The <see cref="T:Newtonsoft.Json.JsonWriter" /> to write to.</param>
		/// <param name="value">The value.</param>
		/// <param name="serializer">The calling serializer.</param>
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			WrapMode code = (WrapMode)value;
			switch (code)
			{
				case WrapMode.CharWrap:
					// The stored token is spelled CHAR_WHAR; ReadJson and the enum attribute use
					// the same text, so changing one breaks reading stored data.
					writer.WriteValue("CHAR_WHAR");
					break;
				case WrapMode.WordWrap:
					writer.WriteValue("WORD_WRAP");
					break;
				case WrapMode.NoWrap:
					writer.WriteValue("NO_WRAP");
					break;
				default:
					throw new Exception("Unknown WrapMode: " + code.ToString());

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

			WrapMode? code = null;
			// Must match the write token above exactly, with the same case and spelling.
			if ("CHAR_WHAR".Equals(value))
				code = WrapMode.CharWrap;
			else if ("NO_WRAP".Equals(value))
				code = WrapMode.NoWrap;
			else if ("WORD_WRAP".Equals(value))
				code = WrapMode.WordWrap;
			else
				throw new Exception("Unknown WrapMode: " + value);

			// A non-null WrapMode, because other input throws.
			return code;
		}

		/// <summary>
		/// Tests for string, so apply by attribute.
		/// </summary>
		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(string);
		}
	}
}
