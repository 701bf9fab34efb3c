/*
 * Draws a coordinate label in a white box beside each given pixel point. RefreshPosition replaces
 * the points and invalidates the element, so OnRender redraws them using the mesh's current scale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace JalleRen.FuncDraw
{
    public class TextLayer : FrameworkElement
    {
        private IEnumerable<Point> _points = new List<Point>();
        private readonly MathMesh _funcMesh;

        public TextLayer(MathMesh funcMesh)
        {
            _funcMesh = funcMesh;
        }

        public void RefreshPosition(IEnumerable<Point> points)
        {
            _points = points;
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            // len is the math distance per pixel, derived from the mesh's tag value step, tag
            // scale, tag step and basic size.
            var len = _funcMesh.GraduationTagValueStep.Width * _funcMesh.GraduationTagScale / _funcMesh.GraduationTagStep.Width / _funcMesh.BasicSize.Width;
            foreach (var point in _points)
            {
                // The origin is the board centre and y is flipped; on an 800×600 board with len
                // 0.01, point (500, 200) shows as (1, 1).
                var lenX = Math.Round((point.X - _funcMesh.BoardSize.Width / 2) * len, 2);
                var lenY = Math.Round((_funcMesh.BoardSize.Height / 2 - point.Y) * len, 2);
                var formatted = new FormattedText($"({lenX}, {lenY})", CultureInfo.CurrentCulture, FlowDirection.LeftToRight
                    , new Typeface(new FontFamily("微软雅黑"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal)
                    , 20, FuncContext.NormalBrush);
                // The box starts 5 px from the point and the text 10 px, giving 5 px of padding on
                // every side.
                dc.DrawRectangle(Brushes.White, new Pen(Brushes.Gainsboro, 1), new Rect(new Point(point.X + 5, point.Y + 5), new Size(formatted.Width + 10, formatted.Height + 10)));
                dc.DrawText(formatted, new Point(point.X + 10, point.Y + 10));
            }
        }
    }
}
