using BrilaRix.Model.LabelEditor;

namespace BrilaRix.ViewModel
{
    /// <summary>
    /// The import grid with its start: StartPoint.X is the start row, StartPoint.Y the start column.
    /// </summary>
    public class PreparedData
    {
        public DataItem[,] Rows { get; set; }

        public System.Drawing.Point StartPoint { get; set; }
    }
}
