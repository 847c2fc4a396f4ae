/*
 * Text wrap modes; these JSON names match the strings that WrapModeTypeEnumConverter writes and
 * reads.
 */
using Newtonsoft.Json;

namespace BrilaRix.Model
{
	public enum WrapMode
    {
        [JsonProperty("CHAR_WHAR")]
        CharWrap,

		[JsonProperty("WORD_WRAP")]
		WordWrap,

        [JsonProperty("NO_WRAP")]
		NoWrap
    }
}
