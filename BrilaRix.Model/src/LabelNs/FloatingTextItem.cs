/*
 * A text element holding a list of paragraphs, a radius and autosize and autostretch flags, built
 * on ObjectItem and saved to JSON under lowercase keys. Setters notify only when the value
 * changes, and ToString prints the paragraph list inline with the inherited state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;


namespace BrilaRix.Model.LabelNs
{
	[Serializable]
	public class FloatingTextItem: ObjectItem
	{
		float radius;
		/// <summary>
		/// Starts null, and the empty constructor leaves it that way until Content is assigned.
		/// </summary>
		List<Paragraph> content;
		bool autosize;
		bool autostretch;
		public FloatingTextItem()
		{
		}

		[JsonProperty ("radius")]
		public float Radius {
			get {
				return radius;
			}
			set {
				if (radius == value)
					return;
				radius = value;
				OnPropertyChanged ("Radius");
			}
		}

		[JsonProperty ("content")]
		public List<Paragraph> Content {
			get {
				return content;
			}
			set {
				// Reference comparison: adding or removing paragraphs in the existing list raises
				// no notification; only assigning a different list object does.
				if (content == value)
					return;
				content = value;
				OnPropertyChanged ("Content");
			}
		}

		[JsonProperty ("autosize")]
		public bool Autosize {
			get {
				return autosize;
			}
			set {
				if (autosize == value)
					return;
				autosize = value;
				OnPropertyChanged ("Autosize");
			}
		}

		[JsonProperty ("autostretch")]
		public bool Autostretch {
			get {
				return autostretch;
			}
			set {
				if (autostretch == value)
					return;
				autostretch = value;
				OnPropertyChanged ("Autostretch");
			}
		}

		#region ContentItem implementation

		public override void accept (IContentItemVisitor visitor)
		{
			visitor.visitFloatingTextItem (this);
		}

		#endregion

		#region RuntimeEntity implementation

		public override string ToString ()
		{
			// Content prints as a bracketed list of each paragraph's own text form, with null
			// entries as null, so two paragraphs where the second is null give "[<first>, null]";
			// a null list prints as null without brackets.
			return string.Format (CultureInfo.InvariantCulture, "{{T: \"FloatingTextItem\", Radius: {0}, Content: {1}, Autosize: {2}, Autostretch: {3}, NonPrintable: {4}, Inline: {5}, Opacity: {6}, FlipH: {7}, FlipV: {8}, Border: {9}, EditLockMode: {10}, Id: {11}, X: {12}, Y: {13}, Width: {14}, Height: {15}, Angle: {16}, Style: {17}, Uid: \"{18}\", RefCount: {19}, RuntimeId: \"{20}\", Error: \"{21}\"}}", Radius, Content == null ? "null":"[" + string.Join (", ", Content.Select (p => p == null ? "null" : string.Format (CultureInfo.InvariantCulture, "{0}", p))) + "]", Autosize, Autostretch, NonPrintable, Inline, Opacity, FlipH, FlipV, Border == null ? "null":(object)Border, EditLockMode == null ? "null":(object)EditLockMode, Id, X, Y, Width, Height, Angle, Style == null ? "null":(object)Style, Uid == null ? "null":Uid, RefCount, RuntimeId == null ? "null":RuntimeId, Error == null ? "null":Error);
		}
		#endregion
	}
}
