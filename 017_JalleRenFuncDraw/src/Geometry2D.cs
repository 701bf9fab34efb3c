using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace JalleRen.FuncDraw
{
    /// <summary>
    /// Helpers for angles, points and fitting one rectangle into another in WPF coordinates.
    /// </summary>
    public static class Geometry2D
    {
        public static double AngleInDegreesToRadians(double angleInDegrees)
        {
            // Example: 90 / 180 * PI gives PI / 2.
            return angleInDegrees / 180 * Math.PI;
        }

        public static double AngleInRadiansToDegrees(double angleInDegrees)
        {
            // The parameter holds radians despite its name; PI / PI * 180 gives 180.
            return angleInDegrees / Math.PI * 180;
        }

        public static Vector UnitVecor(double angleInDegrees)
        {
            // Cos and Sin take radians, so the degrees are converted first.
            var a = AngleInDegreesToRadians(angleInDegrees);

            // Y is negated because WPF's y axis points down, so 90 degrees gives (0, -1), which
            // points up on screen.
            return new Vector(Math.Cos(a), -Math.Sin(a));
        }

        /// <summary>
        /// Starts from Rect.Empty so the first point defines the box; an empty sequence returns
        /// Rect.Empty.
        /// </summary>
        public static Rect UnionRect(IEnumerable<Point> points)
        {
            if (points == null)
            {
                throw new ArgumentNullException("points");
            }

            var rect = Rect.Empty;

            foreach (Point item in points)
            {
                rect.Union(item);
            }
            return rect;
        }
        /// <summary>
        /// Same as the point overload; an empty sequence returns Rect.Empty.
        /// </summary>
        public static Rect UnionRect(IEnumerable<Rect> rects)
        {
            if (rects == null)
            {
                throw new ArgumentNullException("rects");
            }

            var rect = Rect.Empty;

            foreach (Rect item in rects)
            {
                rect.Union(item);
            }
            return rect;
        }

        public static Point Midpoint(Point point1, Point point2)
        {
            return new Point((point1.X + point2.X) / 2, (point1.Y + point2.Y) / 2);
        }

        /// <summary>
        /// The midpoint of the top-left and bottom-right corners.
        /// </summary>
        public static Point Center(this Rect rect)
        {
            return Midpoint(rect.TopLeft, rect.BottomRight);
        }

        /// <summary>
        /// Scales innerRect, keeping its aspect ratio, and centres it on outerRect; the result is a
        /// new Rect.
        /// </summary>
        public static Rect FillInto(this Rect innerRect, Rect outerRect, RectStretch stretch = RectStretch.Uniform)
        {
            // Only the size of innerRect matters, since its position is always replaced.
            if (!Finite.IsFinite(innerRect.Size))
            {
                throw new ArgumentException("innerRect 包含无效的宽高值", "innerRect");
            }
            // A zero width skips the outerRect check and the stretch switch and always takes
            // UniformToFill.
            if (!innerRect.Width.Equals(0))
            {
                if (!Finite.IsFinite(outerRect))
                {
                    throw new ArgumentException("outerRect 包含无效值", "outerRect");
                }

                switch (stretch)
                {
                    case RectStretch.Uniform:
                        return FillIntoByUniform(innerRect, outerRect);

                    case RectStretch.UniformToFill:
                        return FillIntoByUniformToFill(innerRect, outerRect);

                    default:
                        throw new ArgumentOutOfRangeException("stretch");
                }
            }

            return FillIntoByUniformToFill(innerRect, outerRect);
        }

        /// <summary>
        /// Keeps the aspect ratio: a 4x2 size set to width 8 becomes 8x4.
        /// </summary>
        public static Size UniformSetWidth(this Size size, double width)
        {
            if (!Finite.IsFinite(width))
            {
                throw new ArgumentException("width值无效。", "width");
            }

            // A zero source width makes this divide by zero.
            var height = width / size.Width * size.Height;
            size.Width = width;
            size.Height = height;
            return size;
        }

        public static Rect UniformSetWidth(this Rect rect, double width)
        {
            if (!Finite.IsFinite(rect.Size))
            {
                throw new ArgumentException("rect值无效。", "rect");
            }
            if (!Finite.IsFinite(width))
            {
                throw new ArgumentException("width值无效。", "width");
            }
            var height = width / rect.Width * rect.Height;
            rect.Width = width;
            rect.Height = height;
            return rect;
        }
        public static Size UniformSetHeight(this Size size, double height)
        {
            if (!Finite.IsFinite(size))
            {
                throw new ArgumentException("size值无效。", "size");
            }
            if (!Finite.IsFinite(height))
            {
                throw new ArgumentException("height值无效。", "height");
            }
            // Example: 4x2 with height 4 gives width 8.
            var width = height / size.Height * size.Width;
            size.Width = width;
            size.Height = height;
            return size;
        }
        public static Rect UniformSetHeight(this Rect rect, double height)
        {
            if (!Finite.IsFinite(rect.Size))
            {
                throw new ArgumentException("rect值无效。", "rect");
            }
            if (!Finite.IsFinite(height))
            {
                throw new ArgumentException("height值无效。", "height");
            }
            var width = height / rect.Height * rect.Width;
            rect.Width = width;
            rect.Height = height;
            return rect;
        }

        /// <summary>
        /// Fits entirely inside outerRect; a wider inner rect is limited by the outer width.
        /// </summary>
        private static Rect FillIntoByUniform(this Rect innerRect, Rect outerRect)
        {
            var innerRectRatio = innerRect.Width / innerRect.Height;
            var outerRectRatio = outerRect.Width / outerRect.Height;
            if (innerRectRatio > outerRectRatio)
            {
                // Example: inner 4x1 into outer 2x2 gives height 1 / 4 * 2 = 0.5 and width 2.
                innerRect.Height = innerRect.Height / innerRect.Width * outerRect.Width;
                innerRect.Width = outerRect.Width;
            }
            else
            {
                innerRect.Width = innerRect.Width / innerRect.Height * outerRect.Height;
                innerRect.Height = outerRect.Height;
            }
            // Centres the scaled rect on outerRect along both axes.
            innerRect.X = outerRect.X + outerRect.Width / 2 - innerRect.Width / 2;
            innerRect.Y = outerRect.Y + outerRect.Height / 2 - innerRect.Height / 2;
            return innerRect;
        }

        /// <summary>
        /// Covers outerRect completely, so one side overflows; the comparison is reversed from
        /// FillIntoByUniform.
        /// </summary>
        private static Rect FillIntoByUniformToFill(this Rect innerRect, Rect outerRect)
        {
            var innerRectRatio = innerRect.Width / innerRect.Height;
            var outerRectRatio = outerRect.Width / outerRect.Height;
            if (innerRectRatio > outerRectRatio)
            {
                // Example: inner 4x1 into outer 2x2 gives width 4 / 1 * 2 = 8 and height 2,
                // overflowing horizontally.
                innerRect.Width = innerRect.Width / innerRect.Height * outerRect.Height;
                innerRect.Height = outerRect.Height;
            }
            else
            {
                innerRect.Height = innerRect.Height / innerRect.Width * outerRect.Width;
                innerRect.Width = outerRect.Width;
            }
            innerRect.X = outerRect.X + outerRect.Width / 2 - innerRect.Width / 2;
            innerRect.Y = outerRect.Y + outerRect.Height / 2 - innerRect.Height / 2;
            return innerRect;
        }
    }
}
