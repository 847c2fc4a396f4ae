using Newtonsoft.Json;
using System;
using System.Net;
using Newtonsoft.Json.Linq;

namespace BrilaRix.Model.Converters
{
	/// <summary>
	/// Converts html characters to ascii friendly characters
	/// </summary>
	public class HtmlSafeConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// Encoding runs first so the entity text added below is not itself re-encoded.
			var html = WebUtility.HtmlEncode(value.ToString());

			// strip out characters we shouldn't need
			html = html.Replace("\r", "");

			// replace line feeds with html
			html = html.Replace("\n", "&#10;");

			// Tabs become entities too; ReadJson has no step for them, and HtmlDecode restores
			// them.
			html = html.Replace("\t", "&#9;");

			// replace back slashes
			html = html.Replace("\\", "&#92;");

			// Carriage returns are dropped, so CRLF text comes back as LF only.
			writer.WriteValue(html);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// A null token would make the Replace calls below throw.
			var html = JToken.Load(reader).Value<string>();
			if (html == null)
				return null;

			// The backslash entity is undone before decoding; HtmlDecode would also give the same
			// character.
			html = html.Replace("&#92;", "\\");
			html = html.Replace("\v", "");

			return WebUtility.HtmlDecode(html);
		}

		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(string);
		}
	}
}
