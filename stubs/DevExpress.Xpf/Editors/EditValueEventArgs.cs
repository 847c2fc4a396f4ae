// Stand-in for the DevExpress WPF controls (DevExpress.Xpf.Editors, not served here): the
// arguments and handlers of the editors' EditValueChanging and EditValueChanged routed events.
using System;
using System.Windows;

namespace DevExpress.Xpf.Editors
{
    public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);

    public delegate void EditValueChangingEventHandler(object sender, EditValueChangingEventArgs e);

    /// <summary>An editor's value has changed from OldValue to NewValue.</summary>
    public class EditValueChangedEventArgs : RoutedEventArgs
    {
        public EditValueChangedEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public EditValueChangedEventArgs(RoutedEvent routedEvent, object oldValue, object newValue)
            : this(oldValue, newValue)
        {
            RoutedEvent = routedEvent;
        }

        public object OldValue { get; }
        public object NewValue { get; }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            if (genericHandler is EditValueChangedEventHandler handler)
                handler(genericTarget, this);
            else
                base.InvokeEventHandler(genericHandler, genericTarget);
        }
    }

    /// <summary>
    /// The user is about to change an editor's value from OldValue to NewValue. Setting IsCancel
    /// keeps the old value.
    /// </summary>
    public class EditValueChangingEventArgs : RoutedEventArgs
    {
        public EditValueChangingEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public EditValueChangingEventArgs(RoutedEvent routedEvent, object oldValue, object newValue)
            : this(oldValue, newValue)
        {
            RoutedEvent = routedEvent;
        }

        public object OldValue { get; }
        public object NewValue { get; }
        public bool IsCancel { get; set; }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            if (genericHandler is EditValueChangingEventHandler handler)
                handler(genericTarget, this);
            else
                base.InvokeEventHandler(genericHandler, genericTarget);
        }
    }
}
