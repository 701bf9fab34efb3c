/*
 * A browser-style tab strip for a custom window: its template's title bar, window buttons and
 * scroll viewer are wired to events that the host window handles for dragging, minimising,
 * maximising and closing. CreateNewTab wraps each page in a CustomTabItem whose content is a
 * BrowserPage built from the shared WebBrowserControl. Adding or removing a tab runs
 * OnItemsChanged, which spreads the strip width evenly over all tabs. The first completed frame
 * load that is not about:blank hides the loading overlay found in the template. Each CustomTabItem
 * disposes its BrowserPage and removes itself from its parent TabControl when its close button is
 * clicked.
 */
using CefSharp;
using JalleRen.Controls.CustomWebBrowser;
using JalleRen.Controls.TabControlEx;
using JalleRen.Controls.ViewModel;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Timers;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace JalleRen.Controls.Controls
{
    /// <summary>
    /// A TabControl whose template supplies the title grid, the window buttons, a scroll viewer for
    /// the tab headers and a presenter for a loading overlay. It reports window actions through
    /// events and does not change the window itself.
    /// </summary>
    public class CustomTabControl : TabControl
    {
        /// <summary>
        /// Set only in OnApplyTemplate. Until then it is null, so OnItemsChanged skips resizing and
        /// CreateNewTab skips scrolling.
        /// </summary>
        private ScrollViewer scrollViewer;

        /// <summary>
        /// Taken once from the LoadContentPresenter's content when the template is applied. If
        /// LoadControl is replaced later, this field still holds the earlier control.
        /// </summary>
        private CustomLoadUserControl loadUserControl;

        /// <summary>
        /// Raised for every mouse move over the title grid, whether or not a button is pressed, so
        /// the handler must check the button state itself.
        /// </summary>
        public event EventHandler<MouseEventArgs> MoveWindowEvent;

        /// <summary>
        /// Raised with null event args on every ScrollChanged. In WPF that includes changes to the
        /// extent and viewport, not only scrolling.
        /// </summary>
        public event EventHandler ToggleTabEvent;

        /// <summary>
        /// Carries the target URL of a popup or new-window request from any tab's browser, so the
        /// host can decide whether to open it as a new tab.
        /// </summary>
        public event EventHandler<string> CreateNewTabEvent;

        public event EventHandler MinWindowClickEvent;

        public event EventHandler MaxWindowClickEvent;

        public event EventHandler CloseWindowClickEvent;

        /// <summary>
        /// Each change runs ChangeMaxBtnUri, which keeps IsMaximize in step with this value.
        /// </summary>
        public static readonly DependencyProperty WindowStateProperty
            = DependencyProperty.Register("WindowState", typeof(WindowState), typeof(CustomTabControl), new PropertyMetadata(ChangeMaxBtnUri));

        /// <summary>
        /// Derived from WindowState: Maximized gives true, Normal and Minimized give false. It can
        /// also be set directly, and WindowState only rewrites it when WindowState itself changes.
        /// </summary>
        public static readonly DependencyProperty IsMaximizeProperty
            = DependencyProperty.Register("IsMaximize", typeof(bool), typeof(CustomTabControl));

        public WindowState WindowState
        {
            get { return (WindowState)GetValue(WindowStateProperty); }
            set { SetValue(WindowStateProperty, value); }
        }

        /// <summary>
        /// Receives the new WindowState and stores whether it equals Maximized in IsMaximize on the
        /// same instance. For example, Normal to Maximized sets true, and Maximized to Minimized
        /// sets false.
        /// </summary>
        private static void ChangeMaxBtnUri(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var value = e.NewValue;
            if (value is WindowState)
            {
                var isMax = (WindowState)value == WindowState.Maximized;
                if (d is CustomTabControl customTabControl)
                {
                    customTabControl.SetValue(IsMaximizeProperty, isMax);
                }
            }
        }

        public bool IsMaximize
        {
            get { return (bool)GetValue(IsMaximizeProperty); }
            set { SetValue(IsMaximizeProperty, value); }
        }

        public static readonly DependencyProperty LeftCustomControlProperty =
            DependencyProperty.Register("LeftCustomControl", typeof(UserControl), typeof(CustomTabControl));

        public static readonly DependencyProperty RightCustomControlProperty =
            DependencyProperty.Register("RightCustomControl", typeof(UserControl), typeof(CustomTabControl));

        public static readonly DependencyProperty LoadControlProperty =
            DependencyProperty.Register("LoadControl", typeof(UserControl), typeof(CustomTabControl));

        public static readonly DependencyProperty UpperRightCustomButtonProperty =
            DependencyProperty.Register("UpperRightCustomButton", typeof(UserControl), typeof(CustomTabControl));

        public static readonly DependencyProperty WebBrowserControlProperty =
            DependencyProperty.Register("WebBrowserControl", typeof(CustomWebBrowserControl), typeof(CustomTabControl));



        public UserControl LeftCustomControl
        {
            get { return (UserControl)GetValue(LeftCustomControlProperty); }
            set { SetValue(LeftCustomControlProperty, value); }
        }

        public UserControl RightCustomControl
        {
            get { return (UserControl)GetValue(RightCustomControlProperty); }
            set { SetValue(RightCustomControlProperty, value); }
        }

        public UserControl LoadControl
        {
            get { return (UserControl)GetValue(LoadControlProperty); }
            set { SetValue(LoadControlProperty, value); }
        }

        public UserControl UpperRightCustomButton
        {
            get { return (UserControl)GetValue(UpperRightCustomButtonProperty); }
            set { SetValue(UpperRightCustomButtonProperty, value); }
        }

        public CustomWebBrowserControl WebBrowserControl
        {
            get { return (CustomWebBrowserControl)GetValue(WebBrowserControlProperty); }
            set { SetValue(WebBrowserControlProperty, value); }
        }

        public static readonly DependencyProperty TabMaxWidthProperty =
            DependencyProperty.Register("TabMaxWidth", typeof(double), typeof(CustomTabControl), new PropertyMetadata(double.Parse("200")));

        public static readonly DependencyProperty TabMinWidthProperty =
            DependencyProperty.Register("TabMinWidth", typeof(double), typeof(CustomTabControl), new PropertyMetadata(double.Parse("20")));

        public double TabMaxWidth
        {
            get { return (double)GetValue(TabMaxWidthProperty); }
            set { SetValue(TabMaxWidthProperty, value); }
        }

        public double TabMinWidth
        {
            get { return (double)GetValue(TabMinWidthProperty); }
            set { SetValue(TabMinWidthProperty, value); }
        }

        /// <summary>
        /// Makes WPF look up the theme style keyed by this type, so the template parts used in
        /// OnApplyTemplate come from that style rather than from the plain TabControl style.
        /// </summary>
        static CustomTabControl()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomTabControl), new FrameworkPropertyMetadata(typeof(CustomTabControl)));
        }


        /// <summary>
        /// Every template part is optional. A missing part, or one of another type, is skipped and
        /// its feature stays inactive. Handlers are attached here, so the template must be applied
        /// before the buttons or title bar react.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (GetTemplateChild("Title_Grid") is Grid MainGrid)
            {
                MainGrid.MouseMove += new MouseEventHandler(this.Grid_MouseMove);
            }

            if (GetTemplateChild("BtnMin") is SVGButton btn_min)
            {
                btn_min.Click += new RoutedEventHandler(MinBtn_Click);
            }

            if (GetTemplateChild("BtnMax") is SVGButton btn_max)
            {
                btn_max.Click += new RoutedEventHandler(MaxBtn_Click);
            }

            if (GetTemplateChild("BtnClose") is SVGButton btn_close)
            {
                btn_close.Click += new RoutedEventHandler(CloseBtn_Click);
            }

            // The scroll viewer is kept so that tab widths can be computed from its ActualWidth
            // and so that new tabs can be scrolled into view.
            if (GetTemplateChild("ScrollViewer") is ScrollViewer scrollViewer)
            {
                this.scrollViewer = scrollViewer;
                scrollViewer.ScrollChanged += new ScrollChangedEventHandler(this.ScrollViewer_ScrollChanged);
            }

            if (GetTemplateChild("LoadContentPresenter") is ContentPresenter contentPresenter)
            {
                if (contentPresenter.Content is CustomLoadUserControl customLoadUserControl)
                {
                    loadUserControl = customLoadUserControl;
                }
            }
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            // Width shared evenly by all tabs, clamped to [TabMinWidth, TabMaxWidth]. Example: an
            // 800-wide strip with 5 tabs gives 160 each; with 2 tabs 400 is clamped to 200; with
            // 50 tabs 16 is raised to 20. When the last tab is removed Count is 0 and the division
            // gives infinity, which the clamp turns into TabMaxWidth over an empty loop.
            // scrollViewer is only set in OnApplyTemplate; items changing before the template is
            // applied keep their own width.
            if (scrollViewer == null)
            {
                return;
            }
            var value = scrollViewer.ActualWidth / this.Items.Count;
            if (value >= TabMaxWidth)
            {
                value = TabMaxWidth;
            }
            else if (value <= TabMinWidth)
            {
                value = TabMinWidth;
            }

            // Every item must be a CustomTabItem. Any other item type would make this cast throw.
            foreach (var item in this.Items)
            {
                ((CustomTabItem)item).SetValue(WidthProperty, value);
            }
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ToggleTabEvent?.Invoke(this, null);
        }

        /// <summary>
        /// Raises CloseWindowClickEvent and then ChangeWindowStateEvent with Minimized, so handlers
        /// of either event can act on the click.
        /// </summary>
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWindowClickEvent?.Invoke(this, null);
            ChangeWindowStateEvent?.Invoke(this, WindowState.Minimized);
        }

        private void MaxBtn_Click(object sender, RoutedEventArgs e)
        {
            MaxWindowClickEvent?.Invoke(this, null);
            // The toggle reads this control's WindowState property, not the window's real state.
            // It matches the window only while the host keeps WindowState updated, for example by
            // binding it.
            WindowState state = WindowState == WindowState.Maximized
                ? WindowState.Normal
                : WindowState.Maximized;
            ChangeWindowStateEvent?.Invoke(this, state);
        }

        private void MinBtn_Click(object sender, RoutedEventArgs e)
        {
            MinWindowClickEvent?.Invoke(this, null);
            ChangeWindowStateEvent?.Invoke(this, WindowState.Minimized);
        }

        /// <summary>
        /// Forwards the raw mouse arguments so the host can start a window drag from the title
        /// area.
        /// </summary>
        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            MoveWindowEvent?.Invoke(this, e);
        }

        /// <summary>
        /// Builds one tab for the given view model, adds it and selects it. Adding it runs
        /// OnItemsChanged, which resizes all tabs, including the new one, before selection and
        /// scrolling.
        /// </summary>
        public void CreateNewTab(ChromeTabItemViewModel model)
        {
            CustomTabItem defaultTab = new CustomTabItem();
            defaultTab.DataContext = model;
            // The close button's visibility and the logo come from the model only at creation
            // time. Later changes to the model do not update these values, although the
            // DataContext still points at the model for bindings.
            defaultTab.IsCanClose = model.IsShowClosedBtn;
            if (model.IsShowIcon)
            {
                defaultTab.LogoIcon = model.IconImage;
                defaultTab.LogoIconHeigth = model.ImageHeight;
                defaultTab.LogoIconWidth = model.ImageWidth;
            }

            // Rounds only the top corners so the tab joins the content area below it.
            defaultTab.CornerRadius = new CornerRadius(8, 8, 0, 0);

            // Placeholder header text shown while the page has not loaded yet.
            defaultTab.Header = "加载中...";
            // Every tab receives the same WebBrowserControl instance from this control;
            // BrowserPage decides how it uses it.
            var ctrl = new BrowserPage(this.WebBrowserControl);

            ctrl.WebBrowser.StartNewWindow += (s, e) =>
            {
                CreateNewTabEvent?.Invoke(this, e.TargetUrl);
            };

            // The page requests its URL through this event. model.Url is read when the event
            // fires, not when the tab is created, so a URL changed on the model before then is the
            // one loaded.
            ctrl.SetUrlEvent += (s, e) =>
            {
                ctrl.Url = model.Url;
            };
            ctrl.FrameLoadEnd += Ctrl_FrameLoadEnd;

            defaultTab.Content = ctrl;

            this.Items.Add(defaultTab);
            this.SelectedItem = defaultTab;

            // Scrolls the header strip fully right so the newly appended tab is visible. This does
            // nothing if the template has not provided a scroll viewer.
            scrollViewer?.ScrollToRightEnd();
        }

        private void Ctrl_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            // CefSharp raises FrameLoadEnd on a browser thread, and Visibility can only be set on
            // the control's own thread, so the work is marshalled through Dispatcher.Invoke. Loads
            // of about:blank or with a null URL leave the overlay visible. Any other load,
            // including a sub-frame, collapses it.
            Dispatcher.Invoke(() =>
            {
                if (e.Url == null || "about:blank".Equals(e.Url))
                {
                    return;
                }
                loadUserControl.Visibility = Visibility.Collapsed;
            });
        }

        /// <summary>
        /// Carries the state the host should apply: Minimized from the minimise and close buttons,
        /// and the toggled state from the maximise button.
        /// </summary>
        public event EventHandler<WindowState> ChangeWindowStateEvent;

    }
}
namespace JalleRen.Controls.Controls
{
    /// <summary>
    /// A tab header that carries styling brushes, an optional logo and a close button taken from
    /// its template. It computes how wide its title text may be, and removes itself and its
    /// BrowserPage when closed.
    /// </summary>
    public class CustomTabItem : TabItem
    {
        /// <summary>
        /// The header's layout panel from the template. Its width, minus the logo at index 0,
        /// bounds the title text.
        /// </summary>
        private StackPanel TabItem_StackPanel;
        private FakeButton TabItem_Close_Button;

        /// <summary>
        /// Defaults to true, so a tab shows its close button unless told otherwise.
        /// </summary>
        public static readonly DependencyProperty IsCanCloseProperty
            = DependencyProperty.Register("IsCanClose", typeof(bool), typeof(CustomTabItem), new PropertyMetadata(true, OnPropertyChanged));

        public bool IsCanClose
        {
            get { return (bool)GetValue(IsCanCloseProperty); }
            set { SetValue(IsCanCloseProperty, value); }
        }

        public static readonly DependencyProperty CloseIconProperty
            = DependencyProperty.Register("CloseIcon", typeof(ImageSource), typeof(CustomTabItem), new PropertyMetadata(null, OnPropertyChanged));

        public ImageSource CloseIcon
        {
            get { return (ImageSource)GetValue(CloseIconProperty); }
            set { SetValue(CloseIconProperty, value); }
        }

        public static readonly DependencyProperty NormalBackgroundProperty
            = DependencyProperty.Register("NormalBackground", typeof(SolidColorBrush), typeof(CustomTabItem), new PropertyMetadata(null, OnPropertyChanged));

        public SolidColorBrush NormalBackground
        {
            get { return (SolidColorBrush)GetValue(NormalBackgroundProperty); }
            set { SetValue(NormalBackgroundProperty, value); }
        }

        public static readonly DependencyProperty OverBackgoundProperty
            = DependencyProperty.Register("OverBackgound", typeof(SolidColorBrush), typeof(CustomTabItem), new PropertyMetadata(null, OnPropertyChanged));

        public SolidColorBrush OverBackgound
        {
            get { return (SolidColorBrush)GetValue(OverBackgoundProperty); }
            set { SetValue(OverBackgoundProperty, value); }
        }

        public static readonly DependencyProperty SelectedBackgoundProperty
            = DependencyProperty.Register("SelectedBackgound", typeof(SolidColorBrush), typeof(CustomTabItem), new PropertyMetadata(null, OnPropertyChanged));

        public SolidColorBrush SelectedBackgound
        {
            get { return (SolidColorBrush)GetValue(SelectedBackgoundProperty); }
            set { SetValue(SelectedBackgoundProperty, value); }
        }

        public static readonly DependencyProperty NormalForegroundProperty
            = DependencyProperty.Register("NormalForeground", typeof(SolidColorBrush), typeof(CustomTabItem), new PropertyMetadata(null, OnPropertyChanged));

        public SolidColorBrush NormalForeground
        {
            get { return (SolidColorBrush)GetValue(NormalForegroundProperty); }
            set { SetValue(NormalForegroundProperty, value); }
        }

        public static readonly DependencyProperty OverForegroundProperty
            = DependencyProperty.Register("OverForeground", typeof(SolidColorBrush), typeof(CustomTabItem), new PropertyMetadata(null, OnPropertyChanged));

        public SolidColorBrush OverForeground
        {
            get { return (SolidColorBrush)GetValue(OverForegroundProperty); }
            set { SetValue(OverForegroundProperty, value); }
        }

        public static readonly DependencyProperty SelectedForegroundProperty
            = DependencyProperty.Register("SelectedForeground", typeof(SolidColorBrush), typeof(CustomTabItem), new PropertyMetadata(null, OnPropertyChanged));

        public SolidColorBrush SelectedForeground
        {
            get { return (SolidColorBrush)GetValue(SelectedForegroundProperty); }
            set { SetValue(SelectedForegroundProperty, value); }
        }

        public static readonly DependencyProperty CornerRadiusProperty
            = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(CustomTabItem), new PropertyMetadata(new CornerRadius(0), OnPropertyChanged));

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }


        public static readonly DependencyProperty LogoIconProperty
            = DependencyProperty.Register("LogoIcon", typeof(ImageSource), typeof(CustomTabItem), new PropertyMetadata(null, OnPropertyChanged));

        public ImageSource LogoIcon
        {
            get { return (ImageSource)GetValue(LogoIconProperty); }
            set { SetValue(LogoIconProperty, value); }
        }

        /// <summary>
        /// The logo size defaults to 0 by 0 until a caller such as CreateNewTab sets it from the
        /// model.
        /// </summary>
        public static readonly DependencyProperty LogoIconWidthProperty =
            DependencyProperty.Register("LogoIconWidth", typeof(double), typeof(CustomTabItem), new PropertyMetadata(double.Parse("0"), OnPropertyChanged));

        public double LogoIconWidth
        {
            get { return (double)GetValue(LogoIconWidthProperty); }
            set { SetValue(LogoIconWidthProperty, value); }
        }

        public static readonly DependencyProperty LogoIconHeigthProperty =
            DependencyProperty.Register("LogoIconHeigth", typeof(double), typeof(CustomTabItem), new PropertyMetadata(double.Parse("0"), OnPropertyChanged));

        public double LogoIconHeigth
        {
            get { return (double)GetValue(LogoIconHeigthProperty); }
            set { SetValue(LogoIconHeigthProperty, value); }
        }

        public static readonly DependencyProperty LogoPaddingProperty =
            DependencyProperty.Register("LogoPadding", typeof(Thickness), typeof(CustomTabItem), new PropertyMetadata(new Thickness(0), OnPropertyChanged));

        public Thickness LogoPadding
        {
            get { return (Thickness)GetValue(LogoPaddingProperty); }
            set { SetValue(LogoPaddingProperty, value); }
        }

        static CustomTabItem()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomTabItem), new FrameworkPropertyMetadata(typeof(CustomTabItem)));
        }

        /// <summary>
        /// Handlers are attached in the constructor because the template parts they use only exist
        /// after OnApplyTemplate.
        /// </summary>
        public CustomTabItem()
        {
            Loaded += CustomTabItem_Loaded;
            Unloaded += CustomTabItem_Unloaded;
        }

        /// <summary>
        /// Computes TxtBlockMaxWidth as the panel width minus the first child's width and
        /// horizontal margins when that child is an Image. For example, a 160-wide panel with a
        /// 16-wide image and margins of 4 and 4 gives 136. Without the panel, the tab's Width is
        /// used, which may be NaN if OnItemsChanged never set it.
        /// </summary>
        private void CustomTabItem_Loaded(object sender, RoutedEventArgs e)
        {
            var value = this.Width;
            if (TabItem_StackPanel != null)
            {
                value = TabItem_StackPanel.ActualWidth;
                // The panel must contain at least one child here, or indexing Children[0] throws.
                if (TabItem_StackPanel.Children[0] is Image image)
                {
                    value = value - image.ActualWidth - image.Margin.Left - image.Margin.Right;
                }
            }
            TxtBlockMaxWidth = value;
            // Raises the bubbling CloseItem event every time the tab is loaded, so ancestors
            // listening for CloseItem are notified on load.
            AtivationEvent();
        }

        private void CustomTabItem_Unloaded(object sender, RoutedEventArgs e)
        {
            // Once unloaded, the tab no longer recalculates its text width or raises CloseItem if
            // it is loaded again, and its close button stops responding.
            Loaded -= CustomTabItem_Loaded;
            if (TabItem_Close_Button != null)
            {
                TabItem_Close_Button.Click -= TabItem_Close_Button_Click;
            }
        }

        private void TabItem_Close_Button_Click(object sender, RoutedEventArgs e)
        {
            RemoveTabItem();
        }

        private void RemoveTabItem()
        {
            // Only a tab whose logical parent is a TabControl is removed; otherwise the click does
            // nothing. Removing it runs the parent's OnItemsChanged, so a CustomTabControl parent
            // resizes the remaining tabs.
            if (this.Parent is TabControl tabControl)
            {
                if (this.Content is BrowserPage contentctrl) //Remove ContentControl content to ensure chromium release
                {
                    contentctrl?.Dispose(); //ensure async chromium unregister
                    contentctrl = null;
                    this.Content = null;
                }
                tabControl.Items.Remove(this);
            }
        }

        /// <summary>
        /// The maximum width for the header text, computed on Load. The template presumably binds
        /// its text block to it; that binding is not visible from here.
        /// </summary>
        public double TxtBlockMaxWidth
        {
            get { return (double)GetValue(TxtBlockMaxWidthProperty); }
            set { SetValue(TxtBlockMaxWidthProperty, value); }
        }

        public static readonly DependencyProperty TxtBlockMaxWidthProperty =
            DependencyProperty.Register("TxtBlockMaxWidth", typeof(double), typeof(CustomTabItem), new PropertyMetadata(double.Parse("0"), OnPropertyChanged));

        /// <summary>
        /// A bubbling routed event, so handlers can be attached on the tab itself or on any
        /// ancestor.
        /// </summary>
        public event RoutedEventHandler CloseItem
        {
            add { this.AddHandler(CloseItemEvent, value); }
            remove { this.RemoveHandler(CloseItemEvent, value); }
        }

        /// <summary>
        /// 注册自定义关闭事件
        /// </summary>
        public static readonly RoutedEvent CloseItemEvent = EventManager.RegisterRoutedEvent("CloseItem", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CustomTabItem));

        /// <summary>
        /// Raises CloseItem with this tab as the source, without checking who is listening.
        /// </summary>
        private void AtivationEvent()
        {
            if (CloseItemEvent != null)
            {
                RoutedEventArgs newArgs = new RoutedEventArgs(CustomTabItem.CloseItemEvent, this);
                this.RaiseEvent(newArgs);
            }
        }

        /// <summary>
        /// Writes the new value back onto the same property each time it changes, as its current
        /// value, so a style, trigger or binding that set it stays in force.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.SetCurrentValue(e.Property, e.NewValue);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A missing part gives null and the Loaded handler falls back to Width. A part of a
            // different type makes this cast throw.
            TabItem_StackPanel = (StackPanel)this.GetTemplateChild("TabItem_StackPanel");

            // The close button is subscribed here and unsubscribed when the tab is unloaded.
            if (GetTemplateChild("TabItem_Close") is FakeButton fb)
            {
                TabItem_Close_Button = fb;
                fb.Click += TabItem_Close_Button_Click;
            }
        }
    }
}
