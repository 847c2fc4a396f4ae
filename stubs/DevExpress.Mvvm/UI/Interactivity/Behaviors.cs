// Stand-in for DevExpress.Mvvm.UI.Interactivity (DevExpress MVVM, not served here): behaviors
// attached to an element through the dxmvvm:Interaction.Behaviors collection in XAML.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace DevExpress.Mvvm.UI.Interactivity
{
    /// <summary>
    /// Something attached to one element. A Freezable, so that bindings on its properties see the
    /// element's DataContext and names.
    /// </summary>
    public abstract class Behavior : Freezable
    {
        public DependencyObject AssociatedObject { get; private set; }

        protected virtual Type AssociatedType => typeof(DependencyObject);

        public void Attach(DependencyObject obj)
        {
            if (ReferenceEquals(obj, AssociatedObject))
                return;
            if (AssociatedObject != null)
                throw new InvalidOperationException(GetType().Name + " is already attached to another element.");
            if (obj != null && !AssociatedType.IsInstanceOfType(obj))
                throw new InvalidOperationException(GetType().Name + " can only be attached to a " + AssociatedType.Name + ".");
            AssociatedObject = obj;
            if (obj != null)
                OnAttached();
        }

        public void Detach()
        {
            if (AssociatedObject == null)
                return;
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        public new T AssociatedObject => (T)base.AssociatedObject;

        protected override Type AssociatedType => typeof(T);
    }

    /// <summary>The behaviors of one element; adding a behavior attaches it to the element.</summary>
    public sealed class BehaviorCollection : FreezableCollection<Behavior>
    {
        private readonly List<Behavior> _attached = new List<Behavior>();

        public BehaviorCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        public DependencyObject AssociatedObject { get; private set; }

        internal void Attach(DependencyObject owner)
        {
            AssociatedObject = owner;
            Synchronize();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Synchronize();
        }

        private void Synchronize()
        {
            foreach (Behavior removed in _attached.Where(b => !Contains(b)).ToList())
            {
                removed.Detach();
                _attached.Remove(removed);
            }
            if (AssociatedObject == null)
                return;
            foreach (Behavior added in this.Where(b => !_attached.Contains(b)).ToList())
            {
                added.Attach(AssociatedObject);
                _attached.Add(added);
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection();
        }
    }

    public static class Interaction
    {
        // Registered under another name than "Behaviors" so that XAML goes through GetBehaviors,
        // which creates the collection, instead of reading the property directly.
        private static readonly DependencyProperty BehaviorsStoreProperty = DependencyProperty.RegisterAttached(
            "BehaviorsStore", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        /// <summary>The element's behaviors (dxmvvm:Interaction.Behaviors), created on first use.</summary>
        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsStoreProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection();
                obj.SetValue(BehaviorsStoreProperty, behaviors);
                behaviors.Attach(obj);
            }
            return behaviors;
        }
    }
}
