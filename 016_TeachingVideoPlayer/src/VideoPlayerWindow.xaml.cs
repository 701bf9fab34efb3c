/*
 * Hosts VideoPlayerControl in a window that switches between covering the primary screen and a
 * fixed 1600×800 windowed size. Each constructor sets the window's own IsFullScreen first, then
 * passes the same flag and the video source to the control, whose Loaded handler starts playback.
 * The control's FullScreenStatusChanged event feeds back into IsFullScreen, whose setter applies
 * the layout. lastLeft and lastTop remember the windowed position, so leaving full screen returns
 * there, or centers the window if no position was recorded.
 */
using JalleRen.Core;
using System.Windows;

namespace Teaching.VideoPlayer
{
    /// <summary>
    /// VideoPlayerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VideoPlayerWindow : Window
    {
        #region -非全屏状态窗口尺寸-
        /// <summary>
        /// 非全屏状态窗口宽度
        /// </summary>
        private const double NotFullScreenWidth = 1600;
        /// <summary>
        /// 非全屏状态窗口高度
        /// </summary>
        private const double NotFullScreenHeight = 800;
        #endregion 非全屏状态窗口尺寸

        #region 属性
        /// <summary>
        /// Stay null until full screen is entered while Left and Top hold real values; WPF reports
        /// NaN for a position that was never set.
        /// </summary>
        private double? lastLeft;
        private double? lastTop;
        #endregion

        #region IsFullScreen
        private bool isFullScreen;
        public bool IsFullScreen
        {
            get => isFullScreen;
            // Every assignment re-applies the layout, even when the value does not change.
            private set
            {
                isFullScreen = value;
                if (isFullScreen)
                {
                    FullScreenDisplay();
                }
                else
                {
                    NotFullScreenDisplay();
                }
            }
        }
        #endregion
        #region com

        /// <summary>
        /// 使用视频地址播放视频
        /// </summary>
        /// <param name="videoPath"></param>
        /// <param name="isFullScreen"></param>
        public VideoPlayerWindow(string videoPath, bool isFullScreen = false)
        {
            InitializeComponent();
            // Runs before the window is shown; with false and no saved position,
            // NotFullScreenDisplay centers the window.
            IsFullScreen = isFullScreen;
            VideoPlayerControl.VideoPath = videoPath;
            VideoPlayerControl.IsFullScreen = isFullScreen;
        }

        /// <summary>
        /// 使用阿里云视频Id和播放凭证进行视频播放
        /// </summary>
        /// <param name="playAuth"></param>
        /// <param name="videoId"></param>
        /// <param name="isFullScreen"></param>
        public VideoPlayerWindow(string playAuth, string videoId, bool isFullScreen = false)
        {
            InitializeComponent();
            IsFullScreen = isFullScreen;
            VideoPlayerControl.PlayAuth = playAuth;
            VideoPlayerControl.VideoId = videoId;
            VideoPlayerControl.IsFullScreen = isFullScreen;
        }
        #endregion

        #region 事件处理
        private void VideoPlayerControl_FullScreenStatusChanged(object sender, CustomRoutedEventArgs<bool> args)
        {
            // Value is the state the control has just toggled to, so the window layout follows the
            // control's button.
            IsFullScreen = args.Value;
        }
        #endregion

        #region 窗口展示
        /// <summary>
        /// 全屏呈现
        /// </summary>
        private void FullScreenDisplay()
        {
            // Skipping NaN keeps an unset position out of the saved values, so leaving full screen
            // falls back to centering.
            if (!double.IsNaN(Left))
            {
                lastLeft = Left;
            }

            if (!double.IsNaN(Top))
            {
                lastTop = Top;
            }

            // Full screen covers only the primary screen, starting at its top-left corner.
            Left = Top = 0;
            Width = SystemParameters.PrimaryScreenWidth;
            Height = SystemParameters.PrimaryScreenHeight;
        }

        /// <summary>
        /// 非全屏呈现
        /// </summary>
        private void NotFullScreenDisplay()
        {
            Width = NotFullScreenWidth;
            Height = NotFullScreenHeight;

            // Both conditions test the same thing; a saved position from before full screen is
            // restored as it was.
            if (lastLeft != null && lastLeft.HasValue)
            {
                Left = lastLeft.Value;
            }
            else
            {
                // Centers horizontally; on a 1920-wide screen this gives (1920 - 1600) / 2 = 160.
                Left = (SystemParameters.PrimaryScreenWidth - Width) / 2;
            }

            if (lastTop != null && lastTop.HasValue)
            {
                Top = lastTop.Value;
            }
            else
            {
                // Centers vertically; on a 1080-high screen this gives (1080 - 800) / 2 = 140.
                Top = (SystemParameters.PrimaryScreenHeight - Height) / 2;
            }
        }
        #endregion
    }
}
