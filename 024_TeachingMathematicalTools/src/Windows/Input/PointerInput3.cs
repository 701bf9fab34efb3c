/*
 * Turns raw mouse and stylus press, move and release events on one element into device-neutral
 * drag-started, drag-delta and drag-completed routed events. The public Add...Handler methods hook
 * the raw handlers on Element and register the caller's handler for the synthesized event. Drag
 * state lives in three attached properties on the element: whether a drag runs, the press point
 * and the id of the pointer that began it, so the handlers share it across calls. A press sets
 * this state and captures the pointer, a move reports the offset from the press point, and a
 * release clears the state and frees capture. Touch input is dropped by all three drag handlers.
 */
using System;
using System.Windows;
using System.Windows.Input;
using JalleRen.Core.Enums;

namespace Teaching.MathematicalTools.Windows.Input
{
    /// <summary>
    /// T must be a DependencyObject, so drag state can be stored on it as attached values, and an
    /// IInputElement, so it can raise events and take capture.
    /// </summary>
    public class PointerInput3<T> where T : DependencyObject, IInputElement
    {
        /// <summary>
        /// The element given to the constructor: the Add methods and the capture calls act on it,
        /// while the raw handlers act on whichever sender raised the input.
        /// </summary>
        private T Element { get; }

        /// <summary>
        /// 获取或设置 是否应将原始事件数据标识为已处理
        /// </summary>
        public bool HandleOrignalArgs { get; set; }

        /// <summary>
        /// Element may be null; the public Add methods then return without hooking anything.
        /// </summary>
        public PointerInput3(T element)
        {
            this.Element = element;
        }

        #region Drag Events
        /// <summary>
        /// Static fields exist per closed generic type, so each T registers its own set of these
        /// events. A handler added through one T does not receive events raised through another.
        /// </summary>
        public static readonly RoutedEvent PointerClickEvent = EventManager.RegisterRoutedEvent(
            "PointerClick",
            RoutingStrategy.Direct,
            typeof(DeviceEventHandler),
            typeof(PointerInput3<T>));


        public static readonly RoutedEvent PointerDragStartedEvent = EventManager.RegisterRoutedEvent(
            "PointerDragStarted",
            RoutingStrategy.Direct,
            typeof(DeviceDragEventHandler),
            typeof(PointerInput3<T>));


        public static readonly RoutedEvent PointerDragDeltaEvent = EventManager.RegisterRoutedEvent(
            "PointerDragDelta",
            RoutingStrategy.Direct,
            typeof(DeviceDragEventHandler),
            typeof(PointerInput3<T>));

        public static readonly RoutedEvent PointerDragCompletedEvent = EventManager.RegisterRoutedEvent(
            "PointerDragCompleted",
            RoutingStrategy.Direct,
            typeof(DeviceDragEventHandler),
            typeof(PointerInput3<T>));

        /// <summary>
        /// Press point in the sender's coordinates. It is set on start and on completion and read
        /// by delta, which never updates it.
        /// </summary>
        private static readonly DependencyProperty PositionProperty = DependencyProperty.RegisterAttached(
            "Position",
            typeof(Point),
            typeof(PointerInput3<T>),
            new PropertyMetadata(default(Point)));

        /// <summary>
        /// Stops a second press from restarting a drag, and lets the move and lost-capture handlers
        /// ignore input when no drag is active.
        /// </summary>
        private static readonly DependencyProperty IsDragingProperty = DependencyProperty.RegisterAttached(
             "IsDraging",
             typeof(bool),
             typeof(PointerInput3<T>),
             new PropertyMetadata(false));

        /// <summary>
        /// Id of the pointer that began the drag, with 0 meaning none. Mouse uses -1, so with no
        /// drag started a mouse release compares -1 with 0 and is ignored.
        /// </summary>
        private static readonly DependencyProperty PointerIDProperty = DependencyProperty.RegisterAttached(
             "PointerID",
             typeof(int),
             typeof(PointerInput3<T>),
             new PropertyMetadata(0));
        #endregion

        #region Base Events 用以描述任何设备（包括笔、触摸、鼠标）所引发的一系列事件，包括接触、移动、松开等。

        /// <summary>
        /// 当在直接指向某一元素的设备按下（鼠标左键被按下、开始笔接触或开始触摸接触）时发生。
        /// </summary>
        public static readonly RoutedEvent PointerDownEvent =
            EventManager.RegisterRoutedEvent("PointerDown", RoutingStrategy.Bubble,
                typeof(DeviceEventHandler), typeof(PointerInput3<T>));


        /// <summary>
        /// 当直接在一个元素中的设备一次成功的连续交互被快速执行两次时发生（与鼠标按下相反的弹起行为、触屏直接接触或笔尖接触）。
        /// </summary>
        public static readonly RoutedEvent PointerDoubleTapEvent = EventManager.RegisterRoutedEvent(
            "PointerDoubleTap",
            RoutingStrategy.Bubble,
            typeof(DeviceEventHandler),
            typeof(PointerInput3<T>));


        /// <summary>
        /// 当在直接指向某一元素的设备移动（鼠标光标已移动、开始笔移动或开始触摸移动）时激发。
        /// </summary>
        public static readonly RoutedEvent PointerMoveEvent = EventManager.RegisterRoutedEvent(
            "PointerMove",
            RoutingStrategy.Bubble,
            typeof(DeviceEventHandler),
            typeof(PointerInput3<T>));


        /// <summary>
        /// 当已经被按下的设备（鼠标左键已松开、停止笔接触或结束触摸接触）被释放时发生。
        /// </summary>
        public static readonly RoutedEvent PointerUpEvent = EventManager.RegisterRoutedEvent(
            "PointerUp",
            RoutingStrategy.Bubble,
            typeof(DeviceEventHandler),
            typeof(PointerInput3<T>));


        /// <summary>
        /// 当在直接指向某一元素的设备按下（鼠标左键被按下、开始笔接触或开始触摸接触）时发生。
        /// </summary>
        public static readonly RoutedEvent PreviewPointerDownEvent = EventManager.RegisterRoutedEvent(
            "PreviewPointerDown",
            RoutingStrategy.Tunnel,
            typeof(DeviceEventHandler),
            typeof(PointerInput3<T>));


        /// <summary>
        /// 由构成鼠标交互序列的设备移动、笔运动或触摸移动引发。 此事件为隧道事件。
        /// </summary>
        public static readonly RoutedEvent PreviewPointerMoveEvent = EventManager.RegisterRoutedEvent(
            "PreviewPointerMove",
            RoutingStrategy.Tunnel,
            typeof(DeviceEventHandler),
            typeof(PointerInput3<T>));


        /// <summary>
        /// 当构成鼠标交互序列的设备（鼠标左键已松开、停止笔接触或结束触摸接触）被释放时发生。 此事件为隧道事件。
        /// </summary>
        public static readonly RoutedEvent PreviewPointerUpEvent = EventManager.RegisterRoutedEvent(
            "PreviewPointerUp",
            RoutingStrategy.Tunnel,
            typeof(DeviceEventHandler),
            typeof(PointerInput3<T>));


        private static readonly DependencyPropertyKey DeviceActionsPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly(
                "DeviceActionsInternal",
                typeof(DeviceActionCollection),
                typeof(PointerInput3<T>),
                new PropertyMetadata(null));

        public static readonly DependencyProperty PointerActionsProperty = DeviceActionsPropertyKey.DependencyProperty;
        #endregion

        #region Drag Events

        // 由传入 PointerLeftButtonDown 事件处理程序的 Args 引发
        internal void AddPointerDragStartedEvent(T uiElement)
        {
            if (uiElement != null)
            {
                // Added with handledEventsToo false, so a press already marked handled by an
                // earlier handler does not start a drag.
                AddHandler(uiElement, UIElement.MouseDownEvent, new MouseButtonEventHandler(OnPointerDragStarted));
                AddHandler(uiElement, UIElement.StylusDownEvent, new StylusDownEventHandler(OnPointerDragStarted));
                AddHandler(uiElement, UIElement.TouchDownEvent, new EventHandler<TouchEventArgs>(OnPointerDragStarted));
            }
        }
        // 引发匹配的 DragDelta 事件
        internal void AddPointerDragDeltaEvent(T uiElement)
        {
            if (uiElement != null)
            {
                // Removing first keeps the move handlers from being attached twice when several
                // Add methods call this. RemoveHandler matches new delegates over the same method
                // and instance as equal.
                uiElement.RemoveHandler(UIElement.MouseMoveEvent, new MouseEventHandler(OnPointerDragDelta));
                uiElement.RemoveHandler(UIElement.StylusMoveEvent, new StylusEventHandler(OnPointerDragDelta));
                uiElement.RemoveHandler(UIElement.TouchMoveEvent, new EventHandler<TouchEventArgs>(OnPointerDragDelta));
                AddHandler(uiElement, UIElement.MouseMoveEvent, new MouseEventHandler(OnPointerDragDelta));
                AddHandler(uiElement, UIElement.StylusMoveEvent, new StylusEventHandler(OnPointerDragDelta));
                AddHandler(uiElement, UIElement.TouchMoveEvent, new EventHandler<TouchEventArgs>(OnPointerDragDelta));
            }
        }
        // 由传入 PointerLeftButtonUp 事件处理程序的 Args 引发
        internal void AddPointerDragCompletedEvent(T uiElement)
        {
            if (uiElement != null)
            {
                AddHandler(uiElement, UIElement.MouseUpEvent, new MouseButtonEventHandler(OnPointerDragCompleted));
                AddHandler(uiElement, UIElement.StylusUpEvent, new StylusEventHandler(OnPointerDragCompleted));
                AddHandler(uiElement, UIElement.TouchUpEvent, new EventHandler<TouchEventArgs>(OnPointerDragCompleted));
            }
        }

        // 由传入 PointerLeftButtonDown 事件处理程序的 Args 引发
        internal void OnPointerDragStarted(object sender, InputEventArgs e)
        {
            // Touch input returns before any state changes, so a touch press never begins a drag.
            if (this.IsFromTouch(e))
            {
                return;
            }

            // The sender must be both an input element and a dependency object; otherwise the
            // press is ignored.
            if (!(sender is IInputElement element))
            {
                return;
            }

            if (!(sender is DependencyObject dObj))
            {
                return;
            }
            var isDraging = (bool)dObj.GetValue(IsDragingProperty);

            // The original args are marked handled even when a drag is already running and no new
            // drag starts.
            if (HandleOrignalArgs)
            {
                e.Handled = true;
            }
            // A press while a drag runs returns here, so the original press point and pointer id
            // stay in effect.
            if (isDraging)
            {
                return;
            }
            dObj.SetValue(IsDragingProperty, true);
            
            // The cast goes through the explicit operator, which builds a wrapper that picks the
            // position call for the device type.
            var point = ((DeviceEventArgs)e).GetPosition((IInputElement)sender);

            dObj.SetValue(PositionProperty, point);
            // Started reports zero change, with both positions at the press point.
            var pointerArgs = new DeviceDragEventArgs(e, 0, 0)
                              {
                                  RoutedEvent = PointerDragStartedEvent,
                                  OldPosition = point,
                                  NewPosition = point,
                                  Source = e.OriginalSource
                              };

            dObj.SetValue(PointerIDProperty, pointerArgs.DeviceId);

            // The event is raised before capture is taken, so its handlers run while the element
            // does not yet hold the pointer.
            element.RaiseEvent(pointerArgs);
            // 指向捕获
            this.CaptureDevice();

            // 添加捕获时事件侦听器
            element.LostMouseCapture -= this.DragedLostCapture;
            // Together with the removal just above, this leaves one subscription of this handler
            // however many drags have run on the element.
            element.LostMouseCapture += this.DragedLostCapture;
            element.LostStylusCapture -= this.DragedLostCapture;
            element.LostStylusCapture += this.DragedLostCapture;
            // 将侦听器添加到在 FrameworkElement、FrameworkContentElement 和 UIElement3D 上可用的事件
            if (element is UIElement)
            {
                ((UIElement)element).LostTouchCapture -= this.DragedLostCapture;
                ((UIElement)element).LostTouchCapture += this.DragedLostCapture;
            }
            else if (element is UIElement3D)
            {
                ((UIElement3D)element).LostTouchCapture -= this.DragedLostCapture;
                ((UIElement3D)element).LostTouchCapture += this.DragedLostCapture;
            }
            else if (element is ContentElement)
            {
                ((ContentElement)element).LostTouchCapture -= this.DragedLostCapture;
                ((ContentElement)element).LostTouchCapture += this.DragedLostCapture;
            }
        }

        // 引发匹配的 DragDelta 事件
        internal void OnPointerDragDelta(object sender, InputEventArgs e)
        {
            if (this.IsFromTouch(e))
            {
                return;
            }

            if (!(sender is IInputElement element))
            {
                return;
            }

            if (!(sender is DependencyObject dObj))
            {
                return;
            }

            // The is-bool test guards against a non-bool value; with the registered default the
            // result is false.
            var isDraging = dObj.GetValue(IsDragingProperty) is bool && (bool)dObj.GetValue(IsDragingProperty);
            var deviceEvents = (DeviceEventArgs)e;
            // Mouse moves with the left button up report Released and stop here, while stylus and
            // touch always report Pressed.
            if (deviceEvents.DeviceState != DeviceState.Pressed || !isDraging)
            {
                return;
            }

            // Handled is set before the pointer-id check, so moves from a second pointer during a
            // drag are marked handled too.
            if (HandleOrignalArgs)
            {
                e.Handled = true;
            }

            // 仅当开始此拖动序列的交互时才将执行操作
            if ((int)dObj.GetValue(PointerIDProperty) != deviceEvents.DeviceId)
            {
                return;
            }

            var newPosition = deviceEvents.GetPosition((IInputElement)sender);
            var oldPosition = (Point)dObj.GetValue(PositionProperty);

            // The change is measured from the press point, not from the previous move. For
            // example, press at (10,10) and move to (15,12) gives (5,2); moving on to (20,12)
            // gives (10,2).
            var change = newPosition - oldPosition;

            element.RaiseEvent(
                new DeviceDragEventArgs(e, change.X, change.Y)
                {
                    RoutedEvent = PointerDragDeltaEvent,
                    OldPosition = oldPosition,
                    NewPosition = newPosition,
                    Source = e.OriginalSource
                });
        }

        // 由传入 PointerLeftButtonUp 事件处理程序的 Args 引发
        internal void OnPointerDragCompleted(object sender, InputEventArgs e)
        {
            if (this.IsFromTouch(e))
            {
                return;
            }

            if (!(sender is IInputElement element))
            {
                return;
            }

            if (!(sender is DependencyObject dObj))
            {
                return;
            }

            // Both positions equal the release point, so Completed carries zero change.
            var point = ((DeviceEventArgs)e).GetPosition((IInputElement)sender);
            var args = new DeviceDragEventArgs(e, 0, 0)
                       {
                           RoutedEvent = PointerDragCompletedEvent,
                           OldPosition = point,
                           NewPosition = point,
                           Source = e.OriginalSource
                       };

            // 仅当开始此拖动序列的交互时才将执行操作
            if ((int)dObj.GetValue(PointerIDProperty) != args.DeviceId)
            {
                return;
            }

            // State is cleared before capture is released. Releasing capture raises
            // LostMouseCapture, and DragedLostCapture then sees no drag and fakes no second
            // release.
            dObj.SetValue(IsDragingProperty, false);
            dObj.SetValue(PositionProperty, point);
            // After this reset, a later mouse release with no fresh press fails the id check (-1
            // against 0).
            dObj.SetValue(PointerIDProperty, 0);
            element.RaiseEvent(args);
            // 释放捕获
            this.ReleaseDeviceCapture();
        }

        #endregion

        /// <summary>
        /// The down and up handlers are hooked here, so the drag flag set on press is cleared on
        /// release.
        /// </summary>
        public void AddPointerDragStartedHandler(DeviceDragEventHandler handler)
        {
            if (Element is null)
            {
                return;
            }

            if (handler != null)
            {
                this.AddPointerDragStartedEvent(this.Element);
                this.AddPointerDragCompletedEvent(this.Element);
                Element.AddHandler(PointerDragStartedEvent, handler);
            }
        }
        public void AddPointerDragDeltaHandler(DeviceDragEventHandler handler)
        {
            if (Element is null || handler is null)
            {
                return;
            }

            // Delta needs all three hooks: start sets the flag and press point it reads, and
            // completed clears them.
            this.AddPointerDragStartedEvent(this.Element);
            this.AddPointerDragDeltaEvent(this.Element);
            this.AddPointerDragCompletedEvent(this.Element);
            Element.AddHandler(PointerDragDeltaEvent, handler);
        }
        public void AddPointerDragCompletedHandler(DeviceDragEventHandler handler)
        {
            if (Element is null)
            {
                return;
            }

            if (handler != null)
            {
                // Only the release side is hooked here. A release is acted on only when the same
                // element's drag was started through another Add method, because otherwise the
                // stored id does not match.
                this.AddPointerDragCompletedEvent(this.Element);
                Element.AddHandler(PointerDragCompletedEvent, handler);
            }
        }

        /// <summary>
        /// Tries each of the three WPF types that define AddHandler with a handledEventsToo flag.
        /// If d is none of them, nothing is added.
        /// </summary>
        private void AddHandler(DependencyObject d, RoutedEvent routedEvent, Delegate handler, bool handledEventsToo = false)
        {
            if (d is UIElement uiElement)
            {
                uiElement.AddHandler(routedEvent, handler, handledEventsToo);
            }
            if (d is ContentElement contentElement)
            {
                contentElement.AddHandler(routedEvent, handler, handledEventsToo);
            }
            if (d is UIElement3D uiElement3D)
            {
                uiElement3D.AddHandler(routedEvent, handler, handledEventsToo);
            }
        }

        /// <summary>
        /// Runs when the element loses mouse, stylus or touch capture. A drag interrupted this way
        /// still ends through the normal release path.
        /// </summary>
        private void DragedLostCapture(object sender, InputEventArgs e)
        {
            if (!(sender is IInputElement element))
            {
                return;
            }

            var isDraging = sender is DependencyObject dObj &&
                            dObj.GetValue(IsDragingProperty) is bool && (bool)dObj.GetValue(IsDragingProperty);

            if (!isDraging)
            {
                return;
            }

            // 使用捕获丢失的端合成结束事件，使拖动对刷新 UI 没有响应
            // 这提供了与 MouseLeftButtonUp 的行为的呼应。 当用户使用鼠标向前移动或类似操作时
            var orignalArgs = new DeviceEventArgs(e);
            // A fake left-button up is raised on the element. If the release handlers were hooked,
            // it reaches OnPointerDragCompleted, which clears the state and raises Completed.
            if (orignalArgs.DeviceType == DeviceType.Mouse)
            {
                var mouseEvents = (MouseEventArgs)e;
                element.RaiseEvent(
                    new MouseButtonEventArgs(mouseEvents.MouseDevice, e.Timestamp, MouseButton.Left)
                    {
                        RoutedEvent = UIElement.MouseUpEvent,
                    });
            }
            else if (orignalArgs.DeviceType == DeviceType.Stylus)
            {
                var stylusEvents = (StylusEventArgs)e;
                element.RaiseEvent(
                    new StylusEventArgs(stylusEvents.StylusDevice, e.Timestamp)
                    {
                        RoutedEvent = UIElement.StylusUpEvent,
                    });
            }
            else
            {
                // Anything not classed as mouse or stylus is treated as a touch loss and answered
                // with a touch-up.
                var touchEvents = (TouchEventArgs)e;
                element.RaiseEvent(
                    new TouchEventArgs(touchEvents.TouchDevice, e.Timestamp)
                    {
                        RoutedEvent = UIElement.TouchUpEvent,
                    });
            }
        }

        /// <summary>
        /// True only for touch events that carry a device; the three drag handlers return early on
        /// it.
        /// </summary>
        private bool IsFromTouch(InputEventArgs e)
        {
            return e is TouchEventArgs touchEventArgs && touchEventArgs.TouchDevice != null;
        }

        /// <summary>
        /// Called with no argument in this class, so only mouse and stylus capture is taken on
        /// Element.
        /// </summary>
        private void CaptureDevice(TouchDevice device = null)
        {
            this.Element.CaptureMouse();
            this.Element.CaptureStylus();

            if (device != null)
            {
                device.Capture(this.Element);
            }
        }
        /// <summary>
        /// Also called with no argument here, so only mouse and stylus capture on Element is
        /// released.
        /// </summary>
        private void ReleaseDeviceCapture(TouchDevice device = null)
        {
            this.Element.ReleaseMouseCapture();
            this.Element.ReleaseStylusCapture();

            if (device != null)
            {
                device.Capture(null);
            }
        }
    }
}
