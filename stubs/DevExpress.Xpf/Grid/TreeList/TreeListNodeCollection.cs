// Stand-in for the DevExpress WPF controls (DevExpress.Xpf.Grid.TreeList, not served here): the
// child nodes of a tree list node (or the root nodes of a TreeListView), read-only to callers.
using System.Collections.ObjectModel;

namespace DevExpress.Xpf.Grid.TreeList
{
    public class TreeListNodeCollection : ReadOnlyCollection<TreeListNode>
    {
        private readonly TreeListNode _parent;

        public TreeListNodeCollection(TreeListNode parent)
            : base(new System.Collections.Generic.List<TreeListNode>())
        {
            _parent = parent;
        }

        internal void AddNode(TreeListNode node)
        {
            node.ParentNode = _parent;
            Items.Add(node);
        }

        internal void ClearNodes()
        {
            Items.Clear();
        }
    }
}
