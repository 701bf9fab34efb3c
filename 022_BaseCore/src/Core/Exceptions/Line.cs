/*
 * Models a straight line as A·x + B·y + C = 0, normalized so that B is 1, or for vertical lines A
 * is 1 and B is 0. Both constructors pass through SetAbc, and all other code reads the
 * coefficients only through A, B and C. The static helpers build on each other: Foot intersects a
 * line with the perpendicular through a point, and DistanceBetween measures from that foot. Near
 * checks use Nearly's 1E-05 tolerance, while Equals compares exactly.
 */
using System;
using System.Windows;

namespace BaseCore.Core.Exceptions
{
    public struct Line
    {
        /// <summary>
        /// Holds the normalized A coefficient minus one; the A property adds the one back.
        /// </summary>
        private readonly double _a;

        private readonly double _b;

        private readonly double _c;

        public double A => _a + 1;

        public double B => _b;

        public double C => _c;

        public double InclinationAngle
        {
            get
            {
                // Converts atan(A/B) to degrees and raises negative results by 180, giving a value
                // from 0 to 180: for A = -2 and B = 1 atan gives about -63.43, so the property
                // returns about 116.57. A vertical line (A = 1, B = 0) divides to infinity and
                // gives 90.
                var inclinationAngle = Geometry2D.AngleInRadiansToDegrees(Math.Atan(A / B));
                if (inclinationAngle < 0)
                {
                    inclinationAngle += 180;
                }

                return inclinationAngle;
            }
        }

        public Line(Point p1, Point p2)
        {
            if (Nearly.Equals(p1, p2))
            {
                throw new ArgumentException("p1和p2必须是不同点。", "p1");
            }

            if (Nearly.Equals(p1.Y, p2.Y))
            {
                SetAbc(out _a, out _b, out _c, 0, 1, -p1.Y);
            }

            if (Nearly.Equals(p1.X, p2.X))
            {
                SetAbc(out _a, out _b, out _c, 1, 0, -p1.X);
            }
            else
            {
                // Slope-intercept coefficients with b fixed at 1: for p1 (0, 1) and p2 (2, 5), a =
                // (1 - 5) / 2 = -2 and c = (0·5 - 2·1) / 2 = -1, which is the line y = 2x + 1.
                var a = (p1.Y - p2.Y) / (p2.X - p1.X);
                var b = 1;
                var c = (p1.X * p2.Y - p2.X * p1.Y) / (p2.X - p1.X);
                SetAbc(out _a, out _b, out _c, a, b, c);
            }
        }

        public Line(double a, double b, double c)
        {
            if (Nearly.Equals(a, 0) && Nearly.Equals(b, 0))
            {
                throw new ArgumentException("a和b不能同时为0。", "a");
            }

            SetAbc(out _a, out _b, out _c, a, b, c);
        }

        public override string ToString()
        {
            double tolerance = 1E-05;
            // A near zero means a horizontal line and B near zero a vertical one; otherwise, for A
            // = -2, B = 1 and C = -1, FormatA gives "2" and the negative C becomes "+1", so the
            // text is "y=2x+1", with at most two decimals.
            if (Nearly.Equals(A, 0, tolerance))
            {
                return $"y={-C:0.##}";
            }

            if (Nearly.Equals(B, 0, tolerance))
            {
                return $"x={-C:0.##}";
            }

            if (Nearly.Equals(C, 0))
            {
                return "y=" + FormatA(A) + "x";
            }

            var str = C > 0 ? $"{-C:0.##}" : $"+{-C:0.##}";
            return "y=" + FormatA(A) + "x" + str;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Line))
            {
                return false;
            }

            var line = (Line) obj;
            return Equals(line);
        }

        public override int GetHashCode()
        {
            return (A.GetHashCode() ^ B.GetHashCode()) * 397 ^ C.GetHashCode();
        }

        public bool Contains(Point point)
        {
            // Substitutes the point into A·x + B·y + C; the point counts as on the line when the
            // result is within 1E-05 of zero.
            var value = A * point.X + B * point.Y + C;
            return Nearly.Equals(value, 0);
        }

        public static Point? Intersect(Line line1, Line line2)
        {
            if (AreParallel(line1, line2))
            {
                return null;
            }

            // Applies Cramer's rule to the two normalized equations; num1 and num3 are the same
            // determinant. Example: y = 2x + 1 (A -2, B 1, C -1) and y = -x + 4 (A 1, B 1, C -4)
            // give a determinant of 3, x = 3 / 3 = 1 and y = 9 / 3 = 3.
            var a = -line1.B * line2.C + line2.B * line1.C;
            var num1 = line2.A * line1.B - line1.A * line2.B;
            var x = a / num1;
            var num2 = line1.A * line2.C - line2.A * line1.C;
            var num3 = line2.A * line1.B - line1.A * line2.B;
            var y = num2 / num3;
            return new Point(x, y);
        }

        public static bool AreParallel(Line line1, Line line2)
        {
            // With both lines normalized the same way, equal A and B mean the same direction; C is
            // not compared, so coincident lines also count as parallel and Intersect returns null
            // for them.
            return Nearly.Equals(line1.A, line2.A) && Nearly.Equals(line1.B, line2.B);
        }

        public static Line Perpendicular(Line line, Point point)
        {
            if (!Nearly.Equals(line.A, 0))
            {
                if (Nearly.Equals(line.B, 0))
                {
                    return new Line(0, 1, -point.Y);
                }

                // For A·x + y + C the perpendicular slope is 1/A, so the line through the point is
                // -(1/A)·x + y + (X/A - Y) = 0, which is what a and num hold, given B = 1.
                var a = -line.B / line.A;
                var num = point.X / line.A - point.Y;
                return new Line(a, 1, num);
            }

            return new Line(1, 0, -point.X);
        }

        public static Point Foot(Line line, Point point)
        {
            var line1 = Perpendicular(line, point);
            var pointT = Intersect(line, line1);
            return pointT.Value;
        }

        public static double AngleBetween(Line line1, Line line2)
        {
            var inclinationAngle1 = line1.InclinationAngle;
            var inclinationAngle2 = line2.InclinationAngle;
            return Math.Abs(inclinationAngle1 - inclinationAngle2);
        }

        public static double DistanceBetween(Line line, Point point)
        {
            var pointT = Foot(line, point);
            return (point - pointT).Length;
        }

        public bool Equals(Line line)
        {
            if (A.Equals(line.A) && B.Equals(line.B) && C.Equals(line.C))
            {
                return true;
            }

            return false;
        }

        private static void SetAbc(out double a, out double b, out double c, double aValue, double bValue,
            double cValue)
        {
            // The loop body runs at most once because it returns. When b is non-zero, every
            // coefficient is divided by b, so B becomes 1: (2, 4, 6) gives A 0.5 and C 1.5.
            // Otherwise every coefficient is divided by a. The stored a is one less than the
            // normalized value.
            while (!Nearly.Equals(bValue, 0))
            {
                aValue = aValue / bValue;
                cValue = cValue / bValue;
                bValue = 1;

                a = aValue - 1;
                b = bValue;
                c = cValue / bValue;
                return;
            }

            cValue = cValue / aValue;
            aValue = 1;

            a = aValue - 1;
            b = bValue;
            c = cValue / aValue;
        }

        private static string FormatA(double a)
        {
            // The text shows -A because the line reads y = -A·x - C; the values -1 and 1 become ""
            // and "-", so "1x" and "-1x" are never printed.
            if (Nearly.Equals(a, -1))
            {
                return "";
            }

            if (Nearly.Equals(a, 1))
            {
                return "-";
            }

            return $"{-a:0.##}";
        }
    }
}
