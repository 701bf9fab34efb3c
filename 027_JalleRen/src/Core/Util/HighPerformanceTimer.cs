/*
 * Converts the system performance counter to milliseconds. The counter frequency is read once in
 * the static constructor.
 */
namespace JalleRen.Core.Util
{
    /// <summary>
    /// 高性能计时器
    /// </summary>
    public class HighPerformanceTimer
    {
        private static readonly long Frequency;

        static HighPerformanceTimer()
        {
            Win32Api.Kernel32.QueryPerformanceFrequency(out Frequency);
        }

        /// <summary>
        /// 获取高性能计时器时间，单位毫秒
        /// </summary>
        /// <returns>时间</returns>
        public static double GetHighPerformanceTime()
        {
            Win32Api.Kernel32.QueryPerformanceCounter(out var currentCounter);
            // For example, a frequency of 10,000,000 and a counter of 25,000,000 give 2500 ms.
            // Only the difference between two calls is meaningful.
            return currentCounter * 1000.0 / Frequency;
        }
    }
}
