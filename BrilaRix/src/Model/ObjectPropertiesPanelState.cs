/*
 * Decides which editors in an object-properties panel are enabled for a given content item. The
 * constructor first enables every flag, then turns flags off according to the item's runtime type
 * and, for an ObjectItem, its Inline setting. Each flag is a notifying property, so a bound panel
 * follows any later change.
 */
namespace BrilaRix.Model
{
    using System;
    using System.ComponentModel;
    
    using BrilaRix.Model.LabelNs;

    public class ObjectPropertiesPanelState : INotifyPropertyChanged
	{
        #region Fields

        private bool isTopEnabled;

        private bool isLeftEnabled;

        private bool isWidthEnabled;

        private bool isHeightEnabled;

        private bool isRotationAngleEnabled;

        private bool isBackgroundColorEnabled;

        private bool isTransparencyEnabled;

        private bool isHMirrorEnabled;

        private bool isVMirrorEnabled;

        private bool isInlineEnabled;

        #endregion

        #region Construct

        /// <summary>
        /// The rules only ever switch flags off, so a flag cleared by an earlier rule stays
        /// cleared. For an inline ObjectItem that is also a BarcodeItem, Top, Left, RotationAngle,
        /// Width, Height, BackgroundColor and Transparency end up false, and only the two mirrors
        /// and Inline stay enabled. A null item matches no pattern, so all flags remain true.
        /// </summary>
        public ObjectPropertiesPanelState(ContentItem objectItem)
		{
			// These assignments go through the setters, but no handler can be attached during
			// construction, so no events are raised here.
			this.IsTopEnabled = true;
			this.IsLeftEnabled = true;
			this.IsWidthEnabled = true;
			this.IsHeightEnabled = true;
			this.IsRotationAngleEnabled = true;
			this.IsBackgroundColorEnabled = true;
			this.IsTransparencyEnabled = true;
			this.IsHMirrorEnabled = true;
			this.IsVMirrorEnabled = true;
			this.IsInlineEnabled = true;

			// Only an ObjectItem is checked for Inline; when it is set, position and rotation
			// editing are disabled.
			if (objectItem is ObjectItem item)
			{
                if (item.Inline)
                {
                    this.IsTopEnabled = false;
                    this.IsLeftEnabled = false;
                    this.IsRotationAngleEnabled = false;
                }
            }

            // A LineItem keeps only the Transparency, HMirror and VMirror editors enabled.
            if (objectItem is LineItem)
            {
                this.IsInlineEnabled = false;
                this.IsBackgroundColorEnabled = false;
                this.IsWidthEnabled = false;
                this.IsHeightEnabled = false;
                this.IsTopEnabled = false;
                this.IsLeftEnabled = false;
                this.IsRotationAngleEnabled = false;
            }
            else
            {
                // This branch is reached only for items that are not lines. A barcode keeps Top,
                // Left, rotation, both mirrors and Inline, unless the inline rule above has
                // already cleared position and rotation.
                if (objectItem is BarcodeItem)
                {
                    this.IsWidthEnabled = false;
                    this.IsHeightEnabled = false;
                    this.IsBackgroundColorEnabled = false;
                    this.IsTransparencyEnabled = false;
                }
            }
		}

		#endregion

		#region Properties

		/// <summary>
		/// Every Is...Enabled property follows the same pattern: it stores the flag and notifies
		/// only when the new value differs, so assigning the same value again raises nothing.
		/// </summary>
		public bool IsTopEnabled
		{
			get
			{
                return this.isTopEnabled;
            }
			set
			{
				if (this.isTopEnabled != value)
				{
					this.isTopEnabled = value;
					this.OnPropertyChanged(nameof(this.IsTopEnabled));
				}
			}
		}

		public bool IsLeftEnabled
		{
			get { return this.isLeftEnabled; }
			set
			{
				if (this.isLeftEnabled != value)
				{
                    this.isLeftEnabled = value;
					this.OnPropertyChanged(nameof(this.IsLeftEnabled));
				}
			}
		}

		public bool IsWidthEnabled
		{
			get { return this.isWidthEnabled; }
			set
			{
				if (this.isWidthEnabled != value)
				{
                    this.isWidthEnabled = value;
					this.OnPropertyChanged(nameof(this.IsWidthEnabled));
				}
			}
		}

		public bool IsHeightEnabled
		{
			get { return this.isHeightEnabled; }
			set
			{
				if (this.isHeightEnabled != value)
				{
                    this.isHeightEnabled = value;
					this.OnPropertyChanged(nameof(this.IsHeightEnabled));
				}
			}
		}

		public bool IsRotationAngleEnabled
		{
			get { return this.isRotationAngleEnabled; }
			set
			{
				if (this.isRotationAngleEnabled != value)
				{
                    this.isRotationAngleEnabled = value;
					this.OnPropertyChanged(nameof(this.IsRotationAngleEnabled));
				}
			}
		}

		public bool IsBackgroundColorEnabled
		{
			get { return this.isBackgroundColorEnabled; }
			set
			{
				if (this.isBackgroundColorEnabled != value)
				{
                    this.isBackgroundColorEnabled = value;
					this.OnPropertyChanged(nameof(this.IsBackgroundColorEnabled));
				}
			}
		}

		public bool IsTransparencyEnabled
		{
			get { return this.isTransparencyEnabled; }
			set
			{
				if (this.isTransparencyEnabled != value)
				{
                    this.isTransparencyEnabled = value;
					this.OnPropertyChanged(nameof(this.IsTransparencyEnabled));
				}
			}
		}

		public bool IsHMirrorEnabled
		{
			get { return this.isHMirrorEnabled; }
			set
			{
				if (this.isHMirrorEnabled != value)
				{
                    this.isHMirrorEnabled = value;
					this.OnPropertyChanged(nameof(this.IsHMirrorEnabled));
				}
			}
		}

		public bool IsVMirrorEnabled
		{
			get { return this.isVMirrorEnabled; }
			set
			{
				if (this.isVMirrorEnabled != value)
				{
                    this.isVMirrorEnabled = value;
					this.OnPropertyChanged(nameof(this.IsVMirrorEnabled));
				}
			}
		}


        public bool IsInlineEnabled
		{
			get { return this.isInlineEnabled; }
			set
			{
				if (this.isInlineEnabled != value)
				{
                    this.isInlineEnabled = value;
					this.OnPropertyChanged(nameof(this.IsInlineEnabled));
				}
			}
		}

		#endregion

		#region Events Implementers

		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Reading the event into a local before invoking it keeps the null check and the call on
		/// the same delegate list.
		/// </summary>
		public virtual void OnPropertyChanged(string propertyName)
		{
			var h = this.PropertyChanged;
			if (h != null)
			{
				h(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
	}
}
