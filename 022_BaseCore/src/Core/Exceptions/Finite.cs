/*
 * Tells whether a number, point, size or rectangle holds only real values, rejecting any infinity
 * or NaN in a component; the composite overloads check their parts one by one and stop at the
 * first bad one.
 */
using System.Windows;

namespace BaseCore.Core.Exceptions
{
    public static class Finite
    {
        public static bool IsFinite(double d)
        {
            if (!double.IsInfinity(d))
            {
                return !double.IsNaN(d);
            }
            return false;
        }

        public static bool IsFinite(Point point)
        {
            if (IsFinite(point.X))
            {
                return IsFinite(point.Y);
            }
            return false;
        }

        /// <summary>
        /// Rect.Empty fails this check, because its top-left corner has infinite coordinates.
        /// </summary>
        public static bool IsFinite(Rect rect)
        {
            if (IsFinite(rect.TopLeft))
            {
                return IsFinite(rect.BottomRight);
            }
            return false;
        }

        public static bool IsFinite(Size size)
        {
            if (IsFinite(size.Width))
            {
                return IsFinite(size.Height);
            }
            return false;
        }
    }
}
