/*
 * Code-behind for an action tree in which changing a parent's Enabled cell pushes the same value
 * down to all descendant rows.
 */
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using System.Windows.Controls;
using BrilaRix.ViewModel;

namespace BrilaRix.Components
{
    public partial class PrinterTypeActionsPanel : UserControl
    {
        public PrinterTypeActionsPanel()
        {
            InitializeComponent();
        }


        private void TreeListView_CellValueChanging(object sender, TreeListCellValueChangedEventArgs e)
        {
            // Cascades only for the Enabled column, only when EditorStateField is null and only
            // when the node has children. CheckNodes sets the node itself, then recurses.
            if (e.Column.FieldName == "Enabled" && ((ActionWrapper)e.Row).EditorStateField == null)
            {

                if (e.Node.Nodes.Count > 0)
                    CheckNodes(e.Node, ((bool)e.Value));
            }
        }

        private void CheckNodes(TreeListNode node,bool value)
        {
            ((ActionWrapper)node.Content).Enabled = value;
            foreach (TreeListNode n in node.Nodes)
            {
                CheckNodes(n,value);
            }
        }
    }
}
