/*
 * Wraps a System.Drawing pen whose colour, width and dash style are fixed but whose opacity is
 * read from a callback each time the pen is requested. On each access the opacity is adjusted
 * through OpacityUtil and compared with the value the current pen was built with. The pen and its
 * brush are rebuilt whenever that value changes. Dispose, like every rebuild, releases both native
 * objects.
 */
namespace BrilaRix.PrintDoc.Gdi.WinForms
{
    using System;
    using System.Drawing;
    using BrilaRix.PrintDoc.Gdi;
    using BrilaRix.PrintDoc.Utils;
    using Pen = System.Drawing.Pen;

    public class PenImpl : IPen
    {
        protected OpacityUtil OpacityUtil = OpacityUtil.GetInstance();

        /// <summary>
        /// Called on every Pen access, so a changing result causes a new pen.
        /// </summary>
        protected Func<double> OpacityFunc;
        /// <summary>
        /// Opacity the current pen was built with. It is null until the first build and after
        /// Dispose.
        /// </summary>
        private double? _penOpacity;

        private Pen _pen;
        private BrushImpl _brush;
        public string Style { get; private set; }
        public System.Drawing.Color Color { get; private set; }
        public double Thickness { get; private set; }

        public PenImpl(System.Drawing.Color color, float thickness, string style, Func<double> opacityFunc)
        {
            OpacityFunc = opacityFunc;
            Style = style;
            Thickness = thickness;
            Color = color;
        }

        /// <summary>
        /// Disposes the previous pen and brush first. The new brush captures this fixed opacity, so
        /// later calls to OpacityFunc do not change it.
        /// </summary>
        protected void CreatePen(double opacity)
        {
            DestroyPen();

            _brush = new BrushImpl(Color, () => opacity);
            _pen = new Pen(_brush.Brush, (float)Thickness);
            _penOpacity = opacity;

            System.Drawing.Drawing2D.DashStyle? penStyle = null;
            // "dotted" and "dashed" set a dash style. Any other value, null included, leaves the
            // pen solid.
            switch (Style)
            {
                case "dotted":
                    penStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    break;
                case "dashed":
                    penStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                    break;
            }
            if (penStyle.HasValue)
            {
                _pen.DashStyle = penStyle.Value;
            }
        }

        protected void DestroyPen()
        {
            if (_pen != null)
            {
                _pen.Dispose();
                _pen = null;
            }
            if (_brush != null)
            {
                _brush.Dispose();
                _brush = null;
            }
        }

        public object NativeImpl
        {
            get { return Pen; }
        }

        public Pen Pen
        {
            get
            {
                var opacity = OpacityUtil.AdjustOpacity(OpacityFunc());
                // A null recorded opacity is compared as 0. When the value differs, the pen
                // returned earlier is disposed, so callers should not keep it across accesses.
                if (_pen == null || !OpacityUtil.Equal(opacity, _penOpacity ?? 0))
                    CreatePen(opacity);
                return _pen;
            }
        }

        public void Dispose()
        {
            DestroyPen();
        }
    }
}
