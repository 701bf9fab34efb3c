/*
 * Compares doubles and WPF geometry values within an absolute tolerance that defaults to 1E-05.
 * The composite overloads compare their components through the double overload and stop at the
 * first mismatch.
 */
using System;
using System.Windows;

namespace BaseCore.Core.Exceptions
{
    public static class Nearly
    {
        internal const double AlmostZero = 1E-05;

        public static bool Equals(Point p1, Point p2, double tolerance = 1E-05)
        {
            if (Equals(p1.X, p2.X, tolerance))
            {
                return Equals(p1.Y, p2.Y, tolerance);
            }

            return false;
        }

        /// <summary>
        /// Compares the public A, B and C values, so it accepts rounding differences that
        /// Line.Equals, which compares exactly, would reject.
        /// </summary>
        public static bool Equals(Line line1, Line line2, double tolerance = 1E-05)
        {
            if (Equals(line1.A, line2.A, tolerance) && Equals(line1.B, line2.B, tolerance))
            {
                return Equals(line1.C, line2.C, tolerance);
            }

            return false;
        }

        public static bool Equals(Vector v1, Vector v2, double tolerance = 1E-05)
        {
            if (Equals(v1.X, v2.X, tolerance))
            {
                return Equals(v1.Y, v2.Y, tolerance);
            }

            return false;
        }

        public static bool Equals(Rect r1, Rect r2, double tolerance = 1E-05)
        {
            if (Equals(r1.Width, r2.Width, tolerance) && Equals(r1.Height, r2.Height, tolerance) &&
                Equals(r1.X, r2.X, tolerance))
            {
                return Equals(r1.Y, r2.Y, tolerance);
            }

            return false;
        }

        public static bool Equals(double d1, double d2, double tolerance = 1E-05)
        {
            // The difference must be strictly below the tolerance: with the default, 1.0 and
            // 1.000005 match but 1.0 and 1.00002 do not. An infinite or NaN component makes the
            // difference NaN or infinite, so the result is false even for two equal infinities.
            return Math.Abs(d1 - d2) < tolerance;
        }

        public static bool Equals(Size size1, Size size2, double tolerance = 1E-05)
        {
            if (Equals(size1.Width, size2.Width, tolerance))
            {
                return Equals(size1.Height, size2.Height, tolerance);
            }

            return false;
        }
    }
}
