/*
 * Supplies 2D helpers for WPF vectors, points and rectangles: angle conversion and rotation,
 * bounding unions, midpoints, fitting one rectangle into another while keeping its aspect, and
 * resizing that keeps the width-to-height ratio. Angles follow the screen convention in which y
 * grows downward, so UnitVecor negates the sine and positive degrees turn toward the top of the
 * screen. Rect and Size are value types, so the resizing methods return a changed copy and leave
 * the caller's variable as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JalleRen.Core.Enums;

namespace JalleRen.Core.Core.Exceptions
{
    public static class Geometry2D
    {
        public static Vector Rotate(this Vector vector, double angleInDegree)
        {
            // A zero vector has no direction and is returned unchanged.
            if (vector.Length.Equals(0.0))
            {
                return vector;
            }

            // Vector.AngleBetween measured against the x axis gives the direction in the same
            // sense that UnitVecor uses. Adding the requested degrees and scaling the unit vector
            // by the length therefore rotates the vector: (2, 0) turned by 90 gives about (0, -2).
            var angle = Vector.AngleBetween(vector, new Vector(1, 0)) + angleInDegree;
            return vector.Length * UnitVecor(angle);
        }

        public static double AngleInDegreesToRadians(double angleInDegrees) => angleInDegrees / 180.0 * Math.PI;

        public static double AngleInRadiansToDegrees(double angleInDegrees)
        {
            return angleInDegrees / Math.PI * 180.0;
        }

        public static Vector UnitVecor(double angleInDegrees)
        {
            var angle = AngleInDegreesToRadians(angleInDegrees);
            return new Vector(Math.Cos(angle), -Math.Sin(angle));
        }

        public static Rect UnionRect(IEnumerable<Point> points)
        {
            if (points == null)
            {
                throw new ArgumentNullException(nameof(points));
            }

            // Starting from Rect.Empty means an empty sequence returns Rect.Empty, and the first
            // point yields a zero-size rectangle at that point.
            var union = Rect.Empty;
            foreach (var point in points)
            {
                union.Union(point);
            }

            return union;
        }

        public static Rect UnionRect(IEnumerable<Rect> rects)
        {
            if (rects == null)
            {
                throw new ArgumentNullException(nameof(rects));
            }

            var union = Rect.Empty;
            foreach (var rect in rects)
            {
                union.Union(rect);
            }

            return union;
        }

        public static Point Midpoint(Point point1, Point point2)
        {
            return new Point((point1.X + point2.X) / 2, (point1.Y + point2.Y) / 2);
        }

        public static Point Center(this Rect rect)
        {
            return Midpoint(rect.TopLeft, rect.BottomRight);
        }

        public static Rect FillInto(this Rect innerRect, Rect outerRect, RectStretch stretch = RectStretch.Uniform)
        {
            if (!Finite.IsFinite(innerRect.Size))
            {
                throw new ArgumentException("innerRect 包含无效的宽高值", "innerRect");
            }
            // A zero-width innerRect goes straight to UniformToFill, without the outerRect check
            // or the stretch choice.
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

        public static Size UniformSetWidth(this Size size, double width)
        {
            if (!Finite.IsFinite(width))
            {
                throw new ArgumentException("width值无效。", "width");
            }

            // Height scales by the same factor as width: 200 by 100 set to width 50 becomes 50 by
            // 25.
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

        private static Rect FillIntoByUniform(this Rect innerRect, Rect outerRect)
        {
            // Compares aspect ratios: a relatively wider innerRect is fitted to the outer width, a
            // taller one to the outer height, and the result is centred. Example: 200 by 100 into
            // (0, 0, 100, 100) gives (0, 25, 100, 50).
            if (innerRect.Width / innerRect.Height > outerRect.Width / outerRect.Height)
            {
                innerRect.Height = innerRect.Height / innerRect.Width * outerRect.Width;
                innerRect.Width = outerRect.Width;
            }
            else
            {
                innerRect.Width = innerRect.Width / innerRect.Height * outerRect.Height;
                innerRect.Height = outerRect.Height;
            }

            innerRect.X = outerRect.X + (outerRect.Width / 2 - innerRect.Width / 2);
            innerRect.Y = outerRect.Y + (outerRect.Height / 2 - innerRect.Height / 2);
            return innerRect;
        }

        private static Rect FillIntoByUniformToFill(this Rect innerRect, Rect outerRect)
        {
            // Makes the opposite choice to FillIntoByUniform, so the result covers outerRect and
            // spills over on one axis: 200 by 100 into (0, 0, 100, 100) gives (-50, 0, 200, 100).
            if (innerRect.Width / innerRect.Height > outerRect.Width / outerRect.Height)
            {
                innerRect.Width = innerRect.Width /
                                  innerRect.Height * outerRect.Height;
                innerRect.Height = outerRect.Height;
            }
            else
            {
                innerRect.Height = innerRect.Height /
                                   innerRect.Width * outerRect.Width;
                innerRect.Width = outerRect.Width;
            }

            innerRect.X = outerRect.X + (outerRect.Width / 2 - innerRect.Width / 2);
            innerRect.Y = outerRect.Y + (outerRect.Height / 2 - innerRect.Height / 2);
            return innerRect;
        }
    }
}
