/*
 * A Popup that places its own native window at Point, offset from the top-left of the window that
 * contains it. When IsPositionUpdate is true, the popup follows the window's moves and resizes.
 * The containing window is found in Loaded, which also hooks its LocationChanged and SizeChanged
 * events. Opening the popup, or changing Point or Topmost, moves the popup's HwndSource through
 * SetWindowPos, and that call also applies the topmost flag.
 */
using System;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Interop;
using JalleRen.Core.Util;

namespace JalleRen.Controls.UI
{
    public class UIPopup : Popup
    {
        /// <summary>
        /// Defaults to true. Each change re-runs RegisterPositionEvent, so turning it off unhooks
        /// the window events immediately.
        /// </summary>
        public static readonly DependencyProperty IsPositionUpdateProperty =
        DependencyProperty.Register("IsPositionUpdate", typeof(bool), typeof(UIPopup),
            new PropertyMetadata(true, IsPositionUpdateChanged));

        public bool IsPositionUpdate
        {
            get { return (bool)GetValue(IsPositionUpdateProperty); }
            set { SetValue(IsPositionUpdateProperty, value); }
        }

        /// <summary>
        /// Before Loaded, containerWindow is still null, so this call does nothing. The Loaded
        /// handler performs the registration later.
        /// </summary>
        private static void IsPositionUpdateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as UIPopup).RegisterPositionEvent();
        }

        /// <summary>
        /// Reuses Window's Topmost property instead of registering a new one. A change re-applies
        /// both position and z-order in one SetWindowPos call.
        /// </summary>
        public static DependencyProperty TopmostProperty =
            Window.TopmostProperty.AddOwner(typeof(Popup),
            new FrameworkPropertyMetadata(false, OnTopmostChanged));

        public bool Topmost
        {
            get { return (bool)GetValue(TopmostProperty); }
            set { SetValue(TopmostProperty, value); }
        }

        private static void OnTopmostChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            (obj as UIPopup).UpdatePopupPosition();
        }

        /// <summary>
        /// The offset from the containing window's Left/Top, defaulting to (0,0). Any change moves
        /// the popup at once.
        /// </summary>
        public static readonly DependencyProperty PointProperty =
       DependencyProperty.Register("Point", typeof(Point), typeof(UIPopup),
           new PropertyMetadata(new Point(0, 0), OnPointChanged));

        public Point Point
        {
            get { return (Point)GetValue(PointProperty); }
            set { SetValue(PointProperty, value); }
        }

        private static void OnPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as UIPopup).UpdatePopupPosition();
        }

        /// <summary>
        /// Set once in Loaded and null before that or if no Window contains the popup. While it is
        /// null, UpdatePopupPosition treats Point as absolute screen coordinates.
        /// </summary>
        Window containerWindow;

        public UIPopup()
        {
            Loaded += UIPopup_Loaded;
        }

        void UIPopup_Loaded(object sender, RoutedEventArgs e)
        {
            containerWindow = Window.GetWindow(this);

            RegisterPositionEvent();
        }

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            // The popup's native window exists only once the popup has opened, so positioning has
            // to run after base.OnOpened.
            UpdatePopupPosition();
        }

        void RegisterPositionEvent()
        {
            if (containerWindow != null)
            {
                // Removing the handlers first keeps repeated calls from subscribing twice.
                // Removing a handler that was never added does nothing.
                containerWindow.LocationChanged -= ContainerWindowPositionChanged;
                containerWindow.SizeChanged -= ContainerWindowPositionChanged;

                if (IsPositionUpdate)
                {
                    containerWindow.LocationChanged += ContainerWindowPositionChanged;
                    containerWindow.SizeChanged += ContainerWindowPositionChanged;
                }
            }
        }

        void ContainerWindowPositionChanged(object sender, EventArgs e)
        {
            UpdatePopupPosition();
        }

        void UpdatePopupPosition()
        {
            // Worked example: Point (10.7, 20.2) in a window at Left 100, Top 50 gives x =
            // Floor(110.7) = 110 and y = Floor(70.2) = 70.
            int x = (int)Math.Floor(Point.X);
            int y = (int)Math.Floor(Point.Y);

            if (containerWindow != null)
            {
                x = (int)Math.Floor(Point.X + containerWindow.Left);
                y = (int)Math.Floor(Point.Y + containerWindow.Top);
            }

            // With no Child, or a Child not yet presented in a native window, there is no
            // HwndSource, and the call leaves the popup where it is.
            HwndSource source = Child == null ? null : PresentationSource.FromVisual(Child) as HwndSource;

            if (source != null)
            {
                // -1 and -2 are the Win32 insert-after values for topmost and not topmost; flag 0x0001 keeps the current size.
                NativeMethods.SetWindowPos(source.Handle, Topmost ? -1 : -2, x, y, 0, 0, 0x0001);
            }
        }
    }
}
