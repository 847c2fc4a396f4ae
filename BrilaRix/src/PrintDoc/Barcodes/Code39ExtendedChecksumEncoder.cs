using System.Text;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.PrintDoc.Barcodes
{
	/// <summary>
	/// Mod 43 checksum for Code 39 Full ASCII: every character outside the 43-character set is
	/// written as a shift character ($, %, / or +) and a letter, and the check character is taken
	/// over that encoded form. "a" encodes as "+A", so the sum is 41 + 10 = 51, 51 mod 43 = 8.
	/// </summary>
	public class Code39ExtendedChecksumEncoder : IChecksumEncoder
	{
		private const string Code39Chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";
		private ModChecksumEncoder _modChecksumEncoder = new ModChecksumEncoder(Code39Chars, 43);

		public bool IsSupported(BarcodeItem barcodeItem)
		{
			return barcodeItem != null && barcodeItem.Symbology == BarcodeSymbology.Code39Extended
			       && barcodeItem.ChecksumType == ChecksumType.Mod43;
		}

		public string GetDataWithChecksum(BarcodeItem barcodeItem)
		{
			return barcodeItem.Caption + _modChecksumEncoder.GetCheckSum(Encode(barcodeItem.Caption));
		}

		/// <summary>
		/// The Full ASCII encoding of text; characters above 127 throw in GetCharIndex.
		/// </summary>
		public static string Encode(string text)
		{
			var sb = new StringBuilder();
			foreach (char c in text)
			{
				if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || c == ' ' || c == '-' || c == '.')
					sb.Append(c);
				else
					sb.Append(Shift(c));
			}
			return sb.ToString();
		}

		/// <summary>
		/// The two-character shift form shared by Code 39 and Code 93 Full ASCII, with the Code 39
		/// shift characters; a character with no shift form is returned as it is.
		/// </summary>
		public static string Shift(char c)
		{
			if (c == 0) return "%U";
			if (c >= 1 && c <= 26) return "$" + (char)('A' + c - 1);
			if (c >= 27 && c <= 31) return "%" + (char)('A' + c - 27);
			if (c >= '!' && c <= ',') return "/" + (char)('A' + c - '!');
			if (c == '/') return "/O";
			if (c == ':') return "/Z";
			if (c >= ';' && c <= '?') return "%" + (char)('F' + c - ';');
			if (c == '@') return "%V";
			if (c >= '[' && c <= '_') return "%" + (char)('K' + c - '[');
			if (c == '`') return "%W";
			if (c >= 'a' && c <= 'z') return "+" + (char)('A' + c - 'a');
			if (c >= '{' && c <= 127) return "%" + (char)('P' + c - '{');
			return c.ToString();
		}
	}
}
