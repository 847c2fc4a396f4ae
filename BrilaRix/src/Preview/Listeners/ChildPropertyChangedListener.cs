/*
 * Builds a tree of listeners over an object graph, so that one PropertyChanged stream reports
 * changes anywhere below a root as dotted paths. Each notifying property gets a child listener
 * from the base's Create. When the object reports that property changed, the child listener is
 * replaced for the new value. Unsubscribe tears the tree down.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace BrilaRix.Preview.Listeners
{
	/// <summary>
	/// Listens to one object and, through child listeners, to every property of it that notifies
	/// changes itself. A child's change is raised as "Property.ChildProperty"; a replaced child gets
	/// a new listener.
	/// </summary>
	public class ChildPropertyChangedListener : PropertyChangedListener
	{
		private readonly INotifyPropertyChanged _value;
		private readonly Dictionary<string, PropertyChangedListener> _childListeners = new Dictionary<string, PropertyChangedListener>();

		public ChildPropertyChangedListener(INotifyPropertyChanged value, string propertyName)
		{
			_value = value;
			_propertyName = propertyName;
			_value.PropertyChanged += OnValuePropertyChanged;
			foreach (PropertyInfo property in _value.GetType().GetProperties()
				.Where(p => p.GetIndexParameters().Length == 0 && typeof(INotifyPropertyChanged).IsAssignableFrom(p.PropertyType)))
			{
				// The key must be registered first, because ResetChildListener ignores names that
				// are not in the dictionary. So only these properties ever get child listeners.
				_childListeners[property.Name] = null;
				ResetChildListener(property.Name);
			}
		}

		private void ResetChildListener(string propertyName)
		{
			if (propertyName == null || !_childListeners.TryGetValue(propertyName, out PropertyChangedListener listener))
				return;

			if (listener != null)
			{
				listener.PropertyChanged -= OnChildPropertyChanged;
				listener.Dispose();
			}

			var child = _value.GetType().GetProperty(propertyName).GetValue(_value, null) as INotifyPropertyChanged;
			// Create may return null; the entry then stays null, and the next change of this
			// property tries again.
			listener = Create(child, propertyName);
			if (listener != null)
				listener.PropertyChanged += OnChildPropertyChanged;
			_childListeners[propertyName] = listener;
		}

		private void OnValuePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			ResetChildListener(e.PropertyName);
			// The listener is replaced before the change is raised, so handlers already see the
			// new child being followed.
			RaisePropertyChanged(e.PropertyName);
		}

		private void OnChildPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			RaisePropertyChanged(e.PropertyName);
		}

		protected override void RaisePropertyChanged(string propertyName)
		{
			// Example: a listener named "Item" receives "Font.Size" from its child and raises
			// "Item.Font.Size". With no name, the path is passed on unprefixed.
			base.RaisePropertyChanged(string.IsNullOrEmpty(_propertyName) ? propertyName : _propertyName + "." + propertyName);
		}

		protected override void Unsubscribe()
		{
			_value.PropertyChanged -= OnValuePropertyChanged;
			foreach (PropertyChangedListener listener in _childListeners.Values.Where(l => l != null))
			{
				listener.PropertyChanged -= OnChildPropertyChanged;
				listener.Dispose();
			}
			_childListeners.Clear();
		}
	}
}
