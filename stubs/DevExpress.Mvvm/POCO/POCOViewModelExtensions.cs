// Stand-in for DevExpress.Mvvm.POCO.POCOViewModelExtensions (DevExpress MVVM, not served here):
// calls a view model makes on itself (this.RaisePropertyChanged(x => x.Name),
// this.RaisePropertiesChanged(), this.GetService<T>(), this.IsInDesignMode(), ...).
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using DependencyObject = System.Windows.DependencyObject;

namespace DevExpress.Mvvm.POCO
{
    public static class POCOViewModelExtensions
    {
        /// <summary>
        /// Raises PropertyChanged for the property the expression names. For a path
        /// (<c>x => x.A.B.C</c>) the first property, A, is raised, so that bindings to the whole
        /// path read it again.
        /// </summary>
        public static void RaisePropertyChanged<T, TProperty>(this T viewModel, Expression<Func<T, TProperty>> propertyExpression)
        {
            RaisePropertyChanged(viewModel, GetPropertyName(propertyExpression));
        }

        /// <summary>Raises PropertyChanged with an empty name: every property has changed.</summary>
        public static void RaisePropertiesChanged<T>(this T viewModel)
        {
            RaisePropertyChanged(viewModel, string.Empty);
        }

        /// <summary>Raises CanExecuteChanged of the command generated for the method the expression calls.</summary>
        public static void RaiseCanExecuteChanged<T>(this T viewModel, Expression<Action<T>> methodExpression)
        {
            if (viewModel == null)
                throw new ArgumentNullException(nameof(viewModel));
            if (!(methodExpression?.Body is MethodCallExpression call))
                throw new ArgumentException("The expression must call a method of the view model, as in x => x.Save().", nameof(methodExpression));
            PropertyInfo property = viewModel.GetType().GetProperty(call.Method.Name + "Command", BindingFlags.Public | BindingFlags.Instance);
            if (property == null)
                throw new InvalidOperationException(viewModel.GetType() + " has no command for " + call.Method.Name + ": it must be created with ViewModelSource.Create.");
            (property.GetValue(viewModel) as DelegateCommandBase)?.RaiseCanExecuteChanged();
        }

        public static TService GetService<TService>(this object viewModel, ServiceSearchMode searchMode = ServiceSearchMode.PreferLocal) where TService : class
        {
            return (TService)ServiceContainer.GetService(viewModel, typeof(TService), null, searchMode);
        }

        public static TService GetService<TService>(this object viewModel, string key, ServiceSearchMode searchMode = ServiceSearchMode.PreferLocal) where TService : class
        {
            return (TService)ServiceContainer.GetService(viewModel, typeof(TService), key, searchMode);
        }

        /// <summary>The view model this one was shown for (the navigation or dialog parameter's owner), if it is a T.</summary>
        public static TViewModel GetParentViewModel<TViewModel>(this object viewModel) where TViewModel : class
        {
            return ServiceContainer.GetParentViewModel(viewModel) as TViewModel;
        }

        /// <summary>True inside a XAML designer; false at run time and where WPF is missing.</summary>
        public static bool IsInDesignMode(this object viewModel)
        {
            try
            {
                return IsInDesignModeCore();
            }
            catch (Exception e) when (e is TypeLoadException || e is System.IO.FileNotFoundException || e is MissingMethodException)
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsInDesignModeCore()
        {
            return (bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue;
        }

        internal static void RaisePropertyChanged(object viewModel, string propertyName)
        {
            if (viewModel == null)
                throw new ArgumentNullException(nameof(viewModel));
            if (viewModel is IPOCOViewModel poco)
            {
                poco.RaisePropertyChanged(propertyName);
                return;
            }
            MethodInfo raise = POCOTypeBuilder.FindRaiseMethod(viewModel.GetType());
            if (raise == null)
                throw new InvalidOperationException(viewModel.GetType() + " was not created with ViewModelSource.Create and has no RaisePropertyChanged(string) method.");
            raise.Invoke(viewModel, new object[] { propertyName });
        }

        private static string GetPropertyName(LambdaExpression expression)
        {
            Expression body = expression?.Body;
            while (body is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
                body = unary.Operand;
            if (!(body is MemberExpression member))
                throw new ArgumentException("The expression must name a property, as in x => x.Name.");

            // Walk to the member nearest the lambda's parameter; stop at anything else (a captured value).
            MemberExpression nearestToParameter = member;
            Expression inner = member.Expression;
            while (inner is MemberExpression innerMember)
            {
                nearestToParameter = innerMember;
                inner = innerMember.Expression;
            }
            return inner is ParameterExpression ? nearestToParameter.Member.Name : member.Member.Name;
        }
    }
}
