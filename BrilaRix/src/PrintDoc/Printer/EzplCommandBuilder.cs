/*
 * Emits EZPL text: GetNativeCommand appends an X offset line and then a Y offset line to the
 * shared buffer, and the base class wraps the buffer into a NicePrinterCommand.
 */
using BrilaRix.Model;

namespace BrilaRix.PrintDoc.Printer
{
    public class EzplCommandBuilder :PrintCommandBuilderBase
    {
        public override IPrinterCommand GetNativeCommand()
        {
            AddXOffset();
            AddYOffset();
            return base.GetNativeCommand();
        }
        
        public virtual void AddYOffset()
        {
            // Dpi is required even when no Y offset is set.
            if(!Dpi.HasValue) throw new System.InvalidOperationException("AddYOffset: Invalid DPI value");
            if (OffsetY.HasValue)
            {
                double offsetY = MeasureUtil.ConvertMeasure(OffsetY.GetValueOrDefault(), Unit.Inches, Units);
                // Ограничение смещения по оси Y: не более -1" и не более 1" вверх-вниз для TDP-43
                if (offsetY < -1) offsetY = -1;
                if (offsetY > 1) offsetY = 1;

                // Inches times dpi, written with an explicit sign and no decimals; for example,
                // 0.25 in at 200 dpi gives "~Q+50", and 0 gives "~Q+0".
                Command.Append(string.Format("~Q{0:+#;-#;+0}\r\n", offsetY * Dpi.GetValueOrDefault()));
            }
        }

        public virtual void AddXOffset()
        {
            double offsetX = GetXOffset();
            // GetXOffset may move the offset into Margins.Left and return 0. Example: 0.1 in at
            // 300 dpi gives "^R30".
            Command.Append(string.Format("^R{0:F0}\r\n", offsetX * Dpi));
        }

        public virtual void AddGapCommand()
        {
            // Page height and gap in millimetres, rounded to whole numbers, as "^Q50,3".
            double pageHeight = MeasureUtil.ConvertMeasure(PageSize.Height, Unit.Millimeters, Units);
            double gap = MeasureUtil.ConvertMeasure(GapValue.GetValueOrDefault(), Unit.Millimeters, Units);
            Command.Append(string.Format("^Q{0:F0},{1:F0}\r\n", pageHeight, gap));
        }
    }
}
