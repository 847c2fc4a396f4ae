using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace BrilaRix.Preview.Listeners
{
	/// <summary>
	/// Listens to a collection and to each of its items that notifies changes. Adding, removing or
	/// replacing items is raised with the collection's property name; an item's change is raised
	/// as "Property.ItemProperty".
	/// </summary>
	public class CollectionPropertyChangedListener : PropertyChangedListener
	{
		private readonly INotifyCollectionChanged _value;
		private readonly Dictionary<INotifyPropertyChanged, PropertyChangedListener> _itemListeners = new Dictionary<INotifyPropertyChanged, PropertyChangedListener>();

		public CollectionPropertyChangedListener(INotifyCollectionChanged value, string propertyName)
		{
			_value = value;
			_propertyName = propertyName;
			_value.CollectionChanged += OnCollectionChanged;
			Subscribe(value as IEnumerable);
		}

		private void Subscribe(IEnumerable items)
		{
			if (items == null)
				return;
			foreach (INotifyPropertyChanged item in items.OfType<INotifyPropertyChanged>())
			{
				if (_itemListeners.ContainsKey(item))
					continue;
				PropertyChangedListener listener = Create(item);
				listener.PropertyChanged += OnItemPropertyChanged;
				_itemListeners.Add(item, listener);
			}
		}

		private void Unsubscribe(IEnumerable items)
		{
			if (items == null)
				return;
			foreach (INotifyPropertyChanged item in items.OfType<INotifyPropertyChanged>())
			{
				if (!_itemListeners.TryGetValue(item, out PropertyChangedListener listener))
					continue;
				listener.PropertyChanged -= OnItemPropertyChanged;
				listener.Dispose();
				_itemListeners.Remove(item);
			}
		}

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Reset)
			{
				// The old items are not given on a reset: all listeners go and the current items
				// get new ones.
				UnsubscribeItems();
				Subscribe(_value as IEnumerable);
			}
			else
			{
				Unsubscribe(e.OldItems);
				Subscribe(e.NewItems);
			}
			base.RaisePropertyChanged(_propertyName);
		}

		private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.RaisePropertyChanged(string.IsNullOrEmpty(_propertyName) ? e.PropertyName : _propertyName + "." + e.PropertyName);
		}

		private void UnsubscribeItems()
		{
			foreach (PropertyChangedListener listener in _itemListeners.Values)
			{
				listener.PropertyChanged -= OnItemPropertyChanged;
				listener.Dispose();
			}
			_itemListeners.Clear();
		}

		protected override void Unsubscribe()
		{
			_value.CollectionChanged -= OnCollectionChanged;
			UnsubscribeItems();
		}
	}
}
