using System;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json;

namespace BrilaRix.Model.Converters
{
	/// <summary>
	/// Converts a single value in an array to JSON collection node, and will convert JSON nodes to a collection
	/// </summary>
	/// <remarks>
	/// Specifically using <see cref="List{T}" />
	/// </remarks>
	/// <typeparam name="T">Any value</typeparam>
	public class SingleValueArrayConverter<T> : JsonConverter
	{
		/// <summary>
		/// Expects an IList of strings whatever T is; each line is encoded the same way as in
		/// HtmlSafeConverter, except newlines.
		/// </summary>
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			IList<string> lines = new List<string>();
			foreach (var line in (IList<string>)value)
			{
				var newLine = WebUtility.HtmlEncode(line);

				// strip out characters we shouldn't need
				newLine = newLine.Replace("\r", "");

				// replace back slashes
				newLine = newLine.Replace("\\", "&#92;");

				lines.Add(newLine);
			}

			serializer.Serialize(writer, lines);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// If the token is neither object nor array, this plain object stays and the cast below
			// throws.
			object items = new object();

			if (reader.TokenType == JsonToken.StartObject)
			{
				// A lone object is wrapped in a one-item list, so single values and arrays read
				// alike.
				T instance = (T)serializer.Deserialize(reader, typeof(T));
				items = new List<T>() { instance };
			}
			else if (reader.TokenType == JsonToken.StartArray)
			{
				items = serializer.Deserialize(reader, objectType);
			}

			IList<string> lines = new List<string>();
			// Both branches must produce string lists; another T fails this cast.
			foreach (var item in (IList<string>)items)
			{
				// decode previous encoding first, before our manual encoding process
				var decoded = WebUtility.HtmlDecode(item.Replace("&#92;", "\\"));

				lines.Add(decoded);
			}

			// Always returns a List of strings with encoding undone; carriage returns dropped on
			// write do not come back.
			return lines;
		}

		/// <summary>
		/// Accepts any type, so it must only be applied by explicit attribute.
		/// </summary>
		public override bool CanConvert(Type objectType)
		{
			return true;
		}
	}
}
