/*
 * A double counts as finite when it is neither infinite nor NaN, and a Point, Size or Rect counts
 * when all of its coordinates do. A Rect is judged by both corners, so WPF's Rect.Empty, whose
 * position is infinite, is not finite.
 */
using System.Windows;

namespace JalleRen.Core.Core.Exceptions
{
    /// <summary>
    /// 有限
    /// </summary>
    public static class Finite
    {
        public static bool IsFinite(double d)
        {
            return !double.IsInfinity(d) && !double.IsNaN(d);
        }

        public static bool IsFinite(Point point)
        {
            return IsFinite(point.X) && IsFinite(point.Y);
        }

        public static bool IsFinite(Rect rect)
        {
            return IsFinite(rect.TopLeft) && IsFinite(rect.BottomRight);
        }

        public static bool IsFinite(Size size)
        {
            return IsFinite(size.Width) && IsFinite(size.Height);
        }


    }
}
