/*
 * A window whose template supplies a root border, a title panel, top and bottom close buttons and
 * a Viewbox around the content. After the template is applied, OnApplyTemplate wires dragging to
 * the part chosen by DragMovePart and routes both close buttons through CloseWindow. It also
 * schedules Locate on Loaded, which centres the window within its maximum size.
 * IsShowTopCloseButton and IsShowBottomCloseButton are plain CLR values derived from
 * IsShowCloseButton and CloseButtonVerticalAlignment, so the change callbacks of those two
 * dependency properties raise PropertyChanged to keep bindings on them current.
 */
using JalleRen.Core.Extensions;
using JalleRen.Core.Unities;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace JalleRen.Controls.Controls
{
    /// <summary>
    /// Each part is fetched by name with a type test, so a template lacking a part just loses that
    /// behaviour. There is no drag on a missing panel or root, no close on a missing button, and a
    /// scale factor of (1, 1) without the Viewbox.
    /// </summary>
    [TemplatePart(Name = "PART_Root", Type = typeof(Border))]
    [TemplatePart(Name = "PART_TitlePanel", Type = typeof(Border))]
    [TemplatePart(Name = "PART_TopCloseButton", Type = typeof(Button))]
    [TemplatePart(Name = "PART_BottomCloseButton", Type = typeof(Button))]
    [TemplatePart(Name = "PART_ViewboxContainer", Type = typeof(Viewbox))]
    public class ViewboxWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults to 12 on all four corners.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(ViewboxWindow), new PropertyMetadata(new CornerRadius(12)));
        /// <summary>
        /// The content size defaults to 400 by 400, and the title panel height to 60
        /// device-independent units.
        /// </summary>
        public static readonly DependencyProperty ContentWidthProperty = DependencyProperty.Register("ContentWidth", typeof(double), typeof(ViewboxWindow), new PropertyMetadata(400D));
        public static readonly DependencyProperty ContentHeightProperty = DependencyProperty.Register("ContentHeight", typeof(double), typeof(ViewboxWindow), new PropertyMetadata(400D));
        public static readonly DependencyProperty TitlePanelHeightProperty = DependencyProperty.Register("TitlePanelHeight", typeof(double), typeof(ViewboxWindow), new PropertyMetadata(60D));
        public static readonly DependencyProperty TitlePanelBackgroundProperty = DependencyProperty.Register("TitlePanelBackground", typeof(Brush), typeof(ViewboxWindow), new PropertyMetadata(new SolidColorBrush(Colors.Transparent)));
        public static readonly DependencyProperty TitlePanelBorderThicknessProperty = DependencyProperty.Register("TitlePanelBorderThickness", typeof(Thickness), typeof(ViewboxWindow));
        public static readonly DependencyProperty TitlePanelBorderBrushProperty = DependencyProperty.Register("TitlePanelBorderBrush", typeof(Brush), typeof(ViewboxWindow));
        /// <summary>
        /// The validate callback accepts only Top or Bottom, so setting Center or Stretch throws an
        /// ArgumentException and leaves the stored value unchanged. The change callback refreshes
        /// the two derived close-button flags.
        /// </summary>
        public static readonly DependencyProperty CloseButtonVerticalAlignmentProperty = DependencyProperty.Register("CloseButtonVerticalAlignment", typeof(VerticalAlignment), typeof(ViewboxWindow), new PropertyMetadata(VerticalAlignment.Top, OnCloseButtonVerticalAlignmentChanged), new ValidateValueCallback(IsValidCloseButtonVerticalAlignment));
        /// <summary>
        /// Defaults to TitlePanel, so the window drags from its title panel unless this is changed.
        /// </summary>
        public static readonly DependencyProperty DragMovePartProperty = DependencyProperty.Register("DragMovePart", typeof(DragMovePart), typeof(ViewboxWindow), new PropertyMetadata(DragMovePart.TitlePanel, OnDragMovePartChanged));
        public static readonly DependencyProperty IsShowFeedbackAnimationProperty = DependencyProperty.Register("IsShowFeedbackAnimation", typeof(bool), typeof(ViewboxWindow), new PropertyMetadata(true));
        public static readonly DependencyProperty IsShowCloseButtonProperty = DependencyProperty.Register("IsShowCloseButton", typeof(bool), typeof(ViewboxWindow), new PropertyMetadata(true, OnIsShowCloseButtonChanged));
        /// <summary>
        /// The default margin is 40 on the left and zero on the other sides.
        /// </summary>
        public static readonly DependencyProperty TitleMarginProperty = DependencyProperty.Register("TitleMargin", typeof(Thickness), typeof(ViewboxWindow), new PropertyMetadata(new Thickness(40, 0, 0, 0)));
        public static readonly DependencyProperty SVGIconProperty = DependencyProperty.Register("SVGIcon", typeof(CustomSVGImage), typeof(ViewboxWindow));
        public event PropertyChangedEventHandler PropertyChanged;

        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public double ContentWidth
        {
            get => (double)GetValue(ContentWidthProperty);
            set => SetValue(ContentWidthProperty, value);
        }

        public double ContentHeight
        {
            get => (double)GetValue(ContentHeightProperty);
            set => SetValue(ContentHeightProperty, value);
        }

        /// <summary>
        /// 头部面板高度
        /// </summary>
        public double TitlePanelHeight
        {
            get => (double)GetValue(TitlePanelHeightProperty);
            set => SetValue(TitlePanelHeightProperty, value);
        }

        /// <summary>
        /// 头部面板背景
        /// </summary>
        public Brush TitlePanelBackground
        {
            get => (Brush)GetValue(TitlePanelBackgroundProperty);
            set => SetValue(TitlePanelBackgroundProperty, value);
        }

        /// <summary>
        /// 头部面板边框厚度
        /// </summary>
        public Thickness TitlePanelBorderThickness
        {
            get => (Thickness)GetValue(TitlePanelBorderThicknessProperty);
            set => SetValue(TitlePanelBorderThicknessProperty, value);
        }

        /// <summary>
        /// 头部面板边框笔刷
        /// </summary>
        public Brush TitlePanelBorderBrush
        {
            get => (Brush)GetValue(TitlePanelBorderBrushProperty);
            set => SetValue(TitlePanelBorderBrushProperty, value);
        }

        /// <summary>
        /// 关闭按钮位置
        /// </summary>
        public VerticalAlignment CloseButtonVerticalAlignment
        {
            get => (VerticalAlignment)GetValue(CloseButtonVerticalAlignmentProperty);
            set => SetValue(CloseButtonVerticalAlignmentProperty, value);
        }

        protected static void OnCloseButtonVerticalAlignmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = (ViewboxWindow)d;
            // Both flags are announced because a move from Top to Bottom turns one off and the
            // other on.
            instance.OnPropertyChanged("IsShowTopCloseButton");
            instance.OnPropertyChanged("IsShowBottomCloseButton");
        }

        private static bool IsValidCloseButtonVerticalAlignment(object value)
        {
            VerticalAlignment alignment = (VerticalAlignment)value;
            return alignment == VerticalAlignment.Top || alignment == VerticalAlignment.Bottom;
        }

        /// <summary>
        /// 拖动元素部分
        /// </summary>
        public DragMovePart DragMovePart
        {
            get => (DragMovePart)GetValue(DragMovePartProperty);
            set => SetValue(DragMovePartProperty, value);
        }

        public static void OnDragMovePartChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = (ViewboxWindow)d;
            // Both parts are unhooked first, so at most one drag handler stays attached after a
            // switch; removing a handler that was never added does nothing. Before the template is
            // applied no part is found, and OnApplyTemplate later wires the current value.
            instance.UnRegisterTitlePanelMouseLeftButtonDownEvent();
            instance.UnRegisterRootMouseLeftButtonDownEvent();
            var dragMovePart = (DragMovePart)e.NewValue;
            instance.RegisterDragMovePartMouseLeftButtonDownEvent(dragMovePart);
        }

        /// <summary>
        /// 是否显示按钮点击反馈动画
        /// </summary>
        public bool IsShowFeedbackAnimation
        {
            get => (bool)GetValue(IsShowFeedbackAnimationProperty);
            set => SetValue(IsShowFeedbackAnimationProperty, value);
        }

        /// <summary>
        /// 是否显示关闭按钮
        /// </summary>
        public bool IsShowCloseButton
        {
            get => (bool)GetValue(IsShowCloseButtonProperty);
            set => SetValue(IsShowCloseButtonProperty, value);
        }

        protected static void OnIsShowCloseButtonChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = (ViewboxWindow)d;
            instance.OnPropertyChanged("IsShowTopCloseButton");
            instance.OnPropertyChanged("IsShowBottomCloseButton");
        }

        public bool IsShowTopCloseButton
        {
            // Derived from two properties. With IsShowCloseButton true and alignment Bottom, this
            // is false and IsShowBottomCloseButton is true; with IsShowCloseButton false, both are
            // false.
            get => IsShowCloseButton && CloseButtonVerticalAlignment == VerticalAlignment.Top;
            // The assigned value is ignored: the setter only raises PropertyChanged, and the
            // getter always recomputes.
            set => OnPropertyChanged("IsShowTopCloseButton");
        }

        public bool IsShowBottomCloseButton
        {
            get => IsShowCloseButton && CloseButtonVerticalAlignment == VerticalAlignment.Bottom;
            set => OnPropertyChanged("IsShowBottomCloseButton");
        }

        public Thickness TitleMargin
        {
            get => (Thickness)GetValue(TitleMarginProperty);
            set => SetValue(TitleMarginProperty, value);
        }

        public CustomSVGImage SVGIcon
        {
            get => (CustomSVGImage)GetValue(SVGIconProperty);
            set => SetValue(SVGIconProperty, value);
        }

        static ViewboxWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ViewboxWindow), new FrameworkPropertyMetadata(typeof(ViewboxWindow)));
            // The default maximum size is the primary screen size in device-independent units,
            // read once when the type is first used. Locate centres the window within this box.
            MaxWidthProperty.OverrideMetadata(typeof(ViewboxWindow), new FrameworkPropertyMetadata(SystemParameters.PrimaryScreenWidth));
            MaxHeightProperty.OverrideMetadata(typeof(ViewboxWindow), new FrameworkPropertyMetadata(SystemParameters.PrimaryScreenHeight));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Template parts exist only from this point, so the drag handler for the current
            // DragMovePart is attached now; earlier changes found no parts to hook.
            RegisterDragMovePartMouseLeftButtonDownEvent(DragMovePart);
            // The top part must be a Button to be wired, while the bottom part may be any
            // ButtonBase.
            if (GetTemplateChild("PART_TopCloseButton") is Button topCloseButton)
                topCloseButton.Click += CloseButton_Click;
            if (GetTemplateChild("PART_BottomCloseButton") is ButtonBase bottomCloseButton)
                bottomCloseButton.Click += CloseButton_Click;
            // Loaded runs after layout, so ActualWidth and ActualHeight are known by the time
            // Locate centres the window.
            Loaded += CustomWindow_Loaded;
        }

        /// <summary>
        /// 定位窗口
        /// </summary>
        protected virtual void Locate()
        {
            // Centres within the MaxWidth by MaxHeight box measured from the screen origin. With
            // MaxWidth 1920, MaxHeight 1080 and a 400 by 460 window, Left is 760 and Top is 310; a
            // smaller MaxWidth moves the centre accordingly.
            Left = (MaxWidth - ActualWidth) / 2;
            Top = (MaxHeight - ActualHeight) / 2;
        }

        protected virtual void CloseWindow()
        {
            // Both close buttons go through this virtual method, so a derived window can override
            // what closing does.
            Close();
        }

        public (double, double) GetScaleFactor()
        {
            // The Viewbox is looked up on each call. Before the template is applied, or when that
            // part is missing, a neutral (1, 1) is returned.
            if (GetTemplateChild("PART_ViewboxContainer") is Viewbox viewboxContainer)
            {
                return viewboxContainer.GetScaleFactor();
            }
            return (1, 1);
        }

        #region Event Handler

        private void CustomWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Locate();
        }

        private void DragMovePart_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be held, which is true here because only
            // MouseLeftButtonDown handlers call this. It returns once the button is released.
            DragMove();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }
        #endregion


        #region  注册拖动事件

        private void RegisterDragMovePartMouseLeftButtonDownEvent(DragMovePart dragMovePart)
        {
            switch (dragMovePart)
            {
                case DragMovePart.TitlePanel:
                    RegisterTitlePanelMouseLeftButtonDownEvent();
                    break;
                case DragMovePart.All:
                    RegisterRootMouseLeftButtonDownEvent();
                    break;
                // Any other DragMovePart value hooks neither part, so these handlers give no
                // dragging.
                default:
                    break;
            }
        }

        /// <summary>
        /// 注册标题栏鼠标左键按下事件
        /// </summary>
        private void RegisterTitlePanelMouseLeftButtonDownEvent()
        {
            // Hooks the same handler as the root variant; the DragMovePart switch decides which of
            // the two is attached.
            if (GetTemplateChild("PART_TitlePanel") is UIElement border)
                border.MouseLeftButtonDown += DragMovePart_MouseLeftButtonDown;
        }

        private void UnRegisterTitlePanelMouseLeftButtonDownEvent()
        {
            if (GetTemplateChild("PART_TitlePanel") is UIElement border)
                border.MouseLeftButtonDown -= DragMovePart_MouseLeftButtonDown;
        }

        /// <summary>
        /// 注册根节点鼠标左键按下事件
        /// </summary>
        private void RegisterRootMouseLeftButtonDownEvent()
        {
            if (GetTemplateChild("PART_Root") is UIElement border)
                border.MouseLeftButtonDown += DragMovePart_MouseLeftButtonDown;
        }

        private void UnRegisterRootMouseLeftButtonDownEvent()
        {
            if (GetTemplateChild("PART_Root") is UIElement border)
                border.MouseLeftButtonDown -= DragMovePart_MouseLeftButtonDown;
        }
        #endregion

        private void OnPropertyChanged(string propertyName)
        {
            // Raised only for the two derived close-button flags, since dependency properties
            // notify bindings through their own mechanism.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
