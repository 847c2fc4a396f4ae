/*
 * Emits TSPL2 text: GetNativeCommand appends GAP, then SHIFT, then REFERENCE lines to the shared
 * buffer, and the base class wraps the buffer into a NicePrinterCommand.
 */
using BrilaRix.Model;

namespace BrilaRix.PrintDoc.Printer
{
    public class Tspl2CommandBuilder : PrintCommandBuilderBase
    {
        public override IPrinterCommand GetNativeCommand()
        {
            AddGapCommand();
            AddShiftCommand();
            AddReferenceCommand();
            return base.GetNativeCommand();
        }

        public virtual void AddReferenceCommand()
        {
            double offsetX = GetXOffset();
            // X offset in dots; for example, 0.1 in at 203 dpi gives 20.3, written as "REFERENCE
            // 20,0".
            Command.Append(string.Format("REFERENCE {0:F0},0\r\n", offsetX * Dpi));
        }

        public virtual void AddShiftCommand()
        {
            // Dpi is required even when no Y offset is set.
            if(!Dpi.HasValue) throw new System.InvalidOperationException("Invalid DPI value");
            if (OffsetY.HasValue)
            {
                double offsetY = MeasureUtil.ConvertMeasure(OffsetY.GetValueOrDefault(), Unit.Inches, Units);
                // Ограничение смещения по оси Y: не более -1" и не более 1"
                if (offsetY < -1) offsetY = -1;
                if (offsetY > 1) offsetY = 1;

                // Written in dots with no decimals; for example, -1 in at 203 dpi gives "SHIFT
                // -203".
                Command.Append(string.Format("SHIFT {0:F0}\r\n", offsetY * Dpi.GetValueOrDefault()));
            }
        }

        public virtual void AddGapCommand()
        {
            // Gap in inches with two decimals. An unset gap gives "GAP 0.00,0", and 3 mm gives
            // "GAP 0.12,0".
            double gap = MeasureUtil.ConvertMeasure(GapValue.GetValueOrDefault(), Unit.Inches, Units);
            Command.Append($"GAP {gap:F2},0\r\n");
        }
    }
}
