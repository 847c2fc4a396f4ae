// Stand-in for the DevExpress MVVM view lookup (DevExpress MVVM, not served here): finds the view
// a service shows. The view is the service's ViewTemplate, or else the FrameworkElement class
// named by the document type, or else one named after the view model class (XViewModel → XView,
// X, XWindow, XDialog) or after the service key (XDialogService/XService → XView, XDialog, X);
// it is looked for in the view model's assembly, the host view's, the application's, then the
// other loaded assemblies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;

namespace DevExpress.Mvvm.UI
{
    internal static class ViewLocator
    {
        public static FrameworkElement CreateView(DataTemplate template, string documentType, object viewModel, string serviceKey, DependencyObject host)
        {
            if (template != null && string.IsNullOrEmpty(documentType))
            {
                if (template.LoadContent() is FrameworkElement templated)
                    return templated;
                throw new InvalidOperationException("The service's ViewTemplate must hold a FrameworkElement.");
            }

            List<string> names = CandidateNames(documentType, viewModel, serviceKey);
            if (names.Count == 0)
                throw new InvalidOperationException("No view can be found: neither a view name nor a view model was given.");
            Type viewType = FindType(names, SearchAssemblies(viewModel, host), t => typeof(FrameworkElement).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null);
            if (viewType == null)
                throw new InvalidOperationException("No view class named " + string.Join(", ", names) + " was found.");
            return (FrameworkElement)CreateInstance(viewType);
        }

        /// <summary>
        /// Gives the view its view model (or takes the one the view made), hands over the parameter
        /// and records the parent view model. Returns the view model.
        /// </summary>
        public static object InitializeView(FrameworkElement view, object viewModel, object parameter, object parentViewModel, object hostViewModel)
        {
            if (viewModel != null)
                view.DataContext = viewModel;
            else if (view.ReadLocalValue(FrameworkElement.DataContextProperty) != DependencyProperty.UnsetValue)
                viewModel = view.DataContext;
            if (viewModel == null)
                return null;
            if (parameter != null && viewModel is ISupportParameter supportParameter)
                supportParameter.Parameter = parameter;
            ServiceContainer.SetParentViewModel(viewModel, parentViewModel ?? hostViewModel);
            return viewModel;
        }

        /// <summary>
        /// A view model for a view that has none, by name (XView → XViewModel, X → XViewModel):
        /// a POCO view model for a class marked [POCOViewModel], else a plain instance; null when
        /// there is no such class.
        /// </summary>
        public static object CreateViewModelFor(Type viewType)
        {
            string name = viewType.Name;
            string stem = name.EndsWith("View", StringComparison.Ordinal) ? name.Substring(0, name.Length - 4) : name;
            var names = new List<string> { stem + "ViewModel" };
            Type type = FindType(names, new[] { viewType.Assembly }, t => t.IsClass && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null);
            if (type == null)
                return null;
            return type.IsDefined(typeof(POCOViewModelAttribute), false) ? ViewModelSource.Create(type) : CreateInstance(type);
        }

        private static List<string> CandidateNames(string documentType, object viewModel, string serviceKey)
        {
            var names = new List<string>();
            if (!string.IsNullOrEmpty(documentType))
            {
                names.Add(documentType);
                return names;
            }
            if (viewModel != null)
            {
                string name = ViewModelSource.GetOriginalType(viewModel.GetType()).Name;
                int tick = name.IndexOf('`');
                if (tick >= 0)
                    name = name.Substring(0, tick);
                if (name.EndsWith("ViewModel", StringComparison.Ordinal))
                {
                    string stem = name.Substring(0, name.Length - "ViewModel".Length);
                    names.AddRange(new[] { stem + "View", stem, stem + "Window", stem + "Dialog" });
                }
                else
                {
                    names.Add(name + "View");
                }
            }
            if (!string.IsNullOrEmpty(serviceKey))
            {
                string stem = serviceKey.EndsWith("DialogService", StringComparison.Ordinal) ? serviceKey.Substring(0, serviceKey.Length - "DialogService".Length)
                    : serviceKey.EndsWith("Service", StringComparison.Ordinal) ? serviceKey.Substring(0, serviceKey.Length - "Service".Length)
                    : null;
                if (stem == null)
                    names.Add(serviceKey);
                else if (stem.Length > 0)
                    names.AddRange(new[] { stem + "View", stem + "Dialog", stem });
            }
            return names.Where(n => n.Length > 0).Distinct().ToList();
        }

        /// <summary>The assemblies of the view model, the host view, the application and the entry point.</summary>
        private static List<Assembly> SearchAssemblies(object viewModel, DependencyObject host)
        {
            var first = new List<Assembly>();
            if (viewModel != null)
                first.Add(ViewModelSource.GetOriginalType(viewModel.GetType()).Assembly);
            if (host != null)
                first.Add(host.GetType().Assembly);
            if (Application.Current != null)
                first.Add(Application.Current.GetType().Assembly);
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry != null)
                first.Add(entry);
            return first.Distinct().ToList();
        }

        /// <summary>
        /// The first type matching the names in order, looked for in the given assemblies, then in
        /// the other loaded assemblies that are not the framework's.
        /// </summary>
        private static Type FindType(IList<string> names, IList<Assembly> assemblies, Func<Type, bool> accept)
        {
            Type match = FindTypeIn(names, assemblies, accept);
            if (match != null)
                return match;
            List<Assembly> others = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && !a.GlobalAssemblyCache && !assemblies.Contains(a))
                .ToList();
            return FindTypeIn(names, others, accept);
        }

        private static Type FindTypeIn(IList<string> names, IList<Assembly> assemblies, Func<Type, bool> accept)
        {
            foreach (string name in names)
            {
                foreach (Assembly assembly in assemblies)
                {
                    Type match = LoadableTypes(assembly).FirstOrDefault(t => (t.Name == name || t.FullName == name) && !t.IsAbstract && accept(t));
                    if (match != null)
                        return match;
                }
            }
            return null;
        }

        private static readonly Dictionary<Assembly, Type[]> TypesCache = new Dictionary<Assembly, Type[]>();

        private static Type[] LoadableTypes(Assembly assembly)
        {
            lock (TypesCache)
            {
                if (TypesCache.TryGetValue(assembly, out Type[] cached))
                    return cached;
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                TypesCache[assembly] = types;
                return types;
            }
        }

        private static object CreateInstance(Type type)
        {
            try
            {
                return Activator.CreateInstance(type);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
