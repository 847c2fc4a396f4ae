/*
 * Abstract base for property-change listeners, with a static factory and the standard dispose
 * pattern. Create picks the subclass: a collection listener when the value also implements
 * INotifyCollectionChanged, a child listener for any other non-null value, and null for a null
 * value. Dispose(true) calls the subclass's Unsubscribe, while the finalizer passes false, so
 * Unsubscribe runs only on explicit disposal.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;

namespace BrilaRix.Preview.Listeners
{
	public abstract class PropertyChangedListener : INotifyPropertyChanged, IDisposable
	{
		#region [Implementation of INotifyPropertyChanged]

		public event PropertyChangedEventHandler PropertyChanged;
		protected string _propertyName;

		protected virtual void RaisePropertyChanged(string propertyName)
		{
			// Copying the delegate to a local first means a handler removed on another thread
			// between the null check and the call cannot cause a NullReferenceException.
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
		#region [Implementation of IDisposable]

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				Unsubscribe();
			}
		}

		#endregion

		~PropertyChangedListener()
		{
			Dispose(false);
		}

		public static PropertyChangedListener Create(INotifyPropertyChanged value)
		{
			return Create(value, null);
		}

		public static PropertyChangedListener Create(INotifyPropertyChanged value, string propertyName)
		{
			// A null value fails this type test, so it falls through to the null return below.
			if (value is INotifyCollectionChanged)
			{
				return new CollectionPropertyChangedListener(value as INotifyCollectionChanged, propertyName);
			}
			return value == null ? (PropertyChangedListener) null : new ChildPropertyChangedListener(value, propertyName);
		}
		protected abstract void Unsubscribe();
	}
}
