/*
 * Declares the identifiers of device-neutral pointer routed events and attached properties,
 * registered with PointerInput as owner. It also offers an extension that tells whether an input
 * element holds any pointer capture. Preview events tunnel from the root to the target and their
 * counterparts bubble back up. Click and drag events are direct, so they reach only the element
 * that raises them. The drag-state properties are private, so only this class can read or write
 * them on an element.
 */
using System.Diagnostics;
using System.Windows;
using JalleRen.Core.Enums;

namespace Teaching.MathematicalTools.Windows.Input
{
    public static class PointerInput
    {
        private static Point _currentPoint;

        private static Point _lastPoint;

        private static int _clickCount;
        public static readonly RoutedEvent PointerDoubleTapEvent = EventManager.RegisterRoutedEvent(
            "PointerDoubleTap",
            RoutingStrategy.Bubble,
            typeof(DeviceEventHandler),
            typeof(PointerInput));


        public static readonly RoutedEvent PointerMoveEvent = EventManager.RegisterRoutedEvent(
            "PointerMove",
            RoutingStrategy.Bubble,
            typeof(DeviceEventHandler),
            typeof(PointerInput));


        public static readonly RoutedEvent PointerUpEvent = EventManager.RegisterRoutedEvent(
            "PointerUp",
            RoutingStrategy.Bubble,
            typeof(DeviceEventHandler),
            typeof(PointerInput));


        /// <summary>
        /// Tunnel routing lets an ancestor see, and possibly handle, a press before the target
        /// does.
        /// </summary>
        public static readonly RoutedEvent PreviewPointerDownEvent = EventManager.RegisterRoutedEvent(
            "PreviewPointerDown",
            RoutingStrategy.Tunnel,
            typeof(DeviceEventHandler),
            typeof(PointerInput));


        public static readonly RoutedEvent PreviewPointerMoveEvent = EventManager.RegisterRoutedEvent(
            "PreviewPointerMove",
            RoutingStrategy.Tunnel,
            typeof(DeviceEventHandler),
            typeof(PointerInput));


        public static readonly RoutedEvent PreviewPointerUpEvent = EventManager.RegisterRoutedEvent(
            "PreviewPointerUp",
            RoutingStrategy.Tunnel,
            typeof(DeviceEventHandler),
            typeof(PointerInput));


        /// <summary>
        /// Registered read-only: only code holding this key can set the value, while the public
        /// field below lets anyone read it.
        /// </summary>
        private static readonly DependencyPropertyKey DeviceActionsPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly(
                "DeviceActionsInternal",
                typeof(Input.DeviceActionCollection),
                typeof(PointerInput),
                new PropertyMetadata(null));

        public static readonly DependencyProperty PointerActionsProperty = DeviceActionsPropertyKey.DependencyProperty;

        private static readonly Stopwatch ClickWatch = new Stopwatch();

        #region Drag Events 鼠标拖动事件

        public static readonly RoutedEvent PointerClickEvent = EventManager.RegisterRoutedEvent(
            "PointerClick",
            RoutingStrategy.Direct,
            typeof(DeviceEventHandler),
            typeof(PointerInput));


        public static readonly RoutedEvent PointerDragStartedEvent = EventManager.RegisterRoutedEvent(
            "PointerDragStarted",
            RoutingStrategy.Direct,
            typeof(DeviceDragEventHandler),
            typeof(PointerInput));


        public static readonly RoutedEvent PointerDragDeltaEvent = EventManager.RegisterRoutedEvent(
            "PointerDragDelta",
            RoutingStrategy.Direct,
            typeof(DeviceDragEventHandler),
            typeof(PointerInput));

        public static readonly RoutedEvent PointerDragCompletedEvent = EventManager.RegisterRoutedEvent(
            "PointerDragCompleted",
            RoutingStrategy.Direct,
            typeof(DeviceDragEventHandler),
            typeof(PointerInput));

        /// <summary>
        /// The registered defaults are the no-drag values: Position (0,0), IsDraging false and
        /// PointerID 0.
        /// </summary>
        private static readonly DependencyProperty PositionProperty = DependencyProperty.RegisterAttached(
            "Position",
            typeof(Point),
            typeof(PointerInput),
            new PropertyMetadata(default(Point)));

        private static readonly DependencyProperty IsDragingProperty = DependencyProperty.RegisterAttached(
             "IsDraging",
             typeof(bool),
             typeof(PointerInput),
             new PropertyMetadata(false));

        private static readonly DependencyProperty PointerIDProperty = DependencyProperty.RegisterAttached(
             "PointerID",
             typeof(int),
             typeof(PointerInput),
             new PropertyMetadata(0));
        #endregion

        #region Base Events 用以描述任何设备（包括笔、触摸、鼠标）所引发的一系列事件，包括接触、移动、松开等。

        /// <summary>
        /// 当在直接指向某一元素的设备按下（鼠标左键被按下、开始笔接触或开始触摸接触）时发生。
        /// </summary>
        public static readonly RoutedEvent PointerDownEvent =
            EventManager.RegisterRoutedEvent("PointerDown", RoutingStrategy.Bubble,
                typeof(DeviceEventHandler), typeof(PointerInput));

        #endregion

        /// <summary>
        /// Extension method: returns true if the element holds mouse capture, stylus capture or at
        /// least one touch. The checks short-circuit in that order.
        /// </summary>
        public static bool IsDeviceCaptured(this IInputElement element)
        {
            return element.IsMouseCaptured || element.IsStylusCaptured || AreAnyTouchesCaptured(element);
        }

        /// <summary>
        /// IInputElement has no touch-capture member, so the element is tested against the three
        /// WPF types that expose AreAnyTouchesCaptured. Any other implementation counts as holding
        /// no touch.
        /// </summary>
        private static bool AreAnyTouchesCaptured(IInputElement element)
        {
            if (element is UIElement uiElement)
            {
                return uiElement.AreAnyTouchesCaptured;
            }
            if (element is UIElement3D uiElement3D)
            {
                return uiElement3D.AreAnyTouchesCaptured;
            }
            if (element is ContentElement contentElement)
            {
                return contentElement.AreAnyTouchesCaptured;
            }
            return false;
        }
    }
}
