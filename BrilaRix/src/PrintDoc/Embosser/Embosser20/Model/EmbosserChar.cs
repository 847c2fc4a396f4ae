/*
 * Holds one character to emboss, always read back upper-cased, with its font.
 */
using System;
using BrilaRix.PrintDoc.Embosser.Embosser20.Utils;

namespace BrilaRix.PrintDoc.Embosser.Embosser20.Model {
	class EmbosserChar {
		private char _c;
		public char Char {
			get { return Char.ToUpper(_c); }
			set { _c = value; }
		}

		public IEmbosserFont Font { get; set; }

	}
}
