// Stand-in for the DevExpress WPF controls (DevExpress.Xpf.Editors, not served here): the extra
// buttons an editor shows at its right edge. Each one is a WPF button, so Content, Command,
// CommandParameter and IsEnabled work as on any button.
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    /// <summary>An editor button that runs its Command when clicked.</summary>
    public class CommandButtonInfo : Button
    {
        public CommandButtonInfo()
        {
            MinWidth = 18;
            Margin = new System.Windows.Thickness(1, 0, 0, 0);
            Focusable = false;
        }
    }

    /// <summary>An editor button with its own content (for example "+" or "-").</summary>
    public class ButtonInfo : CommandButtonInfo
    {
    }

    /// <summary>The buttons of one editor, in the order they are shown.</summary>
    public class ButtonInfoCollection : ObservableCollection<ButtonInfo>
    {
    }
}
