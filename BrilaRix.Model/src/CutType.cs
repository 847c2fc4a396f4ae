using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace BrilaRix.Model
{
	/// <summary>
	/// Cut type.
	/// </summary>
	[Serializable]
	public enum CutType
	{
		/// <summary>
		/// The butt.
		/// </summary>
		[Description("Butt")]
		[JsonProperty("BUTT")]
		Butt,

		/// <summary>
		/// The die.
		/// </summary>
		[Description("Die")]
		[JsonProperty("DIE")]
		Die
	}
}
