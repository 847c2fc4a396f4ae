/*
 * Wraps a parameterless action and an optional guard as a WPF command: Execute and CanExecute
 * ignore their parameter, and with no guard the command is always enabled.
 */
using System;
using System.Windows.Input;

namespace CADConnect.Utils
{
    /// <summary>
    /// Runs an action; CanExecute is asked again whenever WPF requeries its commands.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public RelayCommand(Action execute) : this(execute, null)
        {
        }

        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers go to CommandManager rather than to a field, so the command never raises
            // this event itself; CommandManager.InvalidateRequerySuggested forces a recheck.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }
}
