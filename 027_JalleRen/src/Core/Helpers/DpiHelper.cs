using System.Windows;

namespace JalleRen.Core.Helpers
{
    /// <summary>
    /// DPI 辅助类
    /// </summary>
    public static class DpiHelper
    {
        /// <summary>
        /// WPF 单位与屏幕像素之比，如 150% 缩放时 1920 像素宽为 1280，比值为 2/3
        /// </summary>
        public static double DPI_RATE => SystemParameters.PrimaryScreenWidth / System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
    }
}
