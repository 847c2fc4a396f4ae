// Stand-in for the DevExpress MVVM service lookup (DevExpress MVVM, not served here). Each view
// model has a container of services. A service declared on a view (dxmvvm:Interaction.Behaviors)
// registers itself, under its x:Name as key, in the container of the view's DataContext; a dialog
// or navigation service records the view model that opened a view model as its parent. GetService
// and [ServiceProperty] look a service up by key (or by type when no key is named) in the view
// model's own container and its parents', then in ServiceContainer.Default, and last fall back to
// a plain WPF message box service or the window that shows the view model.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DevExpress.Mvvm
{
    public sealed class ServiceContainer
    {
        private static readonly ConditionalWeakTable<object, ServiceContainer> Containers = new ConditionalWeakTable<object, ServiceContainer>();
        private static readonly ConditionalWeakTable<object, StrongBox<object>> Parents = new ConditionalWeakTable<object, StrongBox<object>>();

        private readonly List<KeyValuePair<string, object>> _services = new List<KeyValuePair<string, object>>();

        private ServiceContainer()
        {
        }

        /// <summary>Services for every view model, found after the view models' own.</summary>
        public static ServiceContainer Default { get; } = new ServiceContainer();

        /// <summary>The container of a view model (created on first use).</summary>
        public static ServiceContainer For(object viewModel)
        {
            if (viewModel == null)
                throw new ArgumentNullException(nameof(viewModel));
            return Containers.GetValue(viewModel, _ => new ServiceContainer());
        }

        public void RegisterService(object service)
        {
            RegisterService(null, service);
        }

        /// <summary>Adds the service; a service already registered under the same key is replaced.</summary>
        public void RegisterService(string key, object service)
        {
            if (service == null)
                throw new ArgumentNullException(nameof(service));
            lock (_services)
            {
                _services.RemoveAll(e => ReferenceEquals(e.Value, service) || (key != null && e.Key == key));
                _services.Add(new KeyValuePair<string, object>(string.IsNullOrEmpty(key) ? null : key, service));
            }
        }

        public void UnregisterService(object service)
        {
            lock (_services)
                _services.RemoveAll(e => ReferenceEquals(e.Value, service));
        }

        public T GetService<T>(string key = null, ServiceSearchMode searchMode = ServiceSearchMode.PreferLocal) where T : class
        {
            return (T)Find(this, null, typeof(T), key, searchMode);
        }

        /// <summary>
        /// With a key: the service registered under that key, if it is of the type. Without: a
        /// service of the type registered without a key, else the latest one registered with a key.
        /// </summary>
        private object GetLocal(Type type, string key)
        {
            lock (_services)
            {
                if (!string.IsNullOrEmpty(key))
                    return _services.Where(e => e.Key == key && type.IsInstanceOfType(e.Value)).Select(e => e.Value).LastOrDefault();
                return _services.Where(e => e.Key == null && type.IsInstanceOfType(e.Value)).Select(e => e.Value).LastOrDefault()
                    ?? _services.Where(e => type.IsInstanceOfType(e.Value)).Select(e => e.Value).LastOrDefault();
            }
        }

        /// <summary>The service of the view model, in the order the search mode says.</summary>
        public static object GetService(object viewModel, Type serviceType, string key, ServiceSearchMode searchMode)
        {
            if (viewModel == null)
                throw new ArgumentNullException(nameof(viewModel));
            Containers.TryGetValue(viewModel, out ServiceContainer local);
            return Find(local, viewModel, serviceType, key, searchMode);
        }

        private static object Find(ServiceContainer local, object viewModel, Type serviceType, string key, ServiceSearchMode searchMode)
        {
            var parents = new List<ServiceContainer>();
            if (viewModel != null && searchMode != ServiceSearchMode.LocalOnly)
            {
                foreach (object parent in ParentChain(viewModel))
                    if (Containers.TryGetValue(parent, out ServiceContainer container))
                        parents.Add(container);
            }
            var order = new List<ServiceContainer>();
            if (searchMode == ServiceSearchMode.PreferParents)
            {
                order.AddRange(parents);
                order.Add(local);
            }
            else
            {
                order.Add(local);
                order.AddRange(parents);
            }
            if (searchMode != ServiceSearchMode.LocalOnly && local != Default)
                order.Add(Default);

            foreach (ServiceContainer container in order)
            {
                object service = container?.GetLocal(serviceType, key);
                if (service != null)
                    return service;
            }
            return viewModel != null && searchMode != ServiceSearchMode.LocalOnly
                ? FallbackService(serviceType, viewModel)
                : null;
        }

        /// <summary>The view model that opened this one (dialog, document or navigation), or null.</summary>
        public static object GetParentViewModel(object viewModel)
        {
            return viewModel != null && Parents.TryGetValue(viewModel, out StrongBox<object> box) ? box.Value : null;
        }

        /// <summary>Records the parent; ignored when it is the view model itself or would make a cycle.</summary>
        public static void SetParentViewModel(object viewModel, object parentViewModel)
        {
            if (viewModel == null || ReferenceEquals(viewModel, parentViewModel))
                return;
            if (parentViewModel != null && ParentChain(parentViewModel).Any(p => ReferenceEquals(p, viewModel)))
                return;
            Parents.Remove(viewModel);
            if (parentViewModel != null)
                Parents.Add(viewModel, new StrongBox<object>(parentViewModel));
        }

        private static IEnumerable<object> ParentChain(object viewModel)
        {
            var seen = new HashSet<object>(ReferenceComparer.Instance) { viewModel };
            object parent = GetParentViewModel(viewModel);
            while (parent != null && seen.Add(parent))
            {
                yield return parent;
                parent = GetParentViewModel(parent);
            }
        }

        /// <summary>WPF defaults; where WPF is missing (mono) there is no fallback.</summary>
        private static object FallbackService(Type serviceType, object viewModel)
        {
            try
            {
                return UI.FallbackServices.Create(serviceType, viewModel);
            }
            catch (Exception e) when (e is TypeLoadException || e is System.IO.FileNotFoundException || e is MissingMethodException)
            {
                return null;
            }
        }

        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);
        }
    }
}
