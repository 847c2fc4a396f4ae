/*
 * Holds a single lock flag and raises PropertyChanged for IsLocked each time the flag flips, so
 * bound views can react to both locking and unlocking.
 */
namespace BrilaRix.Model
{
    using System;
    using System.ComponentModel;

    public class ProtectionState : INotifyPropertyChanged
    {
        #region Fields

        private bool isLocked;

        #endregion

        #region Properties

        public bool IsLocked
        {
            get
            {
                return this.isLocked;
            }
            set
            {
                // Setting the flag to its current value does nothing and sends no notification.
                if (this.isLocked == value) return;
                this.isLocked = value;
                this.OnPropertyChanged(nameof(this.IsLocked));
            }
        }
        #endregion

        #region Events Implementers

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            var h = this.PropertyChanged;
            if (h != null) h(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
