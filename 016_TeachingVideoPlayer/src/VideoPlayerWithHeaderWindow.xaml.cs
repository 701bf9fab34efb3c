/*
 * Hosts VideoPlayerControl in a window with a 45-high header strip that can be dragged to move the
 * window and has a button to close it. The window switches between covering the primary screen and
 * a fixed 1600×800 windowed size. Each constructor sets the window's own IsFullScreen first, then
 * hands the same flag and the video source to the control, which starts playback when it loads.
 * The control's FullScreenStatusChanged event drives IsFullScreen, whose setter resizes the window
 * and collapses or restores the header. lastLeft and lastTop keep the windowed position for the
 * return from full screen.
 */
using JalleRen.Core;
using System.Windows;
using System.Windows.Input;

namespace Teaching.VideoPlayer
{
    /// <summary>
    /// VideoPlayerWithHeaderWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VideoPlayerWithHeaderWindow : Window
    {
        #region -常量-

        #region -指定控件尺寸-
        /// <summary>
        /// 顶部Header高度
        /// </summary>
        private const double HeaderHeight = 45;
        #endregion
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
        #endregion 常量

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
                if(isFullScreen)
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
        public VideoPlayerWithHeaderWindow(string videoPath, bool isFullScreen = false)
        {
            InitializeComponent();
            // Runs before the window is shown; with false and no saved position, the window is
            // centered and the header gets its 45 height.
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
        public VideoPlayerWithHeaderWindow(string playAuth, string videoId, bool isFullScreen = false)
        {
            InitializeComponent();
            IsFullScreen = isFullScreen;
            VideoPlayerControl.PlayAuth = playAuth;
            VideoPlayerControl.VideoId = videoId;
            VideoPlayerControl.IsFullScreen = isFullScreen;
        }
        #endregion

        #region 事件处理

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left mouse button to be down, which holds inside this
            // left-button-down handler; it moves the window until the button is released.
            DragMove();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Closing the window unloads the hosted control, whose Unloaded handler stops the hook
            // and disposes the player.
            Close();
        }

        private void VideoPlayerControl_FullScreenStatusChanged(object sender, CustomRoutedEventArgs<bool> args)
        {
            // Value is the state the control has just toggled to, so the layout and header follow
            // the control's button.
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

            Left = Top = 0;
            Width = SystemParameters.PrimaryScreenWidth;
            Height = SystemParameters.PrimaryScreenHeight;
            // A zero-height header lets the video fill the whole primary screen.
            Header.Height = 0;
        }

        /// <summary>
        /// 非全屏呈现
        /// </summary>
        private void NotFullScreenDisplay()
        {
            Width = NotFullScreenWidth;
            Height = NotFullScreenHeight;
            Header.Height = HeaderHeight;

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
                // Centers vertically using the full 800 window height, header included; on a
                // 1080-high screen this gives 140.
                Top = (SystemParameters.PrimaryScreenHeight - Height) / 2;
            }
        }
        #endregion
    }
}
