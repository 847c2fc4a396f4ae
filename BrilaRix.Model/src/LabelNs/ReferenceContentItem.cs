/*
 * A content item that stands for another by name, held in Ref and saved under the JSON key ref; it
 * counts as empty when that name is null or has no characters, and visitors reach it through their
 * reference method.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace BrilaRix.Model.LabelNs
{
	[Serializable]
	public class ReferenceContentItem: ContentItem
	{
		string refName;

		[JsonProperty ("ref")]
		public string Ref {
			get {
				return refName;
			}
			set {
				if (string.Equals (refName, value, StringComparison.Ordinal))
					return;
				refName = value;
				OnPropertyChanged ("Ref");
			}
		}

		#region implemented abstract members of ContentItem

		public override void accept (IContentItemVisitor visitor)
		{
			visitor.visitReferenceContentItem (this);
		}

		/// <summary>
		/// A name made only of spaces is not empty here, because IsNullOrEmpty checks for null and
		/// zero length only.
		/// </summary>
		public override bool IsEmpty ()
		{
			return string.IsNullOrEmpty (Ref);
		}

		#endregion

		#region RuntimeEntity implementation

		public override string ToString ()
		{
			return string.Format (CultureInfo.InvariantCulture, "{{T: \"ReferenceContentItem\", Ref: \"{0}\", Id: {1}, X: {2}, Y: {3}, Width: {4}, Height: {5}, Angle: {6}, Style: {7}, Uid: \"{8}\", RefCount: {9}, RuntimeId: \"{10}\", Error: \"{11}\"}}", Ref == null ? "null":Ref, Id, X, Y, Width, Height, Angle, Style == null ? "null":(object)Style, Uid == null ? "null":Uid, RefCount, RuntimeId == null ? "null":RuntimeId, Error == null ? "null":Error);
		}
		#endregion

		public ReferenceContentItem()
		{
		}
	}
}
