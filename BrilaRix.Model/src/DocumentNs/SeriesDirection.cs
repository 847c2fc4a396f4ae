/*
 * Series directions; TableSeriesInfo.Direction stores these as their member names through
 * StringEnumConverter.
 */
using Newtonsoft.Json;
using System;

namespace BrilaRix.Model.DocumentNs
{
	[Serializable]
	public enum SeriesDirection
	{
		[JsonProperty("RIGHT_BOTTOM")]
		RIGHT_BOTTOM,
		[JsonProperty("BOTTOM_RIGHT")]
		BOTTOM_RIGHT
	}
}
