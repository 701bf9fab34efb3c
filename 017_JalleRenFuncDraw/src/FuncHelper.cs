/*
 * Finds roots and crossings of plotted functions numerically. GetCrossPointsOnAxisX walks an x
 * range in sub-pixel steps and uses HasPossibleZeroPoint to screen each pair of neighbouring
 * samples. It then refines each candidate with NewtonRaphsonMethod, which first narrows the
 * interval with GetValidRange to where the function is not NaN. GetCrossPointsOfFuncs runs the
 * same scan on the difference of two functions, and HasInfinitePoint runs it on the reciprocal.
 */
using JalleRen.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JalleRen.Core;

namespace JalleRen.FuncDraw
{
    public static class FuncHelper
    {
        private static Func<double, bool> NearZero = (double y) => System.Math.Abs(y) < DeltaY;

        private const double Epsilon = 1e-6;

        private const double DeltaY = 0.1;

        private const double DeltaCoordinateY = 0.001;

        /// <summary>
        /// Crossings of two functions are the roots of f1 - f2, found using the difference of their
        /// compiled derivatives. Each root's X is then passed back through func1 via the mesh to
        /// get its Y.
        /// </summary>
        public static List<Point> GetCrossPointsOfFuncs(MathDrawing func1, MathDrawing func2, MathMesh mesh, double leftX, double rightX)
        {
            var crossPoints = new List<Point>();
            if (leftX <= rightX)
            {
                var points = GetCrossPointsOnAxisX(p => func1.Expression.Func(p) - func2.Expression.Func(p),
                    p => func1.Expression.DerivativeFunc(p) - func2.Expression.DerivativeFunc(p),
                    mesh, leftX, rightX);
                crossPoints.AddRange(points.Select(point => new Point(point.X, mesh.FunctionX(func1.Func, point.X))));
            }

            return crossPoints;
        }

        public static List<Point> GetCrossPointsOnAxisX(Func<double, double> func, Func<double, double> dFunc, MathMesh mesh, double leftX, double rightX)
        {
            var points = new List<Point>();
            if (leftX > rightX)
            {
                return points;
            }

            // The step is half of DeltaY of a pixel in math units, so there are twenty samples per
            // pixel. At 0.02 units per pixel the step is 0.001.
            var step = mesh.GetMathValuePerPixel() * DeltaY / 2;
            Point? pre = null;

            for (var x = leftX; x < rightX; x += step)
            {
                var point = new Point(x, func(x));
                if (pre.HasValue && HasPossibleZeroPoint(func, dFunc, pre.Value, point, mesh))
                {
                    var crossX = NewtonRaphsonMethod(func, dFunc, pre.Value.X, point.X);
                    if (!double.IsNaN(crossX))
                    {
                        // The root goes through the mesh's math-to-pixel conversion with crossX as
                        // both coordinates, and the caller above reads only the X.
                        points.Add(mesh.ConverMathPoint2Pixel(new Point(crossX, crossX)));
                    }
                }

                pre = point;
            }

            return points;
        }

        private static bool NearCoordinateZero(double y) => Math.Abs(y) < DeltaCoordinateY;

        /// <summary>
        /// When both values lie within 0.001 of zero, eleven random points in between are probed.
        /// The pair counts only if the value or the derivative leaves that band at some probe, so a
        /// curve lying flat on zero gives false. Otherwise a sign change counts if the jump is
        /// small enough, and failing that, either end must lie within 0.1 pixel of the y = 0 line.
        /// </summary>
        public static bool HasPossibleZeroPoint(Func<double, double> func, Func<double, double> dFunc, Point left, Point right, MathMesh mesh)
        {
            if (left.X > right.X)
            {
                return false;
            }

            if (NearCoordinateZero(left.Y) && NearCoordinateZero(right.Y))
            {
                var random = new Random(DateTime.Now.Millisecond);
                var dx = right.X - left.X;
                for (var j = 0; j <= 10; j++)
                {
                    var x = random.NextDouble() * dx + left.X;
                    if (!NearCoordinateZero(func(x)) || !NearCoordinateZero(dFunc(x)))
                    {
                        return true;
                    }
                }

                return false;
            }

            if (left.Y <= 0 && right.Y >= 0 || left.Y >= 0 && right.Y <= 0)
            {
                // Example: with BasicSize.Height 500 and a graduation step of 1, a sign change is
                // accepted when the two values differ by less than 5000.
                return Math.Abs(right.Y - left.Y) / mesh.LastGraduationTagValueStep < mesh.BasicSize.Height / DeltaY;
            }

            return NearZero(mesh.ConvertMath2PixelY(left.Y) - mesh.ConvertMath2PixelY(0)) ||
                   NearZero(mesh.ConvertMath2PixelY(right.Y) - mesh.ConvertMath2PixelY(0));
        }

        /// <summary>
        /// Looks for a zero of 1/f: the sample Y values are inverted before screening, and Newton's
        /// method uses d(1/f) = -f'/f². On success the out tuple holds the x found plus an infinity
        /// on each side signed like that side's sample. Otherwise all three stay NaN.
        /// </summary>
        public static bool HasInfinitePoint(Func<double, double> func, Func<double, double> dFunc, Point leftMath, Point rightMath, MathMesh mesh,
            out (double, double, double) infinite)
        {
            var left = new Point(leftMath.X, 1.0 / leftMath.Y);
            var right = new Point(rightMath.X, 1.0 / rightMath.Y);
            infinite.Item1 = double.NaN;
            infinite.Item2 = double.NaN;
            infinite.Item3 = double.NaN;

            if (!HasPossibleZeroPoint(func, dFunc, left, right, mesh))
            {
                return false;
            }

            var crossAxisX = FuncHelper.NewtonRaphsonMethod(p => 1.0 / func(p), p => -dFunc(p) / (func(p) * func(p)), leftMath.X, rightMath.X);

            if (double.IsNaN(crossAxisX))
            {
                return false;
            }

            infinite.Item1 = crossAxisX;
            infinite.Item2 = leftMath.Y > 0 ? double.PositiveInfinity : double.NegativeInfinity;
            infinite.Item3 = rightMath.Y > 0 ? double.PositiveInfinity : double.NegativeInfinity;

            return true;
        }

        /// <summary>
        /// Removes only the first point within 0.1 in both X and Y of the given point, and does
        /// nothing if no point is that near.
        /// </summary>
        public static void Remove(List<Point> points, Point point)
        {
            var matchPoints = points.Where(x => PointNearEquals(x, point)).ToArray();
            if (matchPoints.Any())
            {
                points.Remove(matchPoints.First());
            }
        }

        public static bool Contains(List<Point> points, Point point)
        {
            return points.Any(x => PointNearEquals(x, point));
        }

        public static bool PointNearEquals(Point point1, Point point2)
        {
            return Math.Abs(point1.X - point2.X) < DeltaY  && Math.Abs(point1.Y - point2.Y) < DeltaY;
        }

        /// <summary>
        /// Orders the bounds before delegating. A four-argument call binds here rather than to the
        /// overload below, because C# prefers the candidate that needs no default argument.
        /// </summary>
        public static double NewtonRaphsonMethod(Func<double, double> func, Func<double, double> dFunc, double left, double right)
        {
            if (left > right)
            {
                var t = left;
                left = right;
                right = t;
                return NewtonRaphsonMethod(func, dFunc, left, right, Epsilon);
            }

            return NewtonRaphsonMethod(func, dFunc, left, right, Epsilon);
        }

        /// <summary>
        /// Starts at the midpoint of the valid range and applies x ← x - f(x)/f'(x) up to 30 times.
        /// It stops early once a step is within epsilon, x leaves the range widened by the first
        /// step's size, or x becomes NaN. Using up all iterations gives NaN, and a NaN step falls
        /// back to the last finite guess. The result is kept only if the last step is within
        /// epsilon and x lies strictly inside the range. Example: x² - 2 on [1, 2] starts at 1.5,
        /// moves to about 1.41667 and settles near 1.41421.
        /// </summary>
        public static double NewtonRaphsonMethod(Func<double, double> func, Func<double, double> dFunc, double left, double right,
            double epsilon = Epsilon)
        {
            var (newLeft, newRight) = GetValidRange(func, left, right);
            if (!double.IsNaN(newLeft) || !double.IsNaN(newRight))
            {
                left = newLeft;
                right = newRight;
                const int maxIteration = 30;
                var x0 = (left + right) / 2;
                var x = x0 - func(x0) / dFunc(x0);
                var delta = Math.Abs(x - x0);
                var l = left - delta;
                var r = right + delta;
                var i = maxIteration;
                while (i > 0 && !double.IsNaN(x) && x > l && x < r && Math.Abs(x - x0) > epsilon)
                {
                    x0 = x;
                    x = x0 - func(x0) / dFunc(x0);
                    --i;
                }

                if (i <= 0)
                {
                    return double.NaN;
                }

                if (double.IsNaN(x) && !double.IsNaN(x0))
                {
                    x = x0;
                }

                if (Math.Abs(x - x0) < epsilon && x > left && x < right)
                {
                    return x;
                }
            }

            return double.NaN;
        }

        /// <summary>
        /// Samples ten evenly spaced points from left, plus right itself. The first non-NaN sample
        /// becomes the new left and the last one after it becomes the new right, so if only the
        /// first three samples are NaN the range starts at the fourth. A single non-NaN sample
        /// leaves the second item NaN.
        /// </summary>
        private static (double, double) GetValidRange(Func<double, double> func, double left, double right, int subdivision = 10)
        {
            var validRange = new ValueTuple<double, double>(double.NaN, double.NaN);
            var step = (right - left) / subdivision;
            for (var i = 0; i < subdivision; i++)
            {
                var p = left + i * step;
                if (!double.IsNaN(func(p)))
                {
                    if (double.IsNaN(validRange.Item1))
                    {
                        validRange.Item1 = p;
                    }
                    else
                    {
                        validRange.Item2 = p;
                    }
                }

            }

            if (!double.IsNaN(func(right)))
            {
                if (double.IsNaN(validRange.Item1))
                {
                    validRange.Item1 = right;
                }
                else
                {
                    validRange.Item2 = right;
                }
            }

            if (double.IsNaN(validRange.Item1) && double.IsNaN(validRange.Item2))
            {
                validRange.Item2 = validRange.Item1;
            }

            return validRange;
        }
    }
}
