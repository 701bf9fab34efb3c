#pragma warning disable CA2007
#pragma warning disable CS1591
// ReSharper disable InconsistentNaming
namespace JalleRen.Controls.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using System.Windows.Media.TextFormatting;
    using System.Windows.Threading;

    using JalleRen.Core;

    /// <summary>
    /// 淡入淡出幻灯片控件
    /// </summary>
    public partial class FadeSlideShow
    {
        /// <summary>
        /// 图片绝对路径
        /// </summary>
        public static readonly DependencyProperty ImageUrisProperty = DependencyProperty.Register(nameof(ImageUris), typeof(IEnumerable<Uri>), typeof(FadeSlideShow),new PropertyMetadata(OnImageUrlsChanged));

        /// <summary>
        /// 图片绝对路径
        /// </summary>
        public IEnumerable<Uri> ImageUris
        {
            get => (IEnumerable<Uri>)GetValue(ImageUrisProperty);
            set => SetValue(ImageUrisProperty, value);
        }

        /// <summary>
        /// 图片链接变化
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void OnImageUrlsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as FadeSlideShow).Init();
        }

        /// <summary>
        /// 图片展示间隔时间（秒）
        /// </summary>
        public static readonly DependencyProperty IntervalSecondsProperty = DependencyProperty.Register(nameof(IntervalSeconds), typeof(double), typeof(FadeSlideShow), new PropertyMetadata(3d, OnIntervalSecondsChanged));

        /// <summary>
        /// 图片展示间隔时间（秒）
        /// </summary>
        public double IntervalSeconds
        {
            get => (double)GetValue(IntervalSecondsProperty);
            set => SetValue(IntervalSecondsProperty, value);
        }

        /// <summary>
        /// 图片展示间隔时间变化
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void OnIntervalSecondsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as FadeSlideShow).SetTimerInterval((double)e.NewValue);
        }

        /// <summary>
        /// 定义轮播图变化路由事件
        /// </summary>
        public static readonly RoutedEvent ImageChangedEvent = EventManager.RegisterRoutedEvent("ImageChanged", RoutingStrategy.Bubble, typeof(CustomRoutedEventHandler<int>), typeof(FadeSlideShow));

        /// <summary>
        /// 轮播图片发生变化
        /// </summary>
        public event CustomRoutedEventHandler<int> ImageChanged
        {
            add => AddHandler(ImageChangedEvent, value);
            remove => RemoveHandler(ImageChangedEvent, value);
        }

        /// <summary>
        /// 当前图片下标
        /// </summary>
        private int currentImageIndex;

        /// <summary>
        /// 定时器，用于定时切换图片
        /// </summary>
        private readonly DispatcherTimer Timer = new DispatcherTimer();

        /// <summary>
        /// 切换图片效果动画
        /// </summary>
        private readonly Storyboard ImageAnimationStoryboard = new Storyboard();

        /// <summary>
        /// 图片淡出效果
        /// </summary>
        private readonly DoubleAnimation DoubleAnimation = new DoubleAnimation();

        /// <summary>
        /// 图片淡入效果
        /// </summary>
        private readonly DoubleAnimation DoubleAnimation1 = new DoubleAnimation();

        /// <summary>
        /// 初始化 <see cref="FadeSlideShow"/> class.
        /// </summary>
        public FadeSlideShow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 切换图片
        /// </summary>
        /// <param name="index"> 目标图片下标 </param>
        public void ChangeImage(int index)
        {
            // Local handler so it can unhook itself; the timer stays stopped until the cross-fade
            // finishes, then ticking restarts for the full interval.
            void Storyboard_Completed(Object sender1, EventArgs e1)
            {
                ImageAnimationStoryboard.Completed -= Storyboard_Completed;
                Timer.Start();
            }

            if(index == this.currentImageIndex || index < 0 || index >= this.ImageContainer.Children.Count)
            {
                return;
            }

            Timer.Stop();
            // Subscribe before ShowImage because Begin may complete synchronously in edge cases.
            // Same, negative or out-of-range indexes return above, so the timer keeps running.
            ImageAnimationStoryboard.Completed += Storyboard_Completed;
            this.ShowImage(index);
        }

        /// <summary>
        /// 初始化配置
        /// </summary>
        private void Init()
        {
            // Null ImageUris leaves the previous images, index and timer untouched.
            if(this.ImageUris != null)
            {
                // Old images are discarded on every change; the new set starts over at index 0.
                this.ImageContainer.Children.Clear();
                foreach (var s in this.ImageUris)
                {
                    // All images stack in the same Grid cell at opacity 0; switching only animates
                    // opacity, so every image stays loaded in memory.
                    var img = new Image
                    {
                        Source = new BitmapImage(s),
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top,
                        Opacity = 0
                    };
                    this.ImageContainer.Children.Add(img);
                }

                this.currentImageIndex = 0;
                // An empty sequence leaves Children empty, so there is no first image to show.
                if(this.ImageContainer.Children.Count > 0)
                {
                    this.ImageContainer.Children[this.currentImageIndex].Opacity = 1;
                }
                // Init runs on every ImageUris change; InitTimer keeps a single Tick handler.
                this.InitTimer();
                // Each call appends two more animations to the storyboard, which then
                // share their targets with the earlier ones.
                this.InitStoryboard();
            }
        }

        /// <summary>
        /// 初始化计时器
        /// </summary>
        private void InitTimer()
        {
            //设置计时器间隔
            this.Timer.Interval = TimeSpan.FromSeconds(this.IntervalSeconds);

            //设置计时器到点后执行事件
            this.Timer.Tick -= this.Timer_Tick;
            this.Timer.Tick += this.Timer_Tick;

            //开始计时器
            this.Timer.Start();
        }

        /// <summary>
        /// 初始化动画
        /// </summary>
        private void InitStoryboard()
        {
            //隐藏当前图片
            this.DoubleAnimation.To = 0;
            // 300 ms per fade; an IntervalSeconds below 0.3 would start a new fade before the
            // previous one ends.
            this.DoubleAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(300));
            Storyboard.SetTargetProperty(this.DoubleAnimation, new PropertyPath(OpacityProperty));

            //显示下一图片
            this.DoubleAnimation1.To = 1;
            this.DoubleAnimation1.Duration = new Duration(TimeSpan.FromMilliseconds(300));
            Storyboard.SetTargetProperty(this.DoubleAnimation1, new PropertyPath(OpacityProperty));

            //添加进动画故事板
            this.ImageAnimationStoryboard.Children.Add(this.DoubleAnimation);
            this.ImageAnimationStoryboard.Children.Add(this.DoubleAnimation1);
        }

        /// <summary>
        /// 定时器执行时发生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_Tick(Object sender, EventArgs e)
        {
            // Wraps to the first image after the last, e.g. with 4 images: 0,1,2,3,0.
            if(this.currentImageIndex == this.ImageContainer.Children.Count - 1)
            {
                this.ShowImage(0);
            }
            else
            {
                this.ShowImage(this.currentImageIndex + 1);
            }
        }

        /// <summary>
        /// 显示指定下标的图片
        /// </summary>
        /// <param name="index"></param>
        private void ShowImage(Int32 index)
        {
            // Ignores the current index and out-of-range indexes, so no event is raised for them.
            if(index == this.currentImageIndex || index < 0 || index >= this.ImageContainer.Children.Count)
            {
                return;
            }

            // Targets are reassigned per switch so the same two animations can be reused: one
            // fades the outgoing image out, one fades the target in.
            Storyboard.SetTarget(this.DoubleAnimation, this.ImageContainer.Children[this.currentImageIndex]);
            Storyboard.SetTarget(this.DoubleAnimation1, this.ImageContainer.Children[index]);
            this.ImageAnimationStoryboard.Begin();
            // The index is updated right after Begin, not on completion, so a tick during the 300
            // ms fade already counts from the new image.
            this.currentImageIndex = index;
            this.RaiseImageChangedEvent();
        }

        /// <summary>
        /// 引发图片发生变化事件
        /// </summary>
        private void RaiseImageChangedEvent()
        {

            // Event payload is the index now shown, after the update.
            var newEventArgs = new CustomRoutedEventArgs<int>(this.currentImageIndex)
            {
                RoutedEvent = ImageChangedEvent,
                Source = this
            };
            this.RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// 设置计时器间隔（秒）
        /// </summary>
        /// <param name="intervalSeconds"></param>
        private void SetTimerInterval(double intervalSeconds)
        {
            // Changing Interval on a running DispatcherTimer restarts its countdown.
            // TimeSpan.FromSeconds throws on NaN or values beyond the TimeSpan range.
            this.Timer.Interval = TimeSpan.FromSeconds(intervalSeconds);
        }
    }
}
