/*
 * Declares P/Invoke signatures. GetCursorPos fills Point with the cursor's screen position, and
 * the QueryPerformance pair give a tick frequency and a tick count whose ratio yields elapsed
 * seconds.
 */
using System.Runtime.InteropServices;

namespace Win32Api
{
    /// <summary>
    /// POINT
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Point
    {
        public int X;
        public int Y;
    }

    public static class User32
    {
        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(out Point lpPoint);
    }

    public static class Kernel32
    {
        [DllImport("kernel32.dll")]
        public static extern bool QueryPerformanceFrequency(out long lpFrequency);

        [DllImport("kernel32.dll")]
        public static extern bool QueryPerformanceCounter(out long lpPerformanceCount);
    }
}
