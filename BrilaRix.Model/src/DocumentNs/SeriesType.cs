/*
 * Four series numbering kinds; each Description gives the display text, so CHAR shows as Alpha.
 */
using System;
using System.ComponentModel;

namespace BrilaRix.Model.DocumentNs
{
	[Serializable]
	public enum SeriesType
	{
		[Description("Alpha")]
		CHAR, 

		[Description("Decimal")]
		DECIMAL,

		[Description("Octal")]
		OCTAL,

		[Description("Hexadecimal")]
		HEX
	}
}
