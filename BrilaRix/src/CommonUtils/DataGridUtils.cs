/*
 * Finds rows, cells and their indexes in a WPF DataGrid by walking the visual tree and the item
 * container generator. Rows and cell presenters may not exist yet for virtualized items. GetRow
 * and GetCell therefore scroll the target into view and retry once, and the result can still be
 * null.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace BrilaRix.CommonUtils
{
    public class DataGridUtils
    {
        private static DataGridUtils INSTANCE;

        private DataGridUtils() { }

        public static DataGridUtils Instance()
        {
            if (INSTANCE == null)
            {
                INSTANCE = new DataGridUtils();
            }

            return INSTANCE;
        }

        /// <summary>
        /// Returns null for a null row. If the row has no generated cells presenter, scrolling the
        /// row and column into view creates it; column is the container index within that
        /// presenter.
        /// </summary>
        public DataGridCell GetCell(DataGrid grid, DataGridRow row, int column)
        {
            if (row != null)
            {
                DataGridCellsPresenter presenter = GetVisualChild<DataGridCellsPresenter>(row);

                if (presenter == null)
                {
                    grid.ScrollIntoView(row, grid.Columns[column]);
                    presenter = GetVisualChild<DataGridCellsPresenter>(row);
                }
                
                return (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
            }
            
            return null;
        }
        
        /// <summary>
        /// Depth-first search: each child is tested, then its descendants, before the next sibling,
        /// so the first match in that order is returned; default (null) when nothing matches.
        /// </summary>
        public static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            T child = default(T);

            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        public DataGridRow GetRow(DataGrid grid, int index)
        {
            // ContainerFromIndex returns null for a row without a generated container;
            // UpdateLayout and ScrollIntoView produce it before the second attempt.
            DataGridRow row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            if (row == null)
            {
                // May be virtualized, bring into view and try again.
                grid.UpdateLayout();
                grid.ScrollIntoView(grid.Items[index]);
                row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            }
            
            return row;
        }

        public DataGridCell GetDataGridCell(DataGridCellInfo cellInfo)
        {
            FrameworkElement frameworkElement = cellInfo.Column.GetCellContent(cellInfo.Item);
            if (frameworkElement != null)
            {
                // The content element's Parent is taken to be the cell.
                return (DataGridCell)frameworkElement.Parent;
            }

            return null;
        }

        //
        // Summary:
        //     Returns the index of the column that contains a specific System.Windows.Controls.DataGridCell.
        public int GetColumnIndex (DataGridCell dataGridCell)
        {
            // DisplayIndex is the on-screen position, which differs from the index in grid.Columns
            // once columns are reordered.
            return dataGridCell.Column.DisplayIndex;
        }

        public int GetRowIndex(DataGridCell dataGridCell)
        {
            // RowDataItem is a non-public DataGridCell property read by reflection; IndexOf
            // returns -1 when that item is not in the grid's Items.
            PropertyInfo propertyInfo = dataGridCell.GetType().GetProperty("RowDataItem", BindingFlags.NonPublic | BindingFlags.Instance);
            return GetDataGridFromChild(dataGridCell).Items.IndexOf(propertyInfo.GetValue(dataGridCell, null));
        }
        
        /// <summary>
        /// Climbs the visual tree recursively until a parent is a DataGrid; reaching the root
        /// without one throws NullReferenceException.
        /// </summary>
        public static DataGrid GetDataGridFromChild(DependencyObject dataGridPart)
        {
            if (VisualTreeHelper.GetParent(dataGridPart) == null)
                throw new System.NullReferenceException("Control is null.");

            if (VisualTreeHelper.GetParent(dataGridPart) is DataGrid)
                return (DataGrid)VisualTreeHelper.GetParent(dataGridPart);
            else
                return DataGridUtils.GetDataGridFromChild(VisualTreeHelper.GetParent(dataGridPart));
        }
    }
}
