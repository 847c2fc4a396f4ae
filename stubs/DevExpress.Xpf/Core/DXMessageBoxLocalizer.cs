// Stand-in for the DevExpress WPF message box strings (DevExpress.Xpf.Core, not served here): the
// captions of the message box buttons, kept in a table that PopulateStringTable fills and a derived
// localizer can override with AddString. Active is the localizer in use.
using System.Collections.Generic;

namespace DevExpress.Xpf.Core
{
    public enum DXMessageBoxStringId
    {
        Ok,
        Cancel,
        Yes,
        No
    }

    public class DXMessageBoxLocalizer
    {
        private static DXMessageBoxLocalizer _active;
        private readonly Dictionary<DXMessageBoxStringId, string> _strings = new Dictionary<DXMessageBoxStringId, string>();

        public DXMessageBoxLocalizer()
        {
            PopulateStringTable();
        }

        /// <summary>The localizer the message box takes its captions from.</summary>
        public static DXMessageBoxLocalizer Active
        {
            get => _active ?? (_active = new DXMessageBoxLocalizer());
            set => _active = value;
        }

        public string GetLocalizedString(DXMessageBoxStringId id)
        {
            return _strings.TryGetValue(id, out string text) ? text : id.ToString();
        }

        /// <summary>Fills the table with the English captions.</summary>
        protected virtual void PopulateStringTable()
        {
            AddString(DXMessageBoxStringId.Ok, "OK");
            AddString(DXMessageBoxStringId.Cancel, "Cancel");
            AddString(DXMessageBoxStringId.Yes, "Yes");
            AddString(DXMessageBoxStringId.No, "No");
        }

        protected void AddString(DXMessageBoxStringId id, string text)
        {
            _strings[id] = text;
        }
    }
}
