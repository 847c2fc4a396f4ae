/*
 * Wraps a color and an opacity source as a lazily created GDI+ SolidBrush. Each read of Brush asks
 * the opacity function again and rebuilds the cached brush only when the adjusted value differs
 * from the one it was built with. Dispose releases the cached brush, and a later read builds a new
 * one.
 */
using System.Drawing;
using System;
using BrilaRix.PrintDoc.Utils;

namespace BrilaRix.PrintDoc.Gdi.WinForms
{
    public class BrushImpl : IBrush
    {
        protected OpacityUtil OpacityUtil = OpacityUtil.GetInstance();

        protected Func<double> OpacityFunc;
        protected Color Color;
        private double? _brushOpacity;
        private Brush _brush;

        public BrushImpl(Color color, Func<double> opacityFunc)
        {
            OpacityFunc = opacityFunc;
            Color = color;
        }

        public Brush Brush
        {
            get
            {
                var opacity = OpacityUtil.AdjustOpacity(OpacityFunc());
                if (_brush == null || !OpacityUtil.Equal(opacity, _brushOpacity.GetValueOrDefault()))
                {
                    CreateBrush(opacity);
                }
                return _brush;
            }
        }

        protected void CreateBrush(double opacity)
        {
            DestroyBrush();
            // Alpha is the color's own alpha combined with the opacity, scaled to 0..255 and
            // truncated by the int cast: a combined value of 0.5 gives 127.
            _brush = new SolidBrush(Color.FromArgb((int)(255 * OpacityUtil.CombineOpacity(Color.A / 255d, opacity)), Color.R, Color.G, Color.B));
            _brushOpacity = opacity;
        }

        protected void DestroyBrush()
        {
            if (_brush != null)
            {
                _brush.Dispose();
                _brush = null;
            }
        }

        #region IGraphicResource Members

        public object NativeImpl
        {
            get { return Brush; }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            DestroyBrush();
        }

        #endregion
    }
}
