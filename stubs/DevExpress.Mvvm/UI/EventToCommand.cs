// Stand-in for DevExpress.Mvvm.UI's EventToCommand and EventArgsConverterBase (DevExpress MVVM,
// not served here): a behavior that runs a command when an event of its element is raised, with
// the command parameter, or the event's arguments turned into one by an IEventArgsConverter.
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using DevExpress.Mvvm.UI.Interactivity;

namespace DevExpress.Mvvm.UI
{
    public interface IEventArgsConverter
    {
        object Convert(object sender, object args);
    }

    /// <summary>A converter for one type of event arguments; other arguments give null.</summary>
    public abstract class EventArgsConverterBase<TArgs> : IEventArgsConverter
    {
        object IEventArgsConverter.Convert(object sender, object args)
        {
            return args is TArgs typed ? Convert(sender, typed) : null;
        }

        protected abstract object Convert(object sender, TArgs args);
    }

    public class EventToCommand : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            nameof(Command), typeof(ICommand), typeof(EventToCommand), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            nameof(CommandParameter), typeof(object), typeof(EventToCommand), new PropertyMetadata(null));

        private EventInfo _event;
        private Delegate _handler;

        /// <summary>The event of the element (Loaded when not set).</summary>
        public string EventName { get; set; } = "Loaded";

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        /// <summary>Turns the event's arguments into the command parameter.</summary>
        public IEventArgsConverter EventArgsConverter { get; set; }

        /// <summary>Passes the event's arguments themselves when there is no parameter or converter.</summary>
        public bool PassEventArgsToCommand { get; set; }

        protected override void OnAttached()
        {
            base.OnAttached();
            _event = AssociatedObject.GetType().GetEvent(EventName);
            if (_event == null)
                throw new InvalidOperationException(AssociatedObject.GetType().Name + " has no event " + EventName + ".");
            MethodInfo onEvent = typeof(EventToCommand).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic);
            _handler = Delegate.CreateDelegate(_event.EventHandlerType, this, onEvent);
            _event.AddEventHandler(AssociatedObject, _handler);
        }

        protected override void OnDetaching()
        {
            _event?.RemoveEventHandler(AssociatedObject, _handler);
            _event = null;
            _handler = null;
            base.OnDetaching();
        }

        private void OnEvent(object sender, EventArgs e)
        {
            object parameter = CommandParameter
                               ?? (EventArgsConverter != null ? EventArgsConverter.Convert(sender, e)
                                   : PassEventArgsToCommand ? e : null);
            ICommand command = Command;
            if (command != null && command.CanExecute(parameter))
                command.Execute(parameter);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new EventToCommand();
        }
    }
}
