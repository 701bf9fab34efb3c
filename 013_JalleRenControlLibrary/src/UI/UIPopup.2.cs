using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

namespace JalleRenControlLibrary.UI
{
    public class UIPopup : Popup
    {
        private Window containerWindow;

        public static readonly DependencyProperty IsPositionUpdateProperty = DependencyProperty.Register("IsPositionUpdate", typeof(bool), typeof(UIPopup), new PropertyMetadata(true, IsPositionUpdateChanged));

        public bool IsPositionUpdate
        {
            get { return (bool)GetValue(IsPositionUpdateProperty); }
            set { SetValue(IsPositionUpdateProperty, value); }
        }

        /// <summary>
        /// Before Loaded, containerWindow is null and this does nothing; Loaded registers later.
        /// </summary>
        private static void IsPositionUpdateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var popup = d as UIPopup;
            popup.RegisterPositionEvent();
        }

        public new static DependencyProperty TopmostProperty = 
            Window.TopmostProperty.AddOwner(typeof(Popup), 
            new FrameworkPropertyMetadata(false, OnTopmostChanged));
        public new bool Topmost
        {
            get { return (bool)GetValue(TopmostProperty); }
            set { SetValue(TopmostProperty, value); }
        }

        private static void OnTopmostChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var popup = obj as UIPopup;
            popup.UpdatePopupPosition();
        }

        public static readonly DependencyProperty PointProperty =
            DependencyProperty.Register("Point", typeof(Point), typeof(UIPopup), new PropertyMetadata(new Point(0, 0), OnPointChanged));
        public Point Point
        {
            get { return (Point)GetValue(PointProperty); }
            set { SetValue(PointProperty, value); }
        }

        private static void OnPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var popup = d as UIPopup;
            popup.UpdatePopupPosition();
        }

        public UIPopup()
        {
            Loaded += UIPopup_Loaded;
        }

        private void UIPopup_Loaded(object sender, RoutedEventArgs e)
        {
            containerWindow = Window.GetWindow(this);
            RegisterPositionEvent();
        }

        protected override void OnOpened(System.EventArgs e)
        {
            UpdatePopupPosition();
        }

        /// <summary>
        /// Unsubscribing first means repeated calls never attach the handlers twice; false leaves
        /// them detached.
        /// </summary>
        private void RegisterPositionEvent()
        {
            if (containerWindow != null)
            {
                containerWindow.LocationChanged -= ContainerWindowPositionChanged;
                containerWindow.SizeChanged -= ContainerWindowPositionChanged;

                if (IsPositionUpdate)
                {
                    containerWindow.LocationChanged += ContainerWindowPositionChanged;
                    containerWindow.SizeChanged += ContainerWindowPositionChanged;
                }
            }
        }

        private void ContainerWindowPositionChanged(object sender, System.EventArgs e)
        {
            UpdatePopupPosition();
        }

        /// <summary>
        /// Point is relative to the window's top-left corner and floored. Example: X 10.7 with Left
        /// 100 gives 110.
        /// </summary>
        private void UpdatePopupPosition()
        {
            int left = (int)System.Math.Floor(Point.X);
            int top = (int)System.Math.Floor(Point.Y);
            if (containerWindow != null)
            {
                left = (int)System.Math.Floor(Point.X + containerWindow.Left);
                top = (int)System.Math.Floor(Point.Y + containerWindow.Top);
            }

            // Child has no source while the popup is closed, so nothing moves until OnOpened calls
            // this again.
            var source = (HwndSource)PresentationSource.FromVisual(Child);
            if (source != null)
            {
                // Win32 z-order values for SetWindowPos.
                const int HWND_TOPMOST = -1;
                const int HWND_NOTOPMOST = -2;

                NativeMethods.SetWindowPos(source.Handle,
                                Topmost ? HWND_TOPMOST : HWND_NOTOPMOST,
                                left,
                                top,
                                0, 0,
                                0);
            }
        }
    }
}
