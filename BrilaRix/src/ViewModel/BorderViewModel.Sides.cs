using DevExpress.Mvvm.POCO;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.ViewModel
{
    public partial class BorderViewModel
    {
        /// <summary>
        /// Applies the current size, colour and style to one side. A side without a line gets one;
        /// a side whose line already has these values loses it; any other line is replaced. The
        /// inner lines are set only while they are shown.
        /// </summary>
        private void SetBorder(BorderSide side)
        {
            Border border = BorderInfoPrototype.BorderPrototype;
            switch (side)
            {
                case BorderSide.Top:
                    border.TopBorder = NextPen(border.TopBorder);
                    break;
                case BorderSide.Bottom:
                    border.BottomBorder = NextPen(border.BottomBorder);
                    break;
                case BorderSide.Left:
                    border.LeftBorder = NextPen(border.LeftBorder);
                    break;
                case BorderSide.Right:
                    border.RightBorder = NextPen(border.RightBorder);
                    break;
                case BorderSide.HCenter:
                    if (BorderInfoPrototype.ShowHCenter)
                        BorderInfoPrototype.HCenter = NextPen(BorderInfoPrototype.HCenter);
                    break;
                case BorderSide.VCenter:
                    if (BorderInfoPrototype.ShowVCenter)
                        BorderInfoPrototype.VCenter = NextPen(BorderInfoPrototype.VCenter);
                    break;
                default:
                    return;
            }
            this.RaisePropertyChanged(x => x.BorderInfoPrototype);
        }

        private Pen NextPen(Pen current)
        {
            float thickness = (float)Size;
            if (current != null && current.Thickness == thickness && current.Color == Color && current.Pattern == Style)
                return null;
            return new Pen(thickness, Color, Style);
        }
    }
}
