/*
 * Holds one part of a label as a type, a string value and a flag for whether it comes from a
 * resource, and raises PropertyChanged only when a value actually changes. The event's add and
 * remove accessors update the handler field with a compare-and-swap loop, so concurrent
 * subscriptions are not lost. OnPropertyChanged invokes a snapshot of that field.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using DevExpress.Mvvm.POCO;

namespace BrilaRix.ViewModel
{
    public class LabelPart : INotifyPropertyChanged
    {
        private int _type;
        private String _value;
        private Boolean _fromResource;

        /// <summary>
        /// The NonSerialized attribute keeps subscribers out of serialization, so they are not
        /// written with the object.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler __PropertyChanged;

        public LabelPart() { }

        /// <summary>
        /// A part built from a type and a value is marked as coming from a resource unless the
        /// three-argument constructor overrides the flag.
        /// </summary>
        public LabelPart(int type, String value) : this()
        {
            this.Type = type;
            this.Value = value;
            this.FromResource = true;
        }
        public LabelPart(int type, String value, Boolean FromResource) : this(type, value)
        {
            this.FromResource = FromResource;
        }

        public virtual int Type
        {
            get { return _type; }
            set
            {
                if (_type == value)
                    return;
                _type = value;
                OnPropertyChanged("Type");
            }
        }

        public virtual String Value
        {
            get { return _value; }
            set
            {
                // Ordinal comparison treats two nulls as equal, so assigning null over null raises
                // no event.
                if (string.Equals(_value, value, StringComparison.Ordinal))
                    return;
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        public virtual Boolean FromResource
        {
            get { return _fromResource; }
            set
            {
                if (_fromResource == value)
                    return;
                _fromResource = value;
                OnPropertyChanged("FromResource");
            }
        }

        /// <summary>
        ///     Gets called when a property changes its value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler = this.__PropertyChanged;
                PropertyChangedEventHandler assumed;
                do
                {
                    // If another thread changed the field between the read and CompareExchange,
                    // the returned value differs from assumed, and the combine is retried on the
                    // newer delegate.
                    assumed = handler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.__PropertyChanged, newHandler, assumed);
                }
                while (handler != assumed);
            }
            remove
            {
                PropertyChangedEventHandler handler = this.__PropertyChanged;
                PropertyChangedEventHandler assumed;
                do
                {
                    assumed = handler;
                    // Removal retries the same way until the field still holds the delegate the
                    // removal was computed from.
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.__PropertyChanged, newHandler, assumed);
                }
                while (handler != assumed);
            }
        }

        /// <summary>
        ///     Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">
        ///     The name of the changed property.
        /// </param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the field once into a local prevents a null call if the last handler is
            // removed between the check and the invocation.
            PropertyChangedEventHandler handler = this.__PropertyChanged;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
