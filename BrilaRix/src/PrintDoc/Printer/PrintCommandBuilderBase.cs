/*
 * Fluent base for printer command builders. Each setter stores one value and returns the builder.
 * Build calls GetNativeCommand and then sets IsBuilt, after which every setter that calls
 * CheckAccess throws. Text-based subclasses append lines to Command and let the base wrap the text
 * in a NicePrinterCommand. Other subclasses return their own command objects, which read these
 * fields.
 */
using System.Collections.Generic;
using System.Text;
using BrilaRix.Model;

namespace BrilaRix.PrintDoc.Printer
{
    public abstract class PrintCommandBuilderBase : IPrintCommandBuilder
    {
        protected MeasureUtil MeasureUtil = MeasureUtil.GetInstance();
        /// <summary>
        /// Subclass Add* methods append to this in call order, and the base GetNativeCommand uses
        /// its whole content.
        /// </summary>
        protected StringBuilder Command = new StringBuilder();
        /// <summary>
        /// Caller-supplied and shared across builders; MpCommandBuilder keeps its paper ID here.
        /// </summary>
        protected Dictionary<string, object> Context;
        protected float? OffsetX;
        protected float? OffsetY;
        protected float? GapValue;
        protected bool IsBuilt;
        protected Unit Units;
        protected Size PageSize;
        protected float? Dpi;
        protected bool PageRotated;
        protected string FormatName;
        protected MediaType MediaType;
        protected CutType CutType;
        /// <summary>
        /// Created only when GetXOffset first runs, so GetMargins returns null until then.
        /// </summary>
        protected Margins Margins;

        public virtual IPrintCommandBuilder SetGap(float gapValue)
        {
            CheckAccess();
            GapValue = gapValue;

            return this;
        }

        public virtual IPrintCommandBuilder SetYOffset(float yOffset)
        {
            CheckAccess();
            OffsetY = yOffset;
            return this;
        }

        public virtual IPrintCommandBuilder SetUnits(Unit unit)
        {
            CheckAccess();
            Units = unit;
            return this;
        }

        public virtual IPrintCommandBuilder SetDpi(float dpi)
        {
            CheckAccess();
            Dpi = dpi;
            return this;
        }

        public virtual IPrintCommandBuilder SetPageSize(Size pageSize)
        {
            CheckAccess();
            PageSize = pageSize;
            return this;
        }
        public virtual IPrintCommandBuilder SetPageRotated(bool pageIsRotated180)
        {
            CheckAccess();
            PageRotated = pageIsRotated180;
            return this;
        }
        public virtual IPrintCommandBuilder SetFormatName(string formatName)
        {
            CheckAccess();
            FormatName = formatName;
            return this;
        }
        public virtual IPrintCommandBuilder SetMediaType(MediaType mediaType)
        {
            CheckAccess();
            MediaType = mediaType;
            return this;
        }
        public virtual IPrintCommandBuilder SetCutType(CutType cutType)
        {
            CheckAccess();
            CutType = cutType;
            return this;
        }

        public IPrintCommandBuilder SetContext(Dictionary<string, object> context)
        {
            CheckAccess();
            Context = context;
            return this;
        }

        public IPrinterCommand Build()
        {
            var result = GetNativeCommand();
            // IsBuilt is set only after GetNativeCommand returns, so if it throws, the setters
            // stay usable.
            IsBuilt = true;
            return result;
        }

        public virtual IPrintCommandBuilder SetXOffset(float xOffset)
        {
            OffsetX = xOffset;
            return this;
        }

        public virtual Margins GetMargins()
        {
            return Margins;
        }
        

        /// <summary>
        /// Returns the X offset in inches. Without rotation, a positive offset is returned as is,
        /// and a negative one is stored in Margins.Left and becomes 0. With rotation, a positive
        /// offset goes to Margins.Left and becomes 0, and a negative one is negated; for example,
        /// -0.2 in gives 0.2.
        /// </summary>
        protected virtual double GetXOffset()
        {
            if (Margins == null) Margins = new Margins();

            double offsetX = MeasureUtil.ConvertMeasure(OffsetX.GetValueOrDefault(), Unit.Inches, Units);
            if (PageRotated)
            {
                if (offsetX > 0)
                {
                    // Margins.Left gets the unconverted OffsetX, in the builder's Units.
                    Margins.Left = OffsetX.GetValueOrDefault();
                    offsetX = 0;
                }
                else
                {
                    offsetX = (-offsetX);
                }
            }
            else
            {
                if (offsetX < 0)
                {
                    Margins.Left = OffsetX.GetValueOrDefault();
                    offsetX = 0;
                }
            }

            return offsetX;
        }

        protected virtual void CheckAccess()
        {
            if (IsBuilt) throw new System.InvalidOperationException("Command was built");
        }

        public virtual IPrinterCommand GetNativeCommand()
        {
            // Turns all text accumulated so far into the command.
            return new NicePrinterCommand(Command.ToString());
        }
    }
}
