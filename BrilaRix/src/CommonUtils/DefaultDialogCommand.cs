/*
 * Command that runs a settable delegate and reports CanExecute as Enabled combined with
 * CanExecuteHandler's result when a handler is set. Setting Enabled raises CanExecuteChanged so
 * bound controls query CanExecute again.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace BrilaRix.CommonUtils
{
    public class DefaultDialogCommand : ICommand, INotifyPropertyChanged
    {
        public Action<object> ExecuteDelegate
        {
            get { return executeDelegate; }
            set
            {
                if (executeDelegate == value)
                    return;

                executeDelegate = value;
                OnPropertyChanged(this, new PropertyChangedEventArgs("ExecuteDelegate"));
            }
        }

        public Func<bool> CanExecuteHandler
        {
            get { return canExecuteHandler; }
            set
            {
                if (canExecuteHandler == value)
                    return;

                canExecuteHandler = value;
                OnPropertyChanged(this, new PropertyChangedEventArgs("CanExecuteHandler"));
            }
        }

        /// <summary>
        /// Every assignment notifies, even with an unchanged value; the setters call
        /// OnPropertyChanged directly rather than raising the PropertyChanged event.
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set 
            { 
                _enabled = value; 
                OnPropertyChanged(this, new PropertyChangedEventArgs("Enabled"));
            }
        }

        public DefaultDialogCommand()
        {
            // Enabled is set before any CanExecuteChanged subscriber can exist, so this first
            // assignment notifies no one.
            Enabled = true;
            PropertyChanged += OnPropertyChanged;
        }
        
        protected void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Enabled changes reach CanExecuteChanged; replacing CanExecuteHandler does not
            // make subscribers query again.
            if ("Enabled".Equals(e.PropertyName) && CanExecuteChanged != null)
            {
                CanExecuteChanged.Invoke(this, null);
            }
        }

        #region ICommand members

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            if (ExecuteDelegate != null)
                ExecuteDelegate(parameter);
        }

        public bool CanExecute(object parameter)
        {
            // Example: Enabled true with no handler gives true; Enabled false gives false without
            // calling the handler.
            return Enabled && (CanExecuteHandler == null || CanExecuteHandler());
        }

        #endregion // ICommand members

        #region INotifyPropertyChanged members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion // INotifyPropertyChanged members

        #region private members

        private Action<object> executeDelegate;
        private Func<bool> canExecuteHandler;
        private volatile bool _enabled;

        #endregion
    }
}
