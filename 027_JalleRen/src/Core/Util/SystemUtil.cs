/*
 * Answers questions about the primary screen and the machine. The screen size from
 * SystemParameters, divided by DpiHelper.DPI_RATE, is compared with fixed 4K and 1920x1080 sizes.
 * The SMBIOS UUID is read through WMI. A WPF Dispatcher is tested for hangs by queuing a no-op and
 * waiting for it with a time limit.
 */
using JalleRen.Core.Helpers;
using System;
using System.Linq;
using System.Management;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using WinApplication = System.Windows.Forms.Application;

namespace JalleRen.Core.Util
{
    public class SystemUtil
    {
        /// <summary>
        /// Full Aperture 4K 分辨率 4096x3112
        /// </summary>
        private static readonly Size FullAperture4KResolution = new Size(4096d, 3112d);
        /// <summary>
        /// Academy 4K 分辨率 3656x2664
        /// </summary>
        private static readonly Size Academy4KResolution = new Size(3656d, 2664d);
        /// <summary>
        /// UHDTV 4K 分辨率 3840x2160
        /// </summary>
        private static readonly Size UHDTV4KResolution = new Size(3840d, 2160d);

        /// <summary>
        /// 1920x1080 分辨率
        /// </summary>
        private static readonly Size Screen1080P = new Size(1920d, 1080d);

        /// <summary>
        /// Is4KResolution matches with Size equality, so only an exact width and height match
        /// counts.
        /// </summary>
        private static readonly Size[] ResolutionsOf4K = new Size[] {
            FullAperture4KResolution,
            Academy4KResolution,
            UHDTV4KResolution
        };

        /// <summary>
        /// 当前分辨率是否是4k屏
        /// </summary>
        public static bool CurrentResolutionIs4KResolution()
        {
            var currentResolution = GetCurrentResolution();
            return Is4KResolution(currentResolution);
        }

        public static bool CurrentResolutionIs1080Resolution()
        {
            var currentResolution = GetCurrentResolution();
            // Exact equality, so any fractional remainder left by the DPI division makes this
            // false.
            return Screen1080P.Equals(currentResolution);
        }

        public static bool CurrentResolutionGreaterThan1080Resolution()
        {
            var currentResolution = GetCurrentResolution();

            bool result = false;
            // Either dimension being larger is enough. For example, 1600x1200 is "greater" because
            // of its height and also "less" below because of its width, so both checks can be true
            // at once.
            if (currentResolution.Width > Screen1080P.Width || currentResolution.Height > Screen1080P.Height)
            {
                result = true;
            }

            return result;
        }

        public static bool CurrentResolutionLessThan1080Resolution()
        {
            var currentResolution = GetCurrentResolution();

            bool result = false;
            if (currentResolution.Width < Screen1080P.Width || currentResolution.Height < Screen1080P.Height)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// 当前分辨率是否是4k 分辨率
        /// </summary>
        public static bool Is4KResolution(System.Windows.Size resolution)
        {
            return ResolutionsOf4K.Contains(resolution);
        }

        /// <summary>
        /// 获取当前屏幕分辨率
        /// </summary>
        public static Size GetCurrentResolution()
        {
            var currentWidth = SystemParameters.PrimaryScreenWidth;
            var currentHeight = SystemParameters.PrimaryScreenHeight;
            // Every comparison in this class depends on DPI_RATE. SystemParameters reports
            // device-independent units, and the result is those values divided by that rate.
            var size = new Size(currentWidth / DpiHelper.DPI_RATE, currentHeight / DpiHelper.DPI_RATE);
            return size;
        }

        /// <summary>
        /// 获取SMBIOS UUID
        /// </summary>
        public static string GetSMBIOSUUID()
        {
            try
            {
                string uuid = string.Empty;
                //System.Management
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT UUID FROM Win32_ComputerSystemProduct");

                // If several products are returned, the last UUID wins; if none are returned, the
                // empty string is returned.
                foreach (ManagementObject share in searcher.Get())
                {
                    uuid = share["UUID"].ToString();
                }

                return uuid;
            }
            catch
            {
                // Any WMI failure, such as a missing service or denied access, yields this fixed
                // marker instead of an exception.
                return "NO-BIOS-UUID";
            }
        }

        #region 检测页面卡死
        /// <summary>
        /// 检测UI线程是否卡死
        /// </summary>
        /// <param name="millSeconds">超时多少毫秒就认为卡死</param>
        public static async Task<bool> CheckDispatcherHangAsync(Dispatcher dispatcher, int millSeconds)
        {
            //Dispatcher.BeginInvoke() 另外一个线程，如果是UI线程在继续执行，设置tcs是不成功的。直接判断IsCompleted就可以知道了。
            var tcs = new TaskCompletionSource<bool>();
            // If the UI thread is busy, the delegate stays queued and still runs once the thread
            // frees up, completing the task late.
            dispatcher.InvokeAsync(() => tcs.TrySetResult(true));//实际返回true
            await Task.WhenAny(tcs.Task, Task.Delay(TimeSpan.FromMilliseconds(millSeconds)));

            // True means the queued delegate had not run when the delay ended; false means the
            // dispatcher answered in time.
            return !tcs.Task.IsCompleted;
        }
        #endregion
    }
}
