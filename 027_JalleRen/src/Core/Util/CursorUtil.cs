/*
 * Reads the mouse position in two ways. GetCursorPosInScreen returns the raw screen coordinates
 * from a native call. GetCursorPos rescales the Windows Forms mouse position into WPF's
 * primary-screen units.
 */
using JalleRen.Core.Util;
using System.Windows;

namespace JalleRen.Core.Util
{
    public class CursorUtil
    {
        public static System.Drawing.Point GetCursorPosInScreen()
        {
            var result = new Win32Api.Point();
            Win32Api.User32.GetCursorPos(out result);
            return new System.Drawing.Point(result.X, result.Y);
        }

        public static Point GetCursorPos()
        {
            int mPointHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            int mPointWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            var point = System.Windows.Forms.Control.MousePosition;
            // The position becomes a fraction of the primary screen bounds. For example, X 960 on
            // bounds 1920 wide gives 0.5, which times a WPF width of 1280 gives 640.
            double currentPointXScale = point.X * 1.0 / mPointWidth;
            double currentPointYScale = point.Y * 1.0 / mPointHeight;
            return new Point(SystemParameters.PrimaryScreenWidth * currentPointXScale, SystemParameters.PrimaryScreenHeight * currentPointYScale);
        }
    }
}
