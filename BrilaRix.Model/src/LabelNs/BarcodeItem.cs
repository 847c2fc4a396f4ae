/*
 * Holds the settings of a barcode element on a label (symbology, caption text and placement,
 * checksum, supplement code, PDF security level and bar size) on top of the properties inherited
 * from ImageItem. Each setter stores a new value only when it differs from the current one, then
 * raises a change notification carrying the property name, so repeated assignments of the same
 * value stay silent. JSON attributes choose which properties are saved and under which keys, and
 * three runtime values are left out. A visitor reaches the item through accept, and ToString
 * writes its own and inherited state on one line.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using BrilaRix.Model.Converters;


namespace BrilaRix.Model.LabelNs
{
	[Serializable]
	public class BarcodeItem: ImageItem
	{
		string caption;
		SeriesHolder captionSeries;
		BarcodeSymbology symbology;
		bool humanReadableText;
		CaptionPosition captionPosition;
		Allign captionAlign;
		ChecksumType checksumType;
		SupplementSymbology supplementSymbology;
		string supplementCode;
		bool isNotValid;
		string startPrefix;
		string stopPrefix;
		PdfSecurityType pdfSecurity;
		Size barDimensions;
		BarRatio barRatio;

		public BarcodeItem()
		{
			// The bar size is set through the property rather than the field, so the
			// change-notification path runs even inside the constructor; a new item starts with
			// width 0.01 and height 0.125.
			BarDimensions = new Size () {
				Width = 0.01f,
				Height = 0.125f
			};
		}

		/// <summary>
		/// The text passes through HtmlSafeConverter when read from or written to JSON; the
		/// setter's ordinal comparison treats "abc" and "ABC" as different, so that change
		/// notifies, while null replaced by null does not.
		/// </summary>
		[JsonProperty("caption")]
		[JsonConverter(typeof(BrilaRix.Model.Converters.HtmlSafeConverter))]
		public string Caption {
			get {
				return caption;
			}
			set {
				if (string.Equals (caption, value, StringComparison.Ordinal))
					return;
				caption = value;
				OnPropertyChanged ("Caption");
			}
		}

		[JsonProperty("captionSeries")]
		public SeriesHolder CaptionSeries {
			get {
				return captionSeries;
			}
			set {
				if (captionSeries == value)
					return;
				captionSeries = value;
				OnPropertyChanged ("CaptionSeries");
			}
		}

		/// <summary>
		/// StringEnumConverter writes the enum as its member name instead of its number, and every
		/// enum property here marked with it behaves the same way.
		/// </summary>
		[JsonProperty("symbology")]
		[JsonConverter(typeof(StringEnumConverter))]
		public BarcodeSymbology Symbology {
			get {
				return symbology;
			}
			set {
				if (symbology == value)
					return;
				symbology = value;
				OnPropertyChanged ("Symbology");
			}
		}

		/// <summary>
		/// Stored in JSON under showCaption, not under the property name, so both sides of a saved
		/// file must use that key.
		/// </summary>
		[JsonProperty("showCaption")]
		public bool HumanReadableText {
			get {
				return humanReadableText;
			}
			set {
				if (humanReadableText == value)
					return;
				humanReadableText = value;
				OnPropertyChanged ("HumanReadableText");
			}
		}

		[JsonProperty("captionPosition")]
		[JsonConverter(typeof(StringEnumConverter))]
		public CaptionPosition CaptionPosition {
			get {
				return captionPosition;
			}
			set {
				if (captionPosition == value)
					return;
				captionPosition = value;
				OnPropertyChanged ("CaptionPosition");
			}
		}

		[JsonProperty("captionAlign")]
		[JsonConverter(typeof(StringEnumConverter))]
		public Allign CaptionAlign {
			get {
				return captionAlign;
			}
			set {
				if (captionAlign == value)
					return;
				captionAlign = value;
				OnPropertyChanged ("CaptionAlign");
			}
		}

		[JsonProperty("checksumType")]
		[JsonConverter(typeof(StringEnumConverter))]
		public ChecksumType ChecksumType {
			get {
				return checksumType;
			}
			set {
				if (checksumType == value)
					return;
				checksumType = value;
				OnPropertyChanged ("ChecksumType");
			}
		}

		[JsonProperty ("supplementSymbology")]
		[JsonConverter(typeof(StringEnumConverter))]
		public SupplementSymbology SupplementSymbology {
			get {
				return supplementSymbology;
			}
			set {
				if (supplementSymbology == value)
					return;
				supplementSymbology = value;
				OnPropertyChanged ("SupplementSymbology");
			}
		}

		[JsonProperty ("supplementCode")]
		public string SupplementCode {
			get {
				return supplementCode;
			}
			set {
				if (string.Equals (supplementCode, value, StringComparison.Ordinal))
					return;
				supplementCode = value;
				OnPropertyChanged ("SupplementCode");
			}
		}

		/// <summary>
		/// Excluded from JSON, so this flag and the two prefix properties below do not survive a
		/// save and load round trip and come back at their defaults, false and null.
		/// </summary>
		[JsonIgnore]
		public bool IsNotValid {
			get {
				return isNotValid;
			}
			set {
				if (isNotValid == value)
					return;
				isNotValid = value;
				OnPropertyChanged ("IsNotValid");
			}
		}

		[JsonIgnore]
		public string StartPrefix {
			get {
				return startPrefix;
			}
			set {
				if (string.Equals (startPrefix, value, StringComparison.Ordinal))
					return;
				startPrefix = value;
				OnPropertyChanged ("StartPrefix");
			}
		}
		[JsonIgnore]
		public string StopPrefix {
			get {
				return stopPrefix;
			}
			set {
				if (string.Equals (stopPrefix, value, StringComparison.Ordinal))
					return;
				stopPrefix = value;
				OnPropertyChanged ("StopPrefix");
			}
		}

		/// <summary>
		/// The JSON key is pdfSecurityLevel, which differs from the property name.
		/// </summary>
		[JsonProperty ("pdfSecurityLevel")]
		public PdfSecurityType PdfSecurity {
			get {
				return pdfSecurity;
			}
			set {
				if (pdfSecurity == value)
					return;
				pdfSecurity = value;
				OnPropertyChanged ("PdfSecurity");
			}
		}

		[JsonProperty ("barDimensions")]
		public Size BarDimensions {
			get {
				return barDimensions;
			}
			set {
				if (barDimensions == value)
					return;
				barDimensions = value;
				OnPropertyChanged ("BarDimensions");
			}
		}

		public BarRatio BarRatio {
			get {
				return barRatio;
			}
			set {
				if (barRatio == value)
					return;
				barRatio = value;
				OnPropertyChanged ("BarRatio");
			}
		}

		#region implemented abstract members of ContentItem
		
		/// <summary>
		/// Double dispatch: the visitor's barcode-specific method runs, so visitors receive the
		/// concrete type without casting.
		/// </summary>
		public override void accept (IContentItemVisitor visitor)
		{
			visitor.visitBarcodeItem (this);
		}
		#endregion

		#region RuntimeEntity implementation

		public override string ToString ()
		{
			// Invariant culture keeps a value such as 0.01 written with a dot in every locale;
			// doubled braces emit literal braces, null references print as the word null, and the
			// object casts give each conditional expression a single type.
			return string.Format (CultureInfo.InvariantCulture, "{{T: \"BarcodeItem\", Caption: \"{0}\", CaptionSeries: {1}, Symbology: \"{2}\", HumanReadableText: {3}, CaptionPosition: \"{4}\", CaptionAlign: \"{5}\", ChecksumType: \"{6}\", SupplementSymbology: \"{7}\", SupplementCode: \"{8}\", IsNotValid: {9}, StartPrefix: \"{10}\", StopPrefix: \"{11}\", PdfSecurity: \"{12}\", BarDimensions: {13}, BarRatio: \"{14}\", Src: \"{15}\", BlobId: \"{16}\", Invert: {17}, AspectRatio: {18}, OriginWidth: {19}, OriginHeight: {20}, NonPrintable: {21}, Inline: {22}, Opacity: {23}, FlipH: {24}, FlipV: {25}, Border: {26}, EditLockMode: {27}, Id: {28}, X: {29}, Y: {30}, Width: {31}, Height: {32}, Angle: {33}, Style: {34}, Uid: \"{35}\", RefCount: {36}, RuntimeId: \"{37}\", Error: \"{38}\"}}", Caption == null ? "null":Caption, CaptionSeries == null ? "null":(object)CaptionSeries, Symbology, HumanReadableText, CaptionPosition, CaptionAlign, ChecksumType, SupplementSymbology, SupplementCode == null ? "null":SupplementCode, IsNotValid, StartPrefix == null ? "null":StartPrefix, StopPrefix == null ? "null":StopPrefix, PdfSecurity, BarDimensions == null ? "null":(object)BarDimensions, BarRatio, Src == null ? "null":Src, BlobId == null ? "null":BlobId, Invert, AspectRatio, OriginWidth, OriginHeight, NonPrintable, Inline, Opacity, FlipH, FlipV, Border == null ? "null":(object)Border, EditLockMode == null ? "null":(object)EditLockMode, Id, X, Y, Width, Height, Angle, Style == null ? "null":(object)Style, Uid == null ? "null":Uid, RefCount, RuntimeId == null ? "null":RuntimeId, Error == null ? "null":Error);
		}
		#endregion
	}
}
