// Stand-in for Xceed.Wpf.Toolkit.Core.CancelRoutedEventArgs (Extended WPF Toolkit; this is not the
// real library): routed event data that a handler can use to stop the action the event announces
// (a wizard's move to the next or previous page). 004's handlers read OriginalSource; the
// constructors and Cancel are for the control that raises the event.
using System.Windows;

namespace Xceed.Wpf.Toolkit.Core
{
    public class CancelRoutedEventArgs : RoutedEventArgs
    {
        public CancelRoutedEventArgs()
        {
        }

        public CancelRoutedEventArgs(RoutedEvent routedEvent)
            : base(routedEvent)
        {
        }

        public CancelRoutedEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }

        /// <summary>Set by a handler to stop the announced action.</summary>
        public bool Cancel { get; set; }
    }
}
