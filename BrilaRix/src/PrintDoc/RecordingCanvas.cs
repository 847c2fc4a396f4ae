/*
 * Each drawing call becomes a closure over its arguments, appended to a list that Apply runs in
 * order against any target canvas, as often as Apply is called. Objects passed in, such as a
 * FontInfo, Transform, Geometry or ImageSource, are kept by reference, so changes made to them
 * before Apply show in the replay. Each replayed draw call builds its own pen and brush on the
 * target from the stored colour, thickness and style, and disposes them when that call returns.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using BrilaRix.PrintDoc.Gdi;

namespace BrilaRix.PrintDoc
{
    /// <summary>
    /// A canvas that only records what is drawn on it, so it can be drawn later, in the same
    /// order, on another canvas with Apply. Pens and brushes made here are made again on the
    /// target when the drawing is applied.
    /// </summary>
    public class RecordingCanvas : ICanvas
    {
        /// <summary>
        /// Holds only what CreatePen was given; no native pen exists behind it until replay.
        /// </summary>
        private sealed class RecordedPen : IPen
        {
            public Color Color;
            public string Style;
            public double Thickness { get; set; }
            public object NativeImpl { get { return null; } }

            public void Dispose()
            {
            }
        }

        private sealed class RecordedBrush : IBrush
        {
            public Color Color;
            public object NativeImpl { get { return null; } }

            public void Dispose()
            {
            }
        }

        /// <summary>
        /// Grows with every recorded call and is never cleared, so each Apply replays the whole
        /// history and makes its pens and brushes again.
        /// </summary>
        private readonly List<Action<ICanvas>> actions = new List<Action<ICanvas>>();

        public object NativeImpl
        {
            get { return null; }
        }

        /// <summary>
        /// Draws everything recorded, in order, on the target.
        /// </summary>
        public void Apply(ICanvas target)
        {
            foreach (var action in actions)
            {
                action(target);
            }
        }

        public void DrawLine(IPen pen, Point point0, Point point1)
        {
            // A pen not made by a RecordingCanvas, or a null pen, reaches the target as null;
            // using skips disposing a null.
            actions.Add(c => { using (var p = Pen(c, pen)) c.DrawLine(p, point0, point1); });
        }

        public void DrawRectangle(IBrush brush, IPen pen, Rect rectangle)
        {
            actions.Add(c => { using (var b = Brush(c, brush)) using (var p = Pen(c, pen)) c.DrawRectangle(b, p, rectangle); });
        }

        public void DrawText(string text, FontInfo fontInfo, Point origin)
        {
            actions.Add(c => c.DrawText(text, fontInfo, origin));
        }

        public void DrawRoundedRectangle(IBrush brush, IPen pen, Rect rectangle, double radiusX, double radiusY)
        {
            actions.Add(c => { using (var b = Brush(c, brush)) using (var p = Pen(c, pen)) c.DrawRoundedRectangle(b, p, rectangle, radiusX, radiusY); });
        }

        public void DrawEllipse(IBrush brush, IPen pen, Point center, double radiusX, double radiusY)
        {
            actions.Add(c => { using (var b = Brush(c, brush)) using (var p = Pen(c, pen)) c.DrawEllipse(b, p, center, radiusX, radiusY); });
        }

        public void DrawImage(ImageSource imageSource, Rect rectangle)
        {
            actions.Add(c => c.DrawImage(imageSource, rectangle));
        }

        public void PushOpacity(double opacity, BrilaRix.Model.Size size)
        {
            // Pushes and Pops reach the target in recorded order, so the target's stack is
            // balanced only if the recording was.
            actions.Add(c => c.PushOpacity(opacity, size));
        }

        public void PushClip(Geometry clipGeometry)
        {
            actions.Add(c => c.PushClip(clipGeometry));
        }

        public void PushTransform(Transform transform)
        {
            actions.Add(c => c.PushTransform(transform));
        }

        public void Pop()
        {
            actions.Add(c => c.Pop());
        }

        public IPen CreatePen(Color color, double thickness, string style = null)
        {
            // The style is stored as given, null included, and passed unchanged to the target's
            // CreatePen.
            return new RecordedPen { Color = color, Thickness = thickness, Style = style };
        }

        public IBrush CreateBrush(Color color)
        {
            return new RecordedBrush { Color = color };
        }

        public void Dispose()
        {
        }

        private static IPen Pen(ICanvas target, IPen pen)
        {
            var recorded = pen as RecordedPen;
            // as yields null for both a null pen and a pen from another canvas, so neither is
            // recreated on the target.
            return recorded == null ? null : target.CreatePen(recorded.Color, recorded.Thickness, recorded.Style);
        }

        private static IBrush Brush(ICanvas target, IBrush brush)
        {
            var recorded = brush as RecordedBrush;
            return recorded == null ? null : target.CreateBrush(recorded.Color);
        }
    }
}
