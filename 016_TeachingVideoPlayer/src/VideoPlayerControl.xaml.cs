/*
 * Plays a video inside a WinForms panel hosted in WPF and drives it through a VideoPlayerViewModel
 * set as the data context of ContainerGrid. On Loaded it copies the full-screen flag and starts
 * playback from either a path or a play-auth and video-id pair; on Unloaded it stops the timer and
 * the hook and disposes the player. When the toolbar is enabled, a mouse hook started on the panel
 * handle shows the toolbar on every move, and a 5-second DispatcherTimer hides it after the mouse
 * stops. The full-screen button flips the view model flag and raises a bubbling
 * FullScreenStatusChanged event that carries the new value.
 */
using JalleRen.Core;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Teaching.VideoPlayer
{
    /// <summary>
    /// VideoPlayerControl.xaml 的交互逻辑
    /// </summary>
    public partial class VideoPlayerControl : UserControl
    {
        #region 属性

        /// <summary>
        /// These dependency properties are read only in the Loaded handler, so changing them after
        /// load does not restart playback.
        /// </summary>
        public static readonly DependencyProperty VideoPathProperty = DependencyProperty.Register(nameof(VideoPath), typeof(string), typeof(VideoPlayerControl), new PropertyMetadata(String.Empty));
        /// <summary>
        /// 视频地址
        /// </summary>
        public string VideoPath
        {
            get => (string) GetValue(VideoPathProperty);
            set => SetValue(VideoPathProperty, value);
        }

        public static readonly DependencyProperty PlayAuthProperty = DependencyProperty.Register(nameof(PlayAuth), typeof(string), typeof(VideoPlayerControl), new PropertyMetadata(String.Empty));
        /// <summary>
        /// 阿里云视频播放凭证
        /// </summary>
        public string PlayAuth
        {
            get => (string) GetValue(PlayAuthProperty);
            set => SetValue(PlayAuthProperty, value);
        }

        public static readonly DependencyProperty VideoIdProperty = DependencyProperty.Register(nameof(VideoId), typeof(string), typeof(VideoPlayerControl), new PropertyMetadata(String.Empty));
        /// <summary>
        /// 要播放的阿里云视频Id
        /// </summary>
        public string VideoId
        {
            get => (string) GetValue(VideoIdProperty);
            set => SetValue(VideoIdProperty, value);
        }

        public static readonly DependencyProperty TopRelativeParentWindowProperty = DependencyProperty.Register(nameof(TopRelativeParentWindow), typeof(double), typeof(VideoPlayerControl), new PropertyMetadata(0.0));
        /// <summary>
        /// 播放器相对于父窗体的高度偏移
        /// </summary>
        public double TopRelativeParentWindow
        {
            get => (double) GetValue(TopRelativeParentWindowProperty);
            set => SetValue(TopRelativeParentWindowProperty, value);
        }

        /// <summary>
        /// Copied to the view model once, on load; later toggles live in the view model and are
        /// reported through FullScreenStatusChanged, not written back here.
        /// </summary>
        public static readonly DependencyProperty IsFullScreenProperty = DependencyProperty.Register(nameof(IsFullScreen), typeof(bool), typeof(VideoPlayerControl), new PropertyMetadata(false));
        /// <summary>
        /// 如果为全屏播放则为true
        /// </summary>
        public bool IsFullScreen
        {
            get => (bool) GetValue(IsFullScreenProperty);
            set => SetValue(IsFullScreenProperty, value);
        }
        #region ctl 工具条

        /// <summary>
        /// When false at load, neither the hook nor the timer is created, so the toolbar keeps its
        /// initial visibility.
        /// </summary>
        public static readonly DependencyProperty IsShowToolbarProperty = DependencyProperty.Register(nameof(IsShowToolbar), typeof(bool), typeof(VideoPlayerControl), new PropertyMetadata(true));
        /// <summary>
        /// 如果显示工具条则为true
        /// </summary>
        public bool IsShowToolbar
        {
            get => (bool)GetValue(IsShowToolbarProperty);
            set => SetValue(IsShowToolbarProperty, value);
        }

        #endregion ctl 工具条

        #endregion

        #region 事件
        /// <summary>
        /// Bubble routing lets a containing window handle the event; its
        /// CustomRoutedEventArgs&lt;bool&gt; Value is the full-screen state after the toggle.
        /// </summary>
        public static readonly RoutedEvent FullScreenStatusChangedEvent = EventManager.RegisterRoutedEvent("FullScreenStatusChanged", RoutingStrategy.Bubble, typeof(CustomRoutedEventHandler<bool>), typeof(VideoPlayerControl));

        public event CustomRoutedEventHandler<bool> FullScreenStatusChanged
        {
            add
            {
                AddHandler(FullScreenStatusChangedEvent, value);
            }
            remove
            {
                RemoveHandler(FullScreenStatusChangedEvent, value);
            }
        }
        #endregion

        #region VideoPlayerViewModel
        /// <summary>
        /// Created in the constructor; it owns the native player, which is destroyed in the
        /// Unloaded handler.
        /// </summary>
        private readonly VideoPlayerViewModel ViewModel;
        #endregion

        #region 定时器
        /// <summary>
        /// Created only when IsShowToolbar is true at load and null otherwise, which is why
        /// Unloaded uses Timer?.Stop().
        /// </summary>
        private DispatcherTimer Timer;
        #endregion

        #region WinFormPanel
        /// <summary>
        /// Captured once so that the player and the mouse hook both use the same native panel
        /// window; reading Handle makes WinForms create that window if it does not exist yet.
        /// </summary>
        private readonly IntPtr WinFormPanelHandle;
        #endregion
       
        #region com
        public VideoPlayerControl()
        {
            InitializeComponent();
            ViewModel = new VideoPlayerViewModel();
            ContainerGrid.DataContext = ViewModel;
            WinFormPanelHandle = WinFormPanel.Handle;
        }
        #endregion

        #region 事件

        private void PlayerControl_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.IsFullScreen = IsFullScreen;
            // A non-blank path takes precedence over the credentials; if neither is given, Init is
            // never called and nothing plays.
            if (!String.IsNullOrWhiteSpace(VideoPath))
            {
                ViewModel.Init(WinFormPanelHandle, VideoPath);
            }
            else if (!String.IsNullOrWhiteSpace(PlayAuth) && !String.IsNullOrWhiteSpace(VideoId))
            {
                ViewModel.Init(WinFormPanelHandle, PlayAuth, VideoId);
            }

            if(IsShowToolbar)
            {
                // Each mouse move restarts the 5000 ms timer, so a tick fires only after 5 seconds
                // with no movement.
                StartHook();
                Timer = new DispatcherTimer()
                {
                    Interval = TimeSpan.FromMilliseconds(5000)
                };
                Timer.Tick += Timer_Tick;
                Timer.Start();
            }
        }

        /// <summary>
        /// Stops the toolbar timing and unsubscribes from the hook before the player is destroyed
        /// and disposed.
        /// </summary>
        private void PlayerControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Timer?.Stop();
            StopHook();
            ViewModel.DisposePlayer();
        }

        private void FullScreenButton_Click(object sender, RoutedEventArgs e)
        {
            // The flag is toggled first so the event carries the new state; for example, false
            // becomes true and the raised event has Value true.
            ViewModel.IsFullScreen = !ViewModel.IsFullScreen;
            CustomRoutedEventArgs<bool> customRoutedEventArgs = new CustomRoutedEventArgs<bool>(ViewModel.IsFullScreen)
            {
                RoutedEvent = FullScreenStatusChangedEvent,
                Source = this
            };
            this.RaiseEvent(customRoutedEventArgs);
        }
        #endregion

        #region 计时器事件

        private void Timer_Tick(object sender, EventArgs e)
        {
            // The timer is left stopped, so the toolbar stays hidden until the next mouse move
            // shows it and starts the timer again.
            Timer.Stop();
            StopHook();
            ToolBar.Visibility = Visibility.Hidden;
            // After 500 ms the hook is restored on the dispatcher thread, whose message loop
            // delivers the hook's callbacks.
            Task.Delay(500)
                .ContinueWith(
                    (task) =>
                    {
                        StartHook();
                    }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        #endregion

        #region 鼠标钩子
        private void StartHook()
        {
            // The hook is started before subscribing, and StopHook reverses that order; pairing
            // each += with a -= keeps this control from holding duplicate subscriptions to the
            // static OnMouseMove event.
            MouseHook.StartHook(WinFormPanelHandle);
            MouseHook.OnMouseMove += MouseHook_OnMouseMove;
        }

        private void StopHook()
        {
            MouseHook.OnMouseMove -= MouseHook_OnMouseMove;
            MouseHook.StopHook();
        }

        private void MouseHook_OnMouseMove()
        {
            ToolBar.Visibility = Visibility.Visible;
            // DispatcherTimer has no reset method, so Stop followed by Start restarts the full
            // 5-second countdown.
            Timer.Stop();
            Timer.Start();
        }

        #endregion
    }
}
