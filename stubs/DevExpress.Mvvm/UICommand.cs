// Stand-in for DevExpress.Mvvm.UICommand (DevExpress MVVM, not served here): one button of a
// dialog shown by a dialog service. The service runs Command with a CancelEventArgs when the
// button is pressed; unless the command cancels, the dialog closes and ShowDialog returns this
// UICommand.
using System.Windows.Controls;
using System.Windows.Input;

namespace DevExpress.Mvvm
{
    public class UICommand
    {
        public UICommand()
        {
        }

        public UICommand(object id, object caption, ICommand command, bool isDefault, bool isCancel, object tag = null)
        {
            Id = id;
            Caption = caption;
            Command = command;
            IsDefault = isDefault;
            IsCancel = isCancel;
            Tag = tag;
        }

        public UICommand(object id, object caption, ICommand command, bool isDefault, bool isCancel, object tag,
            bool allowCloseWindow, Dock placement, DialogButtonAlignment alignment, AsyncDisplayMode asyncDisplayMode,
            object glyph, GlyphAlignment glyphAlignment)
            : this(id, caption, command, isDefault, isCancel, tag)
        {
            AllowCloseWindow = allowCloseWindow;
            Placement = placement;
            Alignment = alignment;
            AsyncDisplayMode = asyncDisplayMode;
            Glyph = glyph;
            GlyphAlignment = glyphAlignment;
        }

        public object Id { get; set; }

        /// <summary>The button's content.</summary>
        public object Caption { get; set; }

        /// <summary>Run with a CancelEventArgs; its CanExecute enables the button.</summary>
        public ICommand Command { get; set; }

        /// <summary>The button pressed by Enter.</summary>
        public bool IsDefault { get; set; }

        /// <summary>The button pressed by Escape and by closing the window.</summary>
        public bool IsCancel { get; set; }

        public object Tag { get; set; }

        /// <summary>Recorded only: the dialog service always closes on a button that is not cancelled.</summary>
        public bool AllowCloseWindow { get; set; } = true;

        public Dock Placement { get; set; }

        public DialogButtonAlignment Alignment { get; set; }

        public AsyncDisplayMode AsyncDisplayMode { get; set; }

        public object Glyph { get; set; }

        public GlyphAlignment GlyphAlignment { get; set; }

        public override string ToString()
        {
            return Caption?.ToString() ?? Id?.ToString() ?? base.ToString();
        }
    }
}
