/*
 * Holds a print offset as a Margins value together with the Unit it is measured in, and notifies
 * bound listeners when either one is replaced.
 */
namespace BrilaRix.Model
{
    using System;
    using System.ComponentModel;

    using BrilaRix.Resources.Localization.Messages;

    public class PrintOffset : INotifyPropertyChanged
    {
		#region Fields

		private Margins offset;
		private Unit unit;

		#endregion

		#region Properties

		public Margins Offset
        {
            get
            {
                return this.offset;
            }
            set
            {
                // Only a value that compares unequal under Margins' == is stored and announced;
                // assigning an equal value is ignored.
                if (this.offset == value) return;
                this.offset = value;
                this.OnPropertyChanged(nameof(this.Offset));
            }
        }

		public Unit Unit 
		{
			get
			{
				return this.unit;
            }
			set
			{
                // The Unit setter applies the same rule: an equal unit is ignored, and only a
                // different one is stored and reported.
                if (this.unit == value) return;
                this.unit = value;
                this.OnPropertyChanged(nameof(this.Unit));
            }
		}

        #endregion

        #region Events Implementers

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            var h = this.PropertyChanged;
            // The handler list is copied to a local so the null check and the invocation see the
            // same delegates.
            if (h != null) h(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
