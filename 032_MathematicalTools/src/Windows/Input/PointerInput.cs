/*
 * Static registry of pointer routed events and attached properties shared by mouse, stylus and
 * touch handling. The static constructor registers Direct click and drag events, Bubble down,
 * move, up and double-tap events with their Tunnel preview forms, attached position, drag flag and
 * pointer id properties, and a read-only action collection. The class also holds a click stopwatch
 * and counter, and offers IsDeviceCaptured to test whether an element holds any mouse, stylus or
 * touch capture.
 */
using System.Diagnostics;
using System.Windows;


namespace MathematicalTools.Windows.Input
{
    public static class PointerInput
    {
        #region 静态成员
        /// <summary>
        /// These point and counter fields are static, so whatever uses them shares one value across
        /// all elements rather than keeping one per element.
        /// </summary>
        private static Point _currentPoint;


        private static Point _lastPoint;

        private static int _clickCount;
        #endregion
        #region 事件声明
        /// <summary>
        /// Direct events go only to the element they are raised on and do not route to its
        /// ancestors.
        /// </summary>
        public readonly static RoutedEvent PointerClickEvent;
        public readonly static RoutedEvent PointerDragStartedEvent;
        public readonly static RoutedEvent PointerDragDeltaEvent;
        public readonly static RoutedEvent PointerDragCompletedEvent;

        /// <summary>
        /// Bubble events route from the source element up through its ancestors.
        /// </summary>
        public readonly static RoutedEvent PointerDownEvent;
        public readonly static RoutedEvent PointerDoubleTapEvent;
        public readonly static RoutedEvent PointerMoveEvent;

        public readonly static RoutedEvent PointerUpEvent;
        /// <summary>
        /// Tunnel events route from the root down to the source element.
        /// </summary>
        public readonly static RoutedEvent PreviewPointerDownEvent;
        public readonly static RoutedEvent PreviewPointerMoveEvent;
        public readonly static RoutedEvent PreviewPointerUpEvent;

        #endregion
        #region 附加属性声明

        /// <summary>
        /// Attached properties keep their values on each element, so the drag state they hold is
        /// kept separately for every element.
        /// </summary>
        private static readonly DependencyProperty PositionProperty;
        private static readonly DependencyProperty IsDragingProperty;
        private static readonly DependencyProperty PointerIDProperty;

        /// <summary>
        /// The key stays private so only this class can set the read-only collection, while other
        /// code reads it through PointerActionsProperty.
        /// </summary>
        private static readonly DependencyPropertyKey DeviceActionsPropertyKey;
        //只读依赖属性
        public static readonly DependencyProperty PointerActionsProperty;


        #endregion

        #region 私有字段
        private static readonly Stopwatch ClickWatch;
        #endregion
        /// <summary>
        /// The readonly events and properties can only be assigned here. The constructor runs once,
        /// before the class is first used.
        /// </summary>
        static PointerInput()
        {
            PointerClickEvent = EventManager.RegisterRoutedEvent("PointerClick",
                RoutingStrategy.Direct, typeof(DeviceEventHandler), typeof(PointerInput));
            PointerDragStartedEvent = EventManager.RegisterRoutedEvent("PointerDragStarted",
                RoutingStrategy.Direct, typeof(DeviceDragEventHandler), typeof(PointerInput));
            PointerDragDeltaEvent = EventManager.RegisterRoutedEvent("PointerDragDelta",
                RoutingStrategy.Direct, typeof(DeviceDragEventHandler), typeof(PointerInput));
            PointerDragCompletedEvent = EventManager.RegisterRoutedEvent("PointerDragCompleted",
                RoutingStrategy.Direct, typeof(DeviceDragEventHandler), typeof(PointerInput));


            // Defaults: Position (0, 0), drag flag false and pointer id 0.
            PositionProperty = DependencyProperty.RegisterAttached("Position", typeof(Point), typeof(PointerInput), new PropertyMetadata(default(Point)));
            IsDragingProperty = DependencyProperty.RegisterAttached("IsDraging", typeof(bool), typeof(PointerInput), new PropertyMetadata(false));
            PointerIDProperty = DependencyProperty.RegisterAttached("PointerID", typeof(int), typeof(PointerInput), new PropertyMetadata(0));


            PointerDownEvent = EventManager.RegisterRoutedEvent(
              "PointerDown",
                RoutingStrategy.Bubble,
                typeof(DeviceEventHandler), typeof(PointerInput));

            PointerDoubleTapEvent = EventManager.RegisterRoutedEvent(
                "PointerDoubleTap",
                RoutingStrategy.Bubble,
                typeof(DeviceEventHandler), typeof(PointerInput));

            PointerMoveEvent = EventManager.RegisterRoutedEvent(
                "PointerMove",
                RoutingStrategy.Bubble,
                typeof(DeviceEventHandler), typeof(PointerInput));

            PointerUpEvent = EventManager.RegisterRoutedEvent(
                "PointerUp",
                RoutingStrategy.Bubble,
                typeof(DeviceEventHandler), typeof(PointerInput));

            PreviewPointerDownEvent = EventManager.RegisterRoutedEvent(
                "PreviewPointerDown",
                RoutingStrategy.Tunnel,
                typeof(DeviceEventHandler), typeof(PointerInput));

            PreviewPointerMoveEvent = EventManager.RegisterRoutedEvent(
                "PreviewPointerMove",
                RoutingStrategy.Tunnel,
                typeof(DeviceEventHandler), typeof(PointerInput));

            PreviewPointerUpEvent = EventManager.RegisterRoutedEvent(
                "PreviewPointerUp",
                RoutingStrategy.Tunnel,
                typeof(DeviceEventHandler), typeof(PointerInput)
                );
            // It is registered as DeviceActionsInternal with no metadata, so its value stays null
            // on an element until it is set through the key.
            DeviceActionsPropertyKey = DependencyProperty.RegisterAttachedReadOnly("DeviceActionsInternal", typeof(DeviceActionCollection), typeof(PointerInput), null);
            PointerActionsProperty = DeviceActionsPropertyKey.DependencyProperty;

            // The stopwatch is created but not started, so it measures nothing until Start is
            // called.
            ClickWatch = new Stopwatch();
            _clickCount = 0;
        }

        /// <summary>
        /// 判断元素是否获取到设备（鼠标、触摸或者笔）的捕获
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static bool IsDeviceCaptured(this IInputElement element)
        {
            // Mouse and stylus capture are exposed on IInputElement, but touch capture only exists
            // on the three concrete element types. Each type is therefore tried with an as-cast,
            // and == true turns a null result into false.
            return element.IsMouseCaptured || element.IsStylusCaptured ||
                (element as UIElement)?.AreAnyTouchesCaptured == true ||
                (element as UIElement3D)?.AreAnyTouchesCaptured == true ||
                (element as ContentElement)?.AreAnyTouchesCaptured == true;
        }
    }
}
