using System.Collections.Generic;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.ViewModel
{
    /// <summary>
    /// The labels of the print-alignment page: one page of the format's layout, where the labels
    /// that the mode picks (the first label, the first row, the first column or all) are drawn as
    /// an outline and the others stay empty, so each outline prints where that label would.
    /// </summary>
    public class AlignLabelsBuilder
    {
        public Format Format { get; set; }

        public AlignMode AlignMode { get; set; }

        public List<Label> GetLabels(bool forPrint)
        {
            return GetLabels(AlignMode, Format);
        }

        public List<Label> GetLabels(AlignMode alignMode, Format format)
        {
            int columns = System.Math.Max(1, format?.Page?.Layout?.Columns ?? 1);
            int rows = System.Math.Max(1, format?.Page?.Layout?.Rows ?? 1);
            var labels = new List<Label>();
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    var label = new Label();
                    if (IsMarked(alignMode, row, column))
                        label.Border = CreateOutline();
                    labels.Add(label);
                }
            }
            return labels;
        }

        private static bool IsMarked(AlignMode alignMode, int row, int column)
        {
            switch (alignMode)
            {
                case AlignMode.OneLabel:
                    return row == 0 && column == 0;
                case AlignMode.OneRow:
                    return row == 0;
                case AlignMode.OneColumn:
                    return column == 0;
                case AlignMode.OnePage:
                    return true;
                default:
                    return false;
            }
        }

        private static Border CreateOutline()
        {
            // Opaque black (ARGB 0xFF000000), one unit thick, solid on all four sides.
            const int black = unchecked((int)0xFF000000);
            return new Border
            {
                LeftBorder = new Pen(1, black, PenPattern.Solid),
                RightBorder = new Pen(1, black, PenPattern.Solid),
                TopBorder = new Pen(1, black, PenPattern.Solid),
                BottomBorder = new Pen(1, black, PenPattern.Solid)
            };
        }
    }
}
