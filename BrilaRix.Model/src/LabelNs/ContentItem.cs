/*
 * Abstract base for label content: nullable position, size and angle, a style, a uid and a
 * reference count, mapped to JSON and XML element names. Every setter compares the new value with
 * the stored one and calls OnPropertyChanged only on a real change, which raises PropertyChanged
 * for any listeners. Subclasses must supply accept for visitor dispatch and IsEmpty, and Clone
 * gives a shallow copy.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Newtonsoft.Json;
using System.Xml.Serialization;



namespace BrilaRix.Model.LabelNs
{
	[Serializable]
	abstract public class ContentItem: RuntimeEntity, IReferenceableItem, INotifyPropertyChanged
	{
		int? id;
		float? x;
		float? y;
		float? width;
		float? height;
		float? angle;
		Style style;
		string uid;
		int refCount;

		public int? Id {
			get { return id; }
			set {
				if (id == value)
					return;
				id = value;
				OnPropertyChanged ("Id");
			}
		}

		[XmlElement("x")]
		[JsonProperty("x")]
		public float? X {
			get { return x; }
			// Nullable comparison: null replaced by null is no change, but null replaced by 0
			// counts as one and notifies.
			set { 
				if (x == value)
					return;
				x = value; 
				OnPropertyChanged ("X");
			}
		}

		[JsonProperty("y")]
		[XmlElement("y")]
		public float? Y {
			get { return y; }
			set { 
				if (y == value)
					return;
				y = value;
				OnPropertyChanged ("Y");
			}
		}

		[XmlElement("width")]
		[JsonProperty("width")]
		public float? Width {
			get { return width; }
			set { 
				if (width == value)
					return;
				width = value;
				OnPropertyChanged ("Width");
			}
		}

		[XmlElement("height")]
		[JsonProperty("height")]
		public float? Height {
			get { return height; }
			set { 
				if (height == value)
					return;
				height = value;
				OnPropertyChanged ("Height");
			}
		}

		[JsonProperty("angle")]
		[XmlElement("angle")]
		public float? Angle {
			get { return angle; }
			set { 
				if (angle == value)
					return;
				angle = value; 
				OnPropertyChanged ("Angle");
			}
		}

		[XmlElement("style")]
		[JsonProperty("style")]
		public Style Style {
			get { return style; }
			set { 
				if (style == value)
					return;
				style = value; 
				OnPropertyChanged ("Style");
			}
		}

		[JsonProperty("uid")]
		public string Uid {
			get {
				return uid;
			}
			set {
				if (string.Equals (uid, value, StringComparison.Ordinal))
					return;
				uid = value; 
				OnPropertyChanged ("Uid");
			}
		}

		[JsonProperty("refCount")]
		public int RefCount {
			get {
				return refCount;
			}
			set {
				if (refCount == value)
					return;
				refCount = value;
				OnPropertyChanged ("RefCount");
			}
		}

		/// <summary>
		/// MemberwiseClone is shallow: the copy shares Style and other reference values with the
		/// original, and also the PropertyChanged delegate, so handlers attached to the original
		/// are called for changes made on the copy.
		/// </summary>
		public ContentItem Clone()
		{
			return (ContentItem)this.MemberwiseClone ();
		}

		protected ContentItem ()
		{
		}

		#region ContentItem implementation
		abstract public void accept (IContentItemVisitor visitor);
		#endregion

		#region IReferenceableItem implementation

		abstract public bool IsEmpty ();

		#endregion

		#region RuntimeEntity implementation

		/// <summary>
		/// Nullable numbers such as Id or X are passed without a null check, and string.Format
		/// renders a null argument as empty text, so a missing Id appears as "Id: ,".
		/// </summary>
		public override string ToString ()
		{
			return string.Format (CultureInfo.InvariantCulture, "{{T: \"ContentItem\", Id: {0}, X: {1}, Y: {2}, Width: {3}, Height: {4}, Angle: {5}, Style: {6}, Uid: \"{7}\", RefCount: {8}, RuntimeId: \"{9}\", Error: \"{10}\"}}", Id, X, Y, Width, Height, Angle, Style == null ? "null":(object)Style, Uid == null ? "null":Uid, RefCount, RuntimeId == null ? "null":RuntimeId, Error == null ? "null":Error);
		}
		#endregion

		#region INotifyPropertyChanged implementation
		/// <summary>
		/// Kept out of binary serialization, so subscribers are not serialized along with the item.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		virtual public void OnPropertyChanged (string propertyName)
		{
			// Copying the delegate first means an unsubscribe between the check and the call
			// cannot leave a null to invoke.
			PropertyChangedEventHandler handler = PropertyChanged;

			if (handler != null)
				handler (this, new PropertyChangedEventArgs (propertyName));
		}
		#endregion
	}
}
