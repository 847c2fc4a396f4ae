/*
 * Holds one set of safety-label choices for binding: category, language, legend, format and its
 * Configure, copy count, text options, images and sizes. Each setter returns early when the value
 * is unchanged and otherwise stores it and raises PropertyChanged through OnPropertyChanged.
 * Objects and images are compared by reference, numbers and flags by value, and strings ordinally.
 * Setting SelectedFormat also replaces Configure with the entry whose PartNumber matches the
 * format's Name, or with a fresh default, so Configure is not left null by that setter.
 * Subscribers live in one delegate field that is updated with a compare-exchange loop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using BrilaRix.Model;
using BrilaRix.Model.Wizard;

namespace BrilaRix.ViewModel
{
	/// <summary>
	/// Safety class
	/// </summary>
	public class SafetySelection : ICloneable, INotifyPropertyChanged
	{
		#region Public
		/// <summary>
		/// Configure gets a default here so it is non-null from construction; these setters raise
		/// notifications, but no subscriber can exist yet.
		/// </summary>
		public SafetySelection()
		{
			this.Copies = 1;
			this.Configure = this.getDefaultConfigure();
		}

		/// <summary>
		/// Runs the parameterless constructor first, so Copies is 1 and Configure is set before
		/// these steps; SafetyInfo must be non-null.
		/// </summary>
		public SafetySelection(Safety SafetyInfo)
			: this()
		{
			// Takes the first language unconditionally, so Languages must hold at least one entry
			// or the indexing throws.
			this.CurrentLanguage = SafetyInfo.Languages[0];
			this.Legends = new List<Legend>();

			this.FormatType = 1;
			this.Margin = 1f;
			this.DelimeterWidth = 5;

			// With null or empty Categories, CurrentCategory and CurrentLegend stay null.
			if (SafetyInfo.Categories != null && SafetyInfo.Categories.Count > 0)
			{
				this.CurrentCategory = SafetyInfo.Categories[0];
				// Only the first label of the first category is searched for a legend; Labels
				// itself is read without a null check.
				if (CurrentCategory.Labels.Count > 0)
				{
					foreach (Legend o in CurrentCategory.Labels[0].Legends)
					{
						// Picks the first non-null legend whose Language matches the current
						// language's Name; if none matches, CurrentLegend stays null.
						if (o != null && o.Language.Equals(this.CurrentLanguage.Name))
						{
							this.CurrentLegend = o;
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// notify flag for being changed.
		/// </summary>
		[NonSerialized]
		private PropertyChangedEventHandler propertyChanged;

		/// <summary>
		/// Changing the category later does not update CurrentLegend; only the constructor picks a
		/// legend.
		/// </summary>
		public virtual Category CurrentCategory
		{
			get
			{
				return this.currentCategory;
			}

			set
			{
				if (ReferenceEquals(this.currentCategory, value))
				{
					return;
				}

				this.currentCategory = value;
				this.OnPropertyChanged("CurrentCategory");
			}
		}

		/// <summary>
		/// Reference comparison means adding to or removing from the existing list raises no
		/// notification; only assigning a different list does.
		/// </summary>
		public virtual List<Legend> Legends
		{
			get
			{
				return this.legends;
			}

			set
			{
				if (ReferenceEquals(this.legends, value))
				{
					return;
				}

				this.legends = value;
				this.OnPropertyChanged("Legends");
			}
		}

		public virtual Language CurrentLanguage
		{
			get
			{
				return this.currentLanguage;
			}

			set
			{
				if (ReferenceEquals(this.currentLanguage, value))
				{
					return;
				}

				this.currentLanguage = value;
				this.OnPropertyChanged("CurrentLanguage");
			}
		}

		public virtual Legend CurrentLegend
		{
			get
			{
				return this.currentLegend;
			}

			set
			{
				if (ReferenceEquals(this.currentLegend, value))
				{
					return;
				}

				this.currentLegend = value;
				this.OnPropertyChanged("CurrentLegend");
			}
		}

		public virtual Configure Configure
		{
			get
			{
				return this.configure;
			}

			set
			{
				if (ReferenceEquals(this.configure, value))
				{
					return;
				}

				this.configure = value;
				this.OnPropertyChanged("Configure");
			}
		}

		/// <summary>
		/// The parameterless constructor sets this to 1; no range is enforced, so zero or negative
		/// values are stored as given.
		/// </summary>
		public virtual int Copies
		{
			get
			{
				return this.copies;
			}

			set
			{
				if (this.copies == value)
				{
					return;
				}

				this.copies = value;
				this.OnPropertyChanged("Copies");
			}
		}

		public virtual bool AlignTextLeft
		{
			get
			{
				return this.alignText;
			}

			set
			{
				if (this.alignText == value)
				{
					return;
				}

				this.alignText = value;
				this.OnPropertyChanged("AlignTextLeft");
			}
		}

		public virtual bool ANSICaseFormatting
		{
			get
			{
				return this.ansiCase;
			}

			set
			{
				if (this.ansiCase == value)
				{
					return;
				}

				this.ansiCase = value;
				this.OnPropertyChanged("ANSICaseFormatting");
			}
		}

		public virtual int FormatType
		{
			get
			{
				return this.formatType;
			}

			set
			{
				if (this.formatType == value)
				{
					return;
				}

				this.formatType = value;
				this.OnPropertyChanged("FormatType");
			}
		}

		public virtual string LegendText
		{
			get
			{
				return this.legendText;
			}

			set
			{
				// Ordinal comparison also treats null and null as equal, so assigning null twice
				// raises a single notification.
				if (string.Equals(this.legendText, value, StringComparison.Ordinal))
				{
					return;
				}

				this.legendText = value;
				this.OnPropertyChanged("LegendText");
			}
		}

		public virtual string ImagePath
		{
			get
			{
				return this.imagePath;
			}

			set
			{
				if (string.Equals(this.imagePath, value, StringComparison.Ordinal))
				{
					return;
				}

				this.imagePath = value;
				this.OnPropertyChanged("ImagePath");
			}
		}

		public virtual string HeaderPath
		{
			get
			{
				return this.headerPath;
			}

			set
			{
				if (string.Equals(this.headerPath, value, StringComparison.Ordinal))
				{
					return;
				}

				this.headerPath = value;
				this.OnPropertyChanged("HeaderPath");
			}
		}

		public virtual Image Image
		{
			get
			{
				return this.image;
			}

			set
			{
				if (ReferenceEquals(this.image, value))
				{
					return;
				}

				this.image = value;
				this.OnPropertyChanged("Image");
			}
		}

		public virtual Image Header
		{
			get
			{
				return this.header;
			}

			set
			{
				if (ReferenceEquals(this.header, value))
				{
					return;
				}

				this.header = value;
				this.OnPropertyChanged("Header");
			}
		}

		public virtual float Width
		{
			get
			{
				return this.width;
			}

			set
			{
				// Exact float comparison: any bit-level difference counts as a change and raises
				// the event.
				if (this.width == value)
				{
					return;
				}

				this.width = value;
				this.OnPropertyChanged("Width");
			}
		}

		public virtual float DelimeterWidth
		{
			get
			{
				return this.delimiterWidth;
			}

			set
			{
				if (this.delimiterWidth == value)
				{
					return;
				}

				this.delimiterWidth = value;
				this.OnPropertyChanged("DelimeterWidth");
			}
		}

		public virtual float Height
		{
			get
			{
				return this.height;
			}

			set
			{
				if (this.height == value)
				{
					return;
				}

				this.height = value;
				this.OnPropertyChanged("Height");
			}
		}

		public virtual float HeaderHeight
		{
			get
			{
				return this.headerHeight;
			}

			set
			{
				if (this.headerHeight == value)
				{
					return;
				}

				this.headerHeight = value;
				this.OnPropertyChanged("HeaderHeight");
			}
		}

		public virtual float HeaderWidth
		{
			get
			{
				return this.headerWidth;
			}

			set
			{
				if (this.headerWidth == value)
				{
					return;
				}

				this.headerWidth = value;
				this.OnPropertyChanged("HeaderWidth");
			}
		}

		public virtual float ImageHeight
		{
			get
			{
				return this.imageHeight;
			}

			set
			{
				if (this.imageHeight == value)
				{
					return;
				}

				this.imageHeight = value;
				this.OnPropertyChanged("ImageHeight");
			}
		}

		public virtual float ImageWidth
		{
			get
			{
				return this.imageWidth;
			}

			set
			{
				if (this.imageWidth == value)
				{
					return;
				}

				this.imageWidth = value;
				this.OnPropertyChanged("ImageWidth");
			}
		}

		public virtual float Margin
		{
			get
			{
				return this.margin;
			}

			set
			{
				if (this.margin == value)
				{
					return;
				}

				this.margin = value;
				this.OnPropertyChanged("Margin");
			}
		}

		public virtual Format SelectedFormat
		{
			get
			{
				return this.selectedFormat;
			}

			set
			{
				if (ReferenceEquals(this.selectedFormat, value))
				{
					return;
				}

				this.selectedFormat = value;
				// The SelectedFormat notification fires before Configure is replaced, so a handler
				// that reads Configure here still sees the previous one.
				this.OnPropertyChanged("SelectedFormat");

				// Get the corresponding Configure based on the selected format
				if (this.selectedFormat == null)
				{
					// Don't forget to clear the Configure property if the format is null
					this.Configure = null;
				}
				else
				{
					// Find returns the first Configure whose PartNumber equals the format's Name,
					// or null when none matches.
					this.Configure = EMContext.Instance.SafetyExt.Configures.Find(i => i.PartNumber.Equals(this.selectedFormat.Name));
				}

				// If no corresponding Configure is found, instantiate it with default values
				if (this.Configure == null)
				{
					// Also runs after a null format: Configure is first set to null and then to a
					// new default, raising two Configure notifications. For example, clearing
					// SelectedFormat raises SelectedFormat, Configure and Configure, and leaves a
					// default Configure in place.
					this.Configure = this.getDefaultConfigure();
				}
			}
		}
		#endregion

		#region Private
		/// <summary>
		/// Backing fields start at zero, null or false until a setter or constructor assigns them.
		/// </summary>
		private Category currentCategory;
		private List<Legend> legends;
		private Language currentLanguage;
		private Legend currentLegend;
		private Configure configure;
		private int copies;
		private bool alignText;
		private bool ansiCase;
		private int formatType;
		private string legendText;
		private string imagePath;
		private string headerPath;
		private Image image;
		private Image header;
		private float width;
		private float delimiterWidth;
		private float height;
		private float headerHeight;
		private float headerWidth;
		private float imageHeight;
		private float imageWidth;
		private float margin;

		/// <summary>
		/// Only the SelectedFormat setter writes this, and that setter keeps Configure in step with
		/// it.
		/// </summary>
		private Format selectedFormat;

		/// <summary>
		/// The explicit interface member forwards to the typed Clone, so both return the same kind
		/// of copy.
		/// </summary>
		object ICloneable.Clone()
		{
			return this.Clone();
		}

		public SafetySelection Clone()
		{
			// MemberwiseClone copies fields one level deep, so the copy shares the lists, images,
			// Configure and format objects with the original, and it also copies the
			// propertyChanged delegate, so it starts with the same subscribers.
			return (SafetySelection)this.MemberwiseClone();
		}

		/// <summary>
		/// Avoid null refs in Configure because of the Format
		/// </summary>
		/// <returns></returns>
		private Configure getDefaultConfigure()
		{
			// Returns a new instance on each call, so the Configure setter's reference check
			// always sees it as a change.
			return new Configure() { LandscapeOnly = false, PreprintedHeader = false };
		}

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				// Reads the current delegate, combines the new handler into a copy, and swaps it
				// in only if the field still holds the value read; when another thread changed it
				// in between, the loop retries with the newer value.
				PropertyChangedEventHandler handle, comparand;
				handle = this.propertyChanged;
				do
				{
					comparand = handle;
					PropertyChangedEventHandler newEvent = (PropertyChangedEventHandler)Delegate.Combine(comparand, value);
					handle = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, newEvent, comparand);
				}
				while (handle != comparand);
			}

			// Same retry loop as add, with Delegate.Remove; removing a handler that was never
			// added leaves the list unchanged.
			remove
			{
				PropertyChangedEventHandler handle, comparand;
				handle = this.propertyChanged;
				do
				{
					comparand = handle;
					PropertyChangedEventHandler newEvent = (PropertyChangedEventHandler)Delegate.Remove(comparand, value);
					handle = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, newEvent, comparand);
				}
				while (handle != comparand);
			}
		}

		/// <summary>
		/// Raises the <see cref="E:PropertyChanged"/> event.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		public virtual void OnPropertyChanged(string propertyName)
		{
			// Ref. to the PropertyChanged event.
			PropertyChangedEventHandler eventHandler = this.propertyChanged;

			//If there are listeners for the event.
			if (eventHandler != null)
			{
				// This will raise the event and ensure that all the subscribers are notified.
				eventHandler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
	}
}
