/*
 * Holds four lock flags for a label item, all serialized under camel-case JSON names. Each setter
 * raises PropertyChanged only when the stored value actually changes. Clone produces a shallow
 * member-by-member copy.
 */
namespace BrilaRix.Model.LabelEditor
{
    using System;
    using System.ComponentModel;

    using Newtonsoft.Json;

    public class LockItem : RuntimeEntity, INotifyPropertyChanged
    {
		#region Fields
		
		private bool content;
		private bool structure;
		private bool lockContentEnabled;
		private bool lockStructureEnabled;

		#endregion

		#region Properties

		[JsonProperty("content")]
		public virtual bool Content
        {
            get
            {
                return this.content;
            }
            set
            {
                // Returning early on an unchanged value keeps bound listeners from receiving
                // redundant notifications; the other three setters follow the same rule.
                if (this.content == value) return;
				this.content = value;
				this.OnPropertyChanged(nameof(this.Content));
            }
        }

		[JsonProperty("structure")]
		public virtual bool Structure
		{
			get
			{
                return this.structure;
            }
			set
			{
				if (this.structure == value)
				{
					return;
				}
				this.structure = value;
				this.OnPropertyChanged(nameof(this.Structure));
			}
		}

		[JsonProperty("lockContentEnabled")]
		public virtual bool LockContentEnabled
		{
			get
			{
                return this.lockContentEnabled;
            }
			set
			{
				if (this.lockContentEnabled == value) return;
				this.lockContentEnabled = value;
				this.OnPropertyChanged(nameof(this.LockContentEnabled));
			}
		}

		[JsonProperty("lockStructureEnabled")]
		public virtual bool LockStructureEnabled
		{
			get
			{
                return this.lockStructureEnabled;
            }
			set
			{
				if (this.lockStructureEnabled == value)
				{
					return;
				}
				this.lockStructureEnabled = value;
				this.OnPropertyChanged(nameof(this.LockStructureEnabled));
			}
		}


		#endregion

		#region Construct

		/// <summary>
		/// MemberwiseClone copies every field, including those inherited from RuntimeEntity and the
		/// PropertyChanged delegate field, so handlers attached to this item are attached to the
		/// copy as well.
		/// </summary>
		public LockItem Clone() => (LockItem)this.MemberwiseClone();

		#endregion

		#region Events Implementers

		/// <summary>
		/// The field: target puts NonSerialized on the compiler-generated delegate field behind the
		/// event, not on the event itself.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		public virtual void OnPropertyChanged(string propertyName)
		{
			// Copying the delegate into a local first means the null check and the invocation use
			// the same handler list, even if a handler is removed in between.
			var h = this.PropertyChanged;
			if (h != null)
			{
				h(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
    }
}
