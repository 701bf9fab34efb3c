/*
 * Puts the display into a preferred mode in two steps. First it writes a DPI value to every
 * per-monitor entry in the user's registry. Then it lists all display modes through
 * EnumDisplaySettings, picks a target width and height, and applies them through
 * ChangeDisplaySettings. SetOptimalScreenMode runs the DPI step before the resolution step and
 * swallows any exception either one throws.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;

namespace JalleRen.Core.Util
{
    public class ScreenUtils
    {
        /// <summary>
        /// 设置最优屏幕模式
        /// </summary>
        public static void SetOptimalScreenMode()
        {
            try
            {
                // Writes DpiValue 1 under every monitor subkey. If this throws, the resolution
                // step is skipped.
                ChangeDPI(1);
                ChangeOptimalScreenMode();
            }
            catch
            {

            }
        }

        /// <summary>
        /// 获取屏幕支持的所有分辨率
        /// </summary>
        private static List<System.Windows.Size> GetScreenAllDisplayMode()
        {
            DEVMODE dm = default(DEVMODE);
            dm.dmDeviceName = new string(new char[32]);
            dm.dmFormName = new string(new char[32]);
            // The native call needs dmSize set to the struct's size before it fills in a mode.
            dm.dmSize = (short)Marshal.SizeOf(dm);

            List<System.Windows.Size> resolutions = new List<System.Windows.Size>();
            // The index rises until the call returns 0. The list can hold the same size more than
            // once, since modes also differ in refresh rate and colour depth.
            for (int i = 0; NativeMethods.EnumDisplaySettings(null, i, ref dm) != 0; i++)
            {
                resolutions.Add(new System.Windows.Size(dm.dmPelsWidth, dm.dmPelsHeight));
            }
            return resolutions;
        }

        /// <summary>
        /// 更改屏幕显示模式
        /// </summary>
        public static void ChangeOptimalScreenMode()
        {
            var allScreenMode = GetScreenAllDisplayMode();
            //加载最大的在前面
            allScreenMode.Sort((a, b) =>
            {
                // Sorts widths in descending order; the values are whole numbers, so parsing their
                // text form is exact.
                return int.Parse(b.Width.ToString()) - int.Parse(a.Width.ToString());
            });

            System.Windows.Size optionalMode = System.Windows.Size.Empty;
            bool finded = false;
            // For widths [2560, 1920, 1680], optionalMode ends at 1920 and the loop stops at 1680,
            // so the pick is the smallest width of at least 1920. If no width is below 1920, or
            // the widest is already below it, nothing is changed.
            foreach (var size in allScreenMode)
            {
                //查找小于1920
                if (size.Width < 1920)
                {
                    finded = true;
                    break;
                }
                optionalMode = size;
            }

            double ratio = GetScreenWidthHeighRatio();

            if (finded && optionalMode != System.Windows.Size.Empty)
            {
                // Among modes of that width, the one whose height is closest to width over
                // ratio comes first and is applied.
                var ret = allScreenMode.Where(r => (r.Width == optionalMode.Width)).OrderBy(r => Math.Abs(r.Height - optionalMode.Width / ratio)).ToList()[0];
                // For example, with a 16:9 ratio and width 1920, the target height is 1080, so
                // 1920x1080 is preferred over 1920x1200.
                ChangeResolution(int.Parse(ret.Width.ToString()), int.Parse(ret.Height.ToString()));
            }

        }

        /// <summary>
        /// 更改dpi
        /// </summary>
        /// <param name="dpi">dpi参数（1=100% 2=125% 3=150% 4=175% 5=200% ）</param>
        public static void ChangeDPI(int dpi)
        {
            // OpenSubKey returns null when a key is missing, so the following call throws;
            // SetOptimalScreenMode catches that.
            RegistryKey _reg = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Control Panel", true);

            _reg = _reg.OpenSubKey("Desktop", true);
            _reg = _reg.OpenSubKey("PerMonitorSettings", true);

            string[] PerMonitorSettingsNames = _reg.GetSubKeyNames();

            foreach (string item in PerMonitorSettingsNames)
            {
                _reg.OpenSubKey(item, true).SetValue("DpiValue", dpi);
            }

        }

        /// <summary>
        /// 更改屏幕分辨率
        /// </summary>
        /// <param name="width">宽</param>
        /// <param name="height">高</param>
        public static void ChangeResolution(int width, int height)
        {
            DEVMODE dm = default(DEVMODE);
            dm.dmDeviceName = new string(new char[32]);
            dm.dmFormName = new string(new char[32]);
            dm.dmSize = (short)Marshal.SizeOf(dm);

            // Starts from the current mode so only the size changes and the other fields keep
            // their present values.
            if (NativeMethods.EnumDisplaySettings(null, NativeMethods.ENUM_CURRENT_SETTINGS, ref dm) != 0)
            {
                dm.dmPelsWidth = width;
                dm.dmPelsHeight = height;

                // CDS_TEST checks the mode without applying it; CDS_UPDATEREGISTRY then applies it
                // and saves it for later sessions.
                int iRet = NativeMethods.ChangeDisplaySettings(ref dm, NativeMethods.CDS_TEST);

                if (iRet != NativeMethods.DISP_CHANGE_FAILED)
                {
                    iRet = NativeMethods.ChangeDisplaySettings(ref dm, NativeMethods.CDS_UPDATEREGISTRY);
                }
            }
        }

        /// <summary>
        /// 返回屏幕的宽高比
        /// </summary>
        private static double GetScreenWidthHeighRatio()
        {
            double screenWidth = SystemParameters.PrimaryScreenWidth;
            double screenHeight = SystemParameters.PrimaryScreenHeight;
            // Both values are in WPF device-independent units, so a uniform DPI scale does not
            // change the ratio.
            return screenWidth / screenHeight;
        }
    }
}
