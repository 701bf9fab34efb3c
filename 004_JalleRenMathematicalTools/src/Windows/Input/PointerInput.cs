/*
 * Declares a static set of pointer routed events and attached properties that give mouse, stylus
 * and touch input one set of event names. It also adds an extension that tells whether an element
 * holds capture from any of the three devices. Preview events tunnel, while the down, move, up and
 * double-tap events bubble. Click and drag events use direct routing. The Position, IsDraging and
 * PointerID attached properties hold per-element values rather than fields on the class.
 */
using System.Diagnostics;
using System.Windows;

namespace JalleRen.MathematicalTools.Windows.Input
{
    public static class PointerInput
    {
        #region RoutedEvent

        private static Point _currentPoint;
        private static Point _lastPoint;
        private static int _clickCount;

        /// <summary>
        /// Registration runs once, when the class is first used. Each event name must be unique for
        /// the owner type PointerInput.
        /// </summary>
        public static readonly RoutedEvent PointerDoubleTapEvent = EventManager.RegisterRoutedEvent(
            "PointerDoubleTap", RoutingStrategy.Bubble, typeof(DeviceEventHandler), typeof(PointerInput));


        public static readonly RoutedEvent PointerMoveEvent = EventManager.RegisterRoutedEvent(
            "PointerMove", RoutingStrategy.Bubble, typeof(DeviceEventHandler), typeof(PointerInput));
        public static readonly RoutedEvent PointerUpEvent = EventManager.RegisterRoutedEvent(
            "PointerUp", RoutingStrategy.Bubble, typeof(DeviceEventHandler), typeof(PointerInput));
        public static readonly RoutedEvent PreviewPointerDownEvent = EventManager.RegisterRoutedEvent(
            "PreviewPointerDown", RoutingStrategy.Tunnel, typeof(DeviceEventHandler), typeof(PointerInput));
        public static readonly RoutedEvent PreviewPointerMoveEvent = EventManager.RegisterRoutedEvent(
            "PreviewPointerMove", RoutingStrategy.Tunnel, typeof(DeviceEventHandler), typeof(PointerInput));
        public static readonly RoutedEvent PreviewPointerUpEvent = EventManager.RegisterRoutedEvent(
            "PreviewPointerUp", RoutingStrategy.Tunnel, typeof(DeviceEventHandler), typeof(PointerInput));

        /// <summary>
        /// Read-only attached property: only code holding this private key can set its value, while
        /// the public PointerActionsProperty allows reading only.
        /// </summary>
        private static readonly DependencyPropertyKey DeviceActionsPropertyKey = DependencyProperty.RegisterAttachedReadOnly(
            "DeviceActionsInternal", typeof(DeviceActionCollection), typeof(PointerInput), new PropertyMetadata(null));

        public static readonly DependencyProperty PointerActionsProperty = DeviceActionsPropertyKey.DependencyProperty;

        #endregion

        #region 手势
        #region OnPointerClick
        private static readonly Stopwatch ClickWatch = new Stopwatch();

        /// <summary>
        /// Direct routing: only handlers on the element that raises the event run.
        /// </summary>
        public static readonly RoutedEvent PointerClickEvent = EventManager.RegisterRoutedEvent(
            "PointerClick", RoutingStrategy.Direct, typeof(DeviceEventHandler), typeof(PointerInput));

        #endregion

        #region PointerDrag

        /// <summary>
        /// 拖拽开始
        /// </summary>
        public static readonly RoutedEvent PointerDragStartedEvent = EventManager.RegisterRoutedEvent(
            "PointerDragStarted", RoutingStrategy.Direct, typeof(DeviceDragEventHandler), typeof(PointerInput));
        /// <summary>
        /// 拖拽中
        /// </summary>
        public static readonly RoutedEvent PointerDragDeltaEvent = EventManager.RegisterRoutedEvent(
              "PointerDragDelta", RoutingStrategy.Direct, typeof(DeviceDragEventHandler), typeof(PointerInput));
        /// <summary>
        /// 拖拽结束
        /// </summary>
        public static readonly RoutedEvent PointerDragCompletedEvent = EventManager.RegisterRoutedEvent(
              "PointerDragCompleted", RoutingStrategy.Direct, typeof(DeviceDragEventHandler), typeof(PointerInput));

        /// <summary>
        /// Per-element attached point, defaulting to (0,0).
        /// </summary>
        private static readonly DependencyProperty PositionProperty = DependencyProperty.RegisterAttached("Position", typeof(Point), typeof(PointerInput), new PropertyMetadata(default(Point)));

        /// <summary>
        /// Per-element attached flag, false by default.
        /// </summary>
        private static readonly DependencyProperty IsDragingProperty = DependencyProperty.RegisterAttached("IsDraging", typeof(bool), typeof(PointerInput), new PropertyMetadata(false));

        /// <summary>
        /// Per-element attached integer, 0 by default.
        /// </summary>
        private static readonly DependencyProperty PointerIDProperty = DependencyProperty.RegisterAttached("PointerID", typeof(int), typeof(PointerInput), new PropertyMetadata(0));
        #endregion
        #region PointerDown

        public static readonly RoutedEvent PointerDownEvent = EventManager.RegisterRoutedEvent(
            "PointerDown", RoutingStrategy.Bubble, typeof(DeviceEventHandler), typeof(PointerInput));

        #endregion


        #endregion

        /// <summary>
        /// Extension method that returns true if the element has mouse capture, stylus capture or
        /// any captured touch, checked in that order.
        /// </summary>
        public static bool IsDeviceCaptured(this IInputElement element)
        {
            return element.IsMouseCaptured || element.IsStylusCaptured || IsTouchCaptured(element);
        }

        /// <summary>
        /// IInputElement has no touch-capture member, so the check is done per concrete type. An
        /// element that is not a UIElement, UIElement3D or ContentElement reports false.
        /// </summary>
        private static bool IsTouchCaptured(IInputElement element)
        {
            var uiElement = element as UIElement;
            if (uiElement != null) return uiElement.AreAnyTouchesCaptured;
            var uiElement3D = element as UIElement3D;
            if (uiElement3D != null) return uiElement3D.AreAnyTouchesCaptured;
            var contentElement = element as ContentElement;
            return contentElement != null && contentElement.AreAnyTouchesCaptured;
        }
    }
}
