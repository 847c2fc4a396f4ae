/*
 * Two range orientations with fixed numeric values: Horizontal is 0 and Vertical is 1.
 */
using Newtonsoft.Json;
using System;

namespace BrilaRix.Model.DocumentNs
{
	[Serializable]
	public enum RangeDirection
	{
		[JsonProperty("HORIZONTAL")]
		Horizontal = 0,

		[JsonProperty("VERTICAL")]
		Vertical = 1
	}
}
