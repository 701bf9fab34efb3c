using System.Windows;

namespace Teaching.Core.Extensions
{
    /// <summary>
    /// <see cref="Point"/> 的扩展
    /// </summary>
    public static class PointExtension
    {
        /// <summary>
        /// 比较两个点是否相同
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <param name="deviation"></param>
        /// <returns></returns>
        public static bool Equals(this Point point1, Point point2, double deviation)
        {
            // The distance between the points is compared, so equality holds within a circle of
            // radius deviation, edge included.
            return (point1 - point2).Length <= deviation;
        }
    }
}
