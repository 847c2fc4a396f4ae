using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BrilaRix.Model
{
	/// <summary>
	/// Label size constraints enumerator.
	/// </summary>
	[Serializable]
	public enum RestrictionLengthType
	{
		/// <summary>
		/// The unrestricted.
		/// </summary>
		[XmlEnum("unrestricted")]
		[Description("Unrestricted")]
		[JsonProperty("UNRESTRICTED")]
		Unrestricted,

		/// <summary>
		/// The fixed.
		/// </summary>
		[XmlEnum("fixed")]
		[Description("Fixed")]
		[JsonProperty("FIXED")]
		Fixed,

		/// <summary>
		/// The max.
		/// </summary>
		[XmlEnum("max")]
		[Description("Max")]
		[JsonProperty("MAX")]
		Max,

		/// <summary>
		/// The min.
		/// </summary>
		[XmlEnum("min")]
		[Description("Min")]
		[JsonProperty("MIN")]
		Min
	}

}
