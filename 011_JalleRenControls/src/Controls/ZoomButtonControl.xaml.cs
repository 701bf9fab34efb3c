/*
 * Code-behind for a zoom control whose add and minus click handlers step a two-way bound ZoomValue
 * by Interval, rounded and clamped to Minimum–Maximum, and raise a bubbling ZoomValueChanged event
 * carrying the old and new values. Each click opens a tip popup beside the zoom-out button that
 * closes five seconds after the last click. A second timer fades the whole control to 0.3 opacity
 * three seconds after the mouse leaves, or three seconds after creation if the mouse never enters;
 * entering restores full opacity. Both timers are created in the constructor, torn down on
 * Unloaded and rebuilt on the next Loaded.
 */
#pragma warning disable CA2007
#pragma warning disable CS1591
// ReSharper disable InconsistentNaming
using System;
using System.Linq;

namespace JalleRen.Controls.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    using JalleRen.Controls.Core.Helpers;

    public partial class ZoomButtonControl
    {
        /// <summary>
        /// 最小值
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(Double), typeof(ZoomButtonControl), new PropertyMetadata(0.0));

        public double Minimum
        {
            get => (Double)this.GetValue(MinimumProperty);
            set => this.SetValue(MinimumProperty, value);
        }

        /// <summary>
        /// 最大值
        /// </summary>
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(Double), typeof(ZoomButtonControl), new PropertyMetadata(100.0));

        public double Maximum
        {
            get => (Double)this.GetValue(MaximumProperty);
            set => this.SetValue(MaximumProperty, value);
        }

        public static readonly DependencyProperty CardinalNumberProperty = DependencyProperty.Register("CardinalNumber", typeof(Double), typeof(ZoomButtonControl), new PropertyMetadata(100.0));

        /// <summary>
        /// 基数
        /// </summary>
        public double CardinalNumber
        {
            get => (Double)this.GetValue(CardinalNumberProperty);
            set => this.SetValue(CardinalNumberProperty, value);
        }

        /// <summary>
        /// BindsTwoWayByDefault lets a plain binding receive clicked values without setting Mode;
        /// the change callback fires for every distinct value, whether it comes from a click or a
        /// binding.
        /// </summary>
        public static readonly DependencyProperty ZoomValueProperty = DependencyProperty.Register("ZoomValue", typeof(Double), typeof(ZoomButtonControl), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnZoomValueChanged));
        public double ZoomValue
        {
            get => (Double)this.GetValue(ZoomValueProperty);
            set => this.SetValue(ZoomValueProperty, value);
        }

        /// <summary>
        /// Forwards to the virtual instance method, so a subclass override runs on each change.
        /// </summary>
        private static void OnZoomValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ZoomButtonControl).OnZoomValueChanged((double)e.OldValue, (double)e.NewValue);
        }

        public static readonly RoutedEvent ZoomValueChangedEvent = EventManager.RegisterRoutedEvent("ZoomValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(ZoomButtonControl));

        /// <summary>
        /// Raises ZoomValueChanged with the old and new values; an override that skips the base
        /// call stops the event.
        /// </summary>
        protected virtual void OnZoomValueChanged(double oldValue, double newValue)
        {
            RoutedPropertyChangedEventArgs<double> routedPropertyChangedEventArgs = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue)
            {
                RoutedEvent = ZoomValueChangedEvent
            };
            this.RaiseEvent(routedPropertyChangedEventArgs);
        }

        public event RoutedPropertyChangedEventHandler<double> ZoomValueChanged
        {
            add => this.AddHandler(ZoomValueChangedEvent, value);
            remove => this.RemoveHandler(ZoomValueChangedEvent, value);
        }

        /// <summary>
        /// 点击一次的增量
        /// </summary>
        public static readonly DependencyProperty IntervalProperty = DependencyProperty.Register("Interval", typeof(double), typeof(ZoomButtonControl), new PropertyMetadata(1.0));
        /// <summary>
        /// Default 1.0; it is added or subtracted before rounding, so steps finer than 0.01 vanish:
        /// 1.00 plus 0.004 gives 1.004, which rounds back to 1.0.
        /// </summary>
        public double Interval
        {
            get => (double)GetValue(IntervalProperty);
            set => SetValue(IntervalProperty, value);
        }

        /// <summary>
        /// SVG图片的宽度
        /// </summary>
        public static readonly DependencyProperty SVGWidthProperty =
            DependencyProperty.Register("SVGWidth", typeof(double), typeof(ZoomButtonControl), new PropertyMetadata(20.0));
        public double SVGWidth
        {
            get => (Double)this.GetValue(SVGWidthProperty);
            set => this.SetValue(SVGWidthProperty, value);
        }

        /// <summary>
        /// SVG图片的高度
        /// </summary>
        public static readonly DependencyProperty SVGHeightProperty =
            DependencyProperty.Register("SVGHeight", typeof(double), typeof(ZoomButtonControl), new PropertyMetadata(20.0));
        public double SVGHeight
        {
            get => (Double)this.GetValue(SVGHeightProperty);
            set => this.SetValue(SVGHeightProperty, value);
        }

        /// <summary>
        /// 提示浮窗的关闭时间标尺
        /// </summary>
        private System.Windows.Threading.DispatcherTimer TipPopupCloseTimer;

        /// <summary>
        /// 浮窗关闭时间（秒）
        /// </summary>
        private const Double TipPopupCloseIntervalSeconds = 5;
        /// <summary>
        /// 按钮透明时间坐标尺
        /// </summary>
        private System.Windows.Threading.DispatcherTimer TransparentizeTimer;

        /// <summary>
        /// 透明时间（秒）
        /// </summary>
        private const Double TransparentizeIntervalSeconds = 3;

        /// <summary>
        /// 鼠标离开时的透明度
        /// </summary>
        private const Double OpacityWhenMouseLeave = 0.3;

        /// <summary>
        /// 初始化 <see cref="ZoomButtonControl"/> class.
        /// </summary>
        public ZoomButtonControl()
        {
            // InitializeComponent must come first, because SetTipPopup uses TipPopup and
            // ZoomOutButton, which it fills in.
            this.InitializeComponent();

            this.SetTipPopup();

            // The timers exist from construction, so on first load the Loaded handler finds them
            // and returns without creating a second pair.
            this.CreateTimers();

            // Unloaded is subscribed here once and removes itself when it runs, so the Loaded
            // handler can add it again without doubling it.
            this.Unloaded += this.ZoomButtonControl_Unloaded;
            this.Loaded += this.ZoomButtonControl_Loaded;
        }

        /// <summary>
        /// 创建计时器
        /// </summary>
        private void CreateTimers()
        {
            this.TipPopupCloseTimer = new System.Windows.Threading.DispatcherTimer();
            this.TipPopupCloseTimer.Interval = TimeSpan.FromSeconds(TipPopupCloseIntervalSeconds);
            // Tick handlers are attached once per timer instance; Unloaded detaches them before
            // dropping the timers.
            this.TipPopupCloseTimer.Tick += this.TipPopupCloseTimer_Tick;

            this.TransparentizeTimer = new System.Windows.Threading.DispatcherTimer();
            this.TransparentizeTimer.Interval = TimeSpan.FromSeconds(TransparentizeIntervalSeconds);
            this.TransparentizeTimer.Tick += this.TransparentizeTimer_Tick;
            // Only the fade timer starts here; the popup timer starts when a click opens the
            // popup.
            this.TransparentizeTimer.Start();
        }

        /// <summary>
        /// 重新加载时恢复计时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZoomButtonControl_Loaded(Object sender, RoutedEventArgs e)
        {
            // Both timers present means Unloaded has not torn them down, as on the first Loaded
            // after the constructor, so nothing is rebuilt.
            if(this.TipPopupCloseTimer != null && this.TransparentizeTimer != null)
            {
                return;
            }

            this.CreateTimers();

            // Re-adds the Unloaded handler that removed itself, so the next unload tears down this
            // new pair of timers.
            this.Unloaded += this.ZoomButtonControl_Unloaded;
        }

        /// <summary>
        /// 卸载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZoomButtonControl_Unloaded(Object sender, RoutedEventArgs e)
        {
            // Timers are set to null on unload; a reload of the same instance recreates them in
            // the Loaded handler.
            this.TipPopupCloseTimer?.Stop();
            if(this.TipPopupCloseTimer != null)
            {
                this.TipPopupCloseTimer.Tick -= this.TipPopupCloseTimer_Tick;
            }

            this.TipPopupCloseTimer = null;

            this.TransparentizeTimer?.Stop();
            if(this.TransparentizeTimer != null)
            {
                this.TransparentizeTimer.Tick -= this.TransparentizeTimer_Tick;
            }

            this.TransparentizeTimer = null;
            this.Unloaded -= this.ZoomButtonControl_Unloaded;
        }

        /// <summary>
        /// 提示浮窗关闭计时器执行时发生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TipPopupCloseTimer_Tick(Object sender, EventArgs e)
        {
            this.CloseTipPopup();
        }

        /// <summary>
        /// 鼠标离开控件透明化计时器执行时发生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TransparentizeTimer_Tick(Object sender, EventArgs e)
        {
            // Stopping first makes the fade one-shot: the control stays at 0.3 until the mouse
            // enters and leaves again.
            this.TransparentizeTimer.Stop();
            this.Opacity = OpacityWhenMouseLeave;
        }

        /// <summary>
        /// 设置提示浮窗
        /// </summary>
        private void SetTipPopup()
        {
            PlacementMode placementMode = PopupHelper.AmendPlacementMode(PlacementMode.Right);
            this.TipPopup.Placement = placementMode;
            this.TipPopup.PlacementTarget = this.ZoomOutButton;
            // Negative offsets move the popup 5 units left and 15 units up from where the
            // placement mode puts it beside ZoomOutButton.
            this.TipPopup.HorizontalOffset = -5;
            this.TipPopup.VerticalOffset = -15;
        }

        /// <summary>
        /// 打开提示浮窗
        /// </summary>
        private void OpenTipPopup()
        {
            this.TipPopup.IsOpen = true;
            // Stop then Start restarts the five-second countdown, so repeated clicks keep the
            // popup open until five seconds after the last one.
            this.TipPopupCloseTimer.Stop();
            this.TipPopupCloseTimer.Start();
        }

        /// <summary>
        /// 关闭提示浮窗
        /// </summary>
        private void CloseTipPopup()
        {
            this.TipPopup.IsOpen = false;
            // Stopping here makes the close timer one-shot; it runs again only when the next click
            // reopens the popup.
            this.TipPopupCloseTimer.Stop();
        }

        /// <summary>
        /// 增加按钮点击的执行函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddButton_Click(Object sender, RoutedEventArgs e)
        {
            // Adds Interval, rounds to two decimals, then clamps: ZoomValue 99.5 with Interval 1
            // and range 0–100 gives 100.5, clamped to 100. Rounding trims drift such as 0.1+0.2
            // giving 0.30000000000000004. SetCurrentValue changes the value without replacing a
            // binding on ZoomValue, so a two-way binding still carries it back.
            this.SetCurrentValue(ZoomValueProperty, Math.Min(this.Maximum, Math.Max(this.Minimum, Math.Round(this.ZoomValue + this.Interval, 2))));
            this.OpenTipPopup();
        }

        /// <summary>
        /// 减少按钮点击的执行函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MinusButton_Click(Object sender, RoutedEventArgs e)
        {
            // Same rounding and clamp, subtracting: ZoomValue 0.5 with Interval 1 and Minimum 0
            // gives -0.5, clamped to 0. Maximum is applied last, so if Minimum exceeded Maximum
            // the result would be Maximum. Values arriving through the binding are not clamped;
            // only clicks are.
            this.SetCurrentValue(ZoomValueProperty, Math.Min(this.Maximum, Math.Max(this.Minimum, Math.Round(this.ZoomValue - this.Interval, 2))));
            this.OpenTipPopup();
        }

        /// <summary>
        /// 鼠标进入控件事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TheControl_MouseEnter(Object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Stopping the fade timer keeps a pending tick from dimming the control while the
            // mouse is over it.
            this.TransparentizeTimer.Stop();
            this.Opacity = 1;
        }

        /// <summary>
        /// 鼠标离开控件事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TheControl_MouseLeave(Object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Starts a fresh three-second countdown, since MouseEnter stopped the timer; the tick
            // then sets opacity to 0.3.
            this.TransparentizeTimer.Start();
        }
    }
}
