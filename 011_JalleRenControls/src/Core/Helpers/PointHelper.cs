using System.Windows;

namespace JalleRen.Controls.Core.Helpers
{
    /// <summary>
    /// 元素上的位置
    /// </summary>
    public enum LocationType
    {
        /// <summary>
        /// 元素左下角
        /// </summary>
        UnderLeft
    }

    public static class PointHelper
    {
        /// <summary>
        /// The point of the element at the given location, in the coordinates of its window (the
        /// space of a popup placed in that window).
        /// </summary>
        public static Point GetPointByElement(FrameworkElement element, LocationType locationType)
        {
            var point = new Point(0, element.ActualHeight);
            return element.TranslatePoint(point, Window.GetWindow(element));
        }
    }
}
