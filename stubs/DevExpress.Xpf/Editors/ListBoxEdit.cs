// Stand-in for DevExpress.Xpf.Editors.ListBoxEdit (DevExpress WPF): a WPF ListBox; DisplayMember
// names the item property shown.
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class ListBoxEdit : ListBox
    {
        public string DisplayMember
        {
            get => DisplayMemberPath;
            set => DisplayMemberPath = value;
        }
    }
}
