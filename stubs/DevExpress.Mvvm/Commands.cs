// Stand-in for DevExpress.Mvvm's commands (DevExpress MVVM, not served here): ICommand<T>,
// DelegateCommand and DelegateCommand<T>. A command calls its delegates; its CanExecuteChanged is
// raised by RaiseCanExecuteChanged and, unless turned off, also by WPF's CommandManager.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace DevExpress.Mvvm
{
    public interface ICommand<T> : ICommand
    {
        void Execute(T param);
        bool CanExecute(T param);
    }

    /// <summary>Shared event plumbing of the two delegate commands.</summary>
    public abstract class DelegateCommandBase
    {
        private EventHandler _canExecuteChanged;
        private readonly bool _useCommandManager;

        protected DelegateCommandBase(bool? useCommandManager)
        {
            _useCommandManager = useCommandManager ?? true;
        }

        protected void AddCanExecuteChanged(EventHandler handler)
        {
            _canExecuteChanged += handler;
            if (_useCommandManager)
                CommandManagerLink.Add(handler);
        }

        protected void RemoveCanExecuteChanged(EventHandler handler)
        {
            _canExecuteChanged -= handler;
            if (_useCommandManager)
                CommandManagerLink.Remove(handler);
        }

        /// <summary>Tells the bound controls to ask CanExecute again.</summary>
        public void RaiseCanExecuteChanged()
        {
            _canExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class DelegateCommand : DelegateCommandBase, ICommand
    {
        private readonly Action _executeMethod;
        private readonly Func<bool> _canExecuteMethod;

        public DelegateCommand(Action executeMethod)
            : this(executeMethod, null, null)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod, bool? useCommandManager = null)
            : base(useCommandManager)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecuteMethod = canExecuteMethod;
        }

        public event EventHandler CanExecuteChanged
        {
            add { AddCanExecuteChanged(value); }
            remove { RemoveCanExecuteChanged(value); }
        }

        public bool CanExecute()
        {
            return _canExecuteMethod == null || _canExecuteMethod();
        }

        /// <summary>Runs the action when CanExecute allows it.</summary>
        public void Execute()
        {
            if (CanExecute())
                _executeMethod();
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute();
        }

        void ICommand.Execute(object parameter)
        {
            Execute();
        }
    }

    public class DelegateCommand<T> : DelegateCommandBase, ICommand<T>
    {
        private readonly Action<T> _executeMethod;
        private readonly Func<T, bool> _canExecuteMethod;

        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, null, null)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod, bool? useCommandManager = null)
            : base(useCommandManager)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecuteMethod = canExecuteMethod;
        }

        public event EventHandler CanExecuteChanged
        {
            add { AddCanExecuteChanged(value); }
            remove { RemoveCanExecuteChanged(value); }
        }

        public bool CanExecute(T param)
        {
            return _canExecuteMethod == null || _canExecuteMethod(param);
        }

        /// <summary>Runs the action with the parameter when CanExecute allows it.</summary>
        public void Execute(T param)
        {
            if (CanExecute(param))
                _executeMethod(param);
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute(CommandParameterConverter.Convert<T>(parameter));
        }

        void ICommand.Execute(object parameter)
        {
            Execute(CommandParameterConverter.Convert<T>(parameter));
        }
    }

    /// <summary>Turns a command parameter from XAML (often a string) into the type a command takes.</summary>
    internal static class CommandParameterConverter
    {
        public static T Convert<T>(object parameter)
        {
            return (T)Convert(parameter, typeof(T));
        }

        public static object Convert(object parameter, Type targetType)
        {
            if (parameter == null)
                return targetType.IsValueType ? Activator.CreateInstance(targetType) : null;
            if (targetType.IsInstanceOfType(parameter))
                return parameter;
            Type underlying = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (underlying.IsEnum)
                return parameter is string text ? Enum.Parse(underlying, text, true) : Enum.ToObject(underlying, parameter);
            TypeConverter converter = TypeDescriptor.GetConverter(underlying);
            if (converter.CanConvertFrom(parameter.GetType()))
                return converter.ConvertFrom(null, CultureInfo.InvariantCulture, parameter);
            return System.Convert.ChangeType(parameter, underlying, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Joins command handlers to WPF's CommandManager.RequerySuggested. The WPF call sits in its own
    /// method so that, where WPF is missing (mono), the command still works without it.
    /// </summary>
    internal static class CommandManagerLink
    {
        public static void Add(EventHandler handler)
        {
            try { AddCore(handler); } catch (Exception) { /* no WPF here */ }
        }

        public static void Remove(EventHandler handler)
        {
            try { RemoveCore(handler); } catch (Exception) { /* no WPF here */ }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AddCore(EventHandler handler)
        {
            CommandManager.RequerySuggested += handler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RemoveCore(EventHandler handler)
        {
            CommandManager.RequerySuggested -= handler;
        }
    }
}
