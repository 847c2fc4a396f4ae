/*
 * Offers one shared instance that turns a format's page size into WPF points, using MeasureUtil
 * with the format passed in.
 */
using BrilaRix.Model;
using BrilaRix.PrintDoc.Gdi;

namespace BrilaRix.PrintDoc
{
    public class FormatUtils
    {
        protected static FormatUtils Instance = new FormatUtils();

        public static FormatUtils GetInstance()
        {
            return Instance;
        }

        protected MeasureUtil MeasureUtil = MeasureUtil.GetInstance();

        protected FormatUtils()
        {
        }

        /// <summary>
        /// Both page dimensions go through the same conversion with the same format and are
        /// narrowed to float.
        /// </summary>
        public Size GetPageSizeWpfPt(Format format)
        {
            return new Size
            {
                Width = (float) MeasureUtil.GetMeasureInWpfPt(format.Page.Size.Width, format),
                Height = (float)MeasureUtil.GetMeasureInWpfPt(format.Page.Size.Height, format)
            };
        }
    }
}
