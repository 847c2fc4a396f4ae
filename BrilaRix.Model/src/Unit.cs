using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BrilaRix.Model
{
	/// <summary>
	/// Unit type.
	/// </summary>
	[Serializable]
	public enum Unit
	{
		/// <summary>
		/// The inches.
		/// </summary>
		[Description("Inches")]
		[JsonProperty("INCHES")]
		Inches,

		/// <summary>
		/// The millimeters.
		/// </summary>
		[Description("Millimeters")]
		[JsonProperty("MILLIMETERS")]
		Millimeters
	}
}
