/*
 * Turns the raw WPF mouse, stylus and touch events of one wrapped element into custom routed
 * events for pointer down, move and up, their preview forms, click, double tap and drag start,
 * delta and completion. Each Add method first hooks the raw input events that its custom event
 * depends on, then attaches the caller's handler to that custom event on the element. Drag state
 * lives on the element itself in three attached properties: drag start sets them, drag delta reads
 * them, and drag completion clears them. Click and double tap state lives in instance fields
 * instead. Mouse events promoted from stylus or touch are dropped, so one physical contact is not
 * reported twice.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace JalleRen.FuncDraw
{
    /// <summary>  
    /// 按住拖拽  
    /// </summary>  
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class PointerInput3<T>
        where T : DependencyObject, IInputElement
    {
        ////  
        // 摘要:  
        //     The pointer click routed event.  
        public static readonly RoutedEvent PointerClickEvent = EventManager.RegisterRoutedEvent("PointerClick", RoutingStrategy.Direct, typeof(DeviceEventHandler), typeof(PointerInput3<T>));
        //  
        // 摘要:  
        //     The drag started routed event.  
        public static readonly RoutedEvent PointerDragStartedEvent = EventManager.RegisterRoutedEvent("PointerDragStarted", RoutingStrategy.Direct, typeof(DeviceDragEventHandler), typeof(PointerInput3<T>));
        //  
        // 摘要:  
        //     The drag delta routed event.  
        public static readonly RoutedEvent PointerDragDeltaEvent = EventManager.RegisterRoutedEvent("PointerDragDelta", RoutingStrategy.Direct, typeof(DeviceDragEventHandler), typeof(PointerInput3<T>));
        //  
        // 摘要:  
        //     The drag completed routed event.  
        public static readonly RoutedEvent PointerDragCompletedEvent = EventManager.RegisterRoutedEvent("PointerDragCompleted", RoutingStrategy.Direct, typeof(DeviceDragEventHandler), typeof(PointerInput3<T>));
        /// <summary>
        /// Point where the drag started, relative to the element. Drag delta never updates it, so
        /// each delta is measured from the start and not from the previous move. For example, a
        /// start at (10,10) and moves to (15,12) and then (20,20) give deltas of (5,2) and then
        /// (10,10).
        /// </summary>
        private static readonly DependencyProperty PositionProperty = DependencyProperty.RegisterAttached("Position", typeof(System.Windows.Point), typeof(PointerInput3<T>), new PropertyMetadata(default(Point)));
        /// <summary>
        /// True from drag start until drag completion. It stops a second press from starting
        /// another drag, and it lets only moves made during a drag raise drag delta.
        /// </summary>
        private static readonly DependencyProperty IsDragingProperty = DependencyProperty.RegisterAttached("IsDraging", typeof(Boolean), typeof(PointerInput3<T>), new PropertyMetadata(false));
        /// <summary>
        /// DeviceId recorded at drag start. Delta and completion events from any other device are
        /// ignored. Completion resets it to 0, which is also the metadata default.
        /// </summary>
        private static readonly DependencyProperty PointerIDProperty = DependencyProperty.RegisterAttached("PointerID", typeof(int), typeof(PointerInput3<T>), new PropertyMetadata(0));


        ////  
        // 摘要:  
        //     The pointer down routed event.  
        public static readonly RoutedEvent PointerDownEvent = EventManager.RegisterRoutedEvent("PointerDown", RoutingStrategy.Bubble, typeof(DeviceEventHandler), typeof(PointerInput3<T>));
        //  
        // 摘要:  
        //     The pointer double tap event.  
        public static readonly RoutedEvent PointerDoubleTapEvent = EventManager.RegisterRoutedEvent("PointerDoubleTap", RoutingStrategy.Bubble, typeof(DeviceEventHandler), typeof(PointerInput3<T>));
        //  
        // 摘要:  
        //     The pointer move routed event.  
        public static readonly RoutedEvent PointerMoveEvent = EventManager.RegisterRoutedEvent("PointerMove", RoutingStrategy.Bubble, typeof(DeviceEventHandler), typeof(PointerInput3<T>));
        //  
        // 摘要:  
        //     The pointer up routed event.  
        public static readonly RoutedEvent PointerUpEvent = EventManager.RegisterRoutedEvent("PointerUp", RoutingStrategy.Bubble, typeof(DeviceEventHandler), typeof(PointerInput3<T>));
        //  
        // 摘要:  
        //     The Preview pointer down routed event.  
        public static readonly RoutedEvent PreviewPointerDownEvent = EventManager.RegisterRoutedEvent("PreviewPointerDown", RoutingStrategy.Tunnel, typeof(DeviceEventHandler), typeof(PointerInput3<T>));
        //  
        // 摘要:  
        //     The Preview pointer move routed event.  
        public static readonly RoutedEvent PreviewPointerMoveEvent = EventManager.RegisterRoutedEvent("PreviewPointerMove", RoutingStrategy.Tunnel, typeof(DeviceEventHandler), typeof(PointerInput3<T>));
        //  
        // 摘要:  
        //     The Preview pointer up routed event.  
        public static readonly RoutedEvent PreviewPointerUpEvent = EventManager.RegisterRoutedEvent("PreviewPointerUp", RoutingStrategy.Tunnel, typeof(DeviceEventHandler), typeof(PointerInput3<T>));

        /// <summary>
        /// Read-only attached slot that holds each element's DeviceActionCollection. Only code that
        /// holds this key can set it, which GetPointerActions does when it creates the collection
        /// on first use.
        /// </summary>
        private static readonly DependencyPropertyKey
          DeviceActionsPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly("DeviceActionsInternal",

                typeof (DeviceActionCollection),
                typeof (PointerInput3<T>), new PropertyMetadata(null));
        /// <summary>
        /// Public identifier of the read-only slot, for reading with GetValue. Writes must go
        /// through the private key.
        /// </summary>
        public static readonly DependencyProperty PointerActionsProperty =
          DeviceActionsPropertyKey.DependencyProperty;
        /// <summary>
        /// Maximum distance between pointer down and pointer up that still counts as a click.
        /// GetTolerance picks the Mouse, Stylus or Touch member. The field is static, so every
        /// instance with the same T shares it.
        /// </summary>
        private static DeviceInputDoubleDifferentialValue
          _tolerance = new DeviceInputDoubleDifferentialValue(1.0, 4.0, 2.0);


        /// <summary>
        /// Position of the tap that OnPointerTouchDown is handling now, relative to the sender.
        /// </summary>
        private Point _currentPoint;

        /// <summary>
        /// Time since the first tap of a possible double tap. It is restarted on the first tap and
        /// whenever a tap is too slow or too far away.
        /// </summary>
        private readonly Stopwatch ClickWatch = new Stopwatch();
        /// <summary>
        /// Position of the earlier tap that the current tap's distance is measured against.
        /// </summary>
        private Point _lastPoint;
        /// <summary>
        /// Number of taps counted toward a double tap. OnPointerTouchDown sets it back to 0 once
        /// a double tap is raised.
        /// </summary>
        private int _clickCount;

        /// <summary>
        /// Pointer-down position relative to Element. OnPointerUp compares it with the up position
        /// to decide whether a click happened.
        /// </summary>
        private Point _position;
        /// <summary>
        /// Device recorded at pointer down. Null means no click is pending, and OnPointerUp clears
        /// it, so each down can raise at most one click.
        /// </summary>
        private int? _deviceId;
        /// <summary>
        /// Id used for the mouse in place of a touch device id.
        /// </summary>
        private const int MouseDeviceId = -1;
        /// <summary>
        /// Stores the element only. No input is hooked until one of the Add methods is called.
        /// </summary>
        public PointerInput3(T element)
        {
            this.Element = element;
        }

        /// <summary>
        /// When true, drag start, drag delta, move, preview down and preview move mark the original
        /// WPF event handled after they process it. Later handlers registered without
        /// handledEventsToo then don't see it. Down, up, preview up and drag completion never set
        /// it.
        /// </summary>
        public bool HandleOrignalArgs { get; set; }

        /// <summary>
        /// Target of all event wiring and mouse capture. It is also the reference element for the
        /// click positions.
        /// </summary>
        private T Element { get; }

        /// <summary>
        /// Each handler is registered on its own, so a null one is skipped without affecting the
        /// other two.
        /// </summary>
        public void AddDownMoveUpHandler(DeviceEventHandler inputDown, DeviceEventHandler inputMove, DeviceEventHandler inputUp)
        {
            this.AddPointerDownHandler(inputDown);
            this.AddPointerMoveHandler(inputMove);
            this.AddPointerUpHandler(inputUp);
        }

        /// <summary>
        /// Registers the three drag phases. Each phase's Add method also hooks the raw events the
        /// other phases rely on.
        /// </summary>
        public void AddDragHandler(DeviceDragEventHandler dragStartedHandle, DeviceDragEventHandler dragDeltaHandler, DeviceDragEventHandler dragCompletedHandler)
        {
            this.AddPointerDragStartedHandler(dragStartedHandle);
            this.AddPointerDragDeltaHandler(dragDeltaHandler);
            this.AddPointerDragCompletedHandler(dragCompletedHandler);
        }

        ////  
        // Summary:  
        //     Invoked when the PointerClick event occurs.  
        public void AddPointerClickHandler(DeviceEventHandler handler)
        {
            // A missing element or handler is ignored silently, as in every Add and Remove method
            // here.
            if (this.Element == null || handler == null)
            {
                return;
            }

            // Only the custom handler is attached. PointerClick is raised from OnPointerUp only
            // after OnPointerDown has recorded a device, so it fires only once the down and up
            // handlers are registered as well.
            this.Element.AddHandler(PointerInput3<T>.PointerClickEvent, handler);
        }
        public void RemovePointerClickHandler(DeviceEventHandler handler)
        {
            if (this.Element == null || handler == null)
            {
                return;
            }

            this.Element.RemoveHandler(PointerInput3<T>.PointerClickEvent, handler);
        }
        //  
        // Summary:  
        //     Invoked when the PointerDragStarted event occurs.  
        public void AddPointerDragStartedHandler(DeviceDragEventHandler handler)
        {


            if (this.Element == null)
            {
                return;
            }
            if (handler != null)
            {
                // Raw up input is hooked along with raw down input, so a drag started here is
                // always ended and its attached state cleared.
                this.AddPointerDragStartedEvent(this.Element);
                this.AddPointerDragCompletedEvent(this.Element);
                this.Element.AddHandler(PointerInput3<T>.PointerDragStartedEvent, handler);
            }

        }

        public void RemovePointerDragStartedHandler(DeviceDragEventHandler handler)
        {
            if (this.Element == null || handler == null)
            {
                return;
            }

            // Only the custom handler is removed. The raw input handlers attached by the Add
            // method stay on the element.
            this.Element.RemoveHandler(PointerInput3<T>.PointerDragStartedEvent, handler);
        }
        //  
        // Summary:  
        //     Invoked when the PointerDragDelta event occurs.  
        public void AddPointerDragDeltaHandler(DeviceDragEventHandler handler)
        {
            var uiElement = this.Element;
            if (uiElement == null || handler == null)
            {
                return;
            }


            // Delta depends on drag start to set IsDraging, Position and PointerID, and on
            // completion to clear them, so all three raw phases are hooked.
            this.AddPointerDragStartedEvent(uiElement);
            this.AddPointerDragDeltaEvent(uiElement);
            this.AddPointerDragCompletedEvent(uiElement);
            uiElement.AddHandler(PointerInput3<T>.PointerDragDeltaEvent, handler);
        }

        public void RemovePointerDragDeltaHandler(DeviceDragEventHandler handler)
        {
            var uiElement = this.Element;
            if (uiElement == null || handler == null)
            {
                return;
            }
            // Detaches the raw start, delta and completion handlers as well as the custom delta
            // handler.
            this.RemovePointerDragStartedEvent(uiElement);
            this.RemovePointerDragDeltaEvent(uiElement);
            this.RemovePointerDragCompletedEvent(uiElement);
            uiElement.RemoveHandler(PointerInput3<T>.PointerDragDeltaEvent, handler);
        }
        //  
        // Summary:  
        //     Invoked when the PointerDragCompleted event occurs.  
        public void AddPointerDragCompletedHandler(DeviceDragEventHandler handler)
        {
            var uiElement = this.Element;
            if (uiElement == null)
            {
                return;
            }
            if (handler != null)
            {
                // Hooks only raw up input. PointerID and IsDraging are set only when drag-start
                // wiring exists.
                AddPointerDragCompletedEvent(this.Element);
                uiElement.AddHandler(PointerInput3<T>.PointerDragCompletedEvent, handler);
            }
        }

        public void RemovePointerDragCompletedHandler(DeviceDragEventHandler handler)
        {
            var uiElement = this.Element;
            if (uiElement == null || handler == null)
            {
                return;
            }

            // Only the custom handler is removed, and the raw up handlers remain.
            uiElement.RemoveHandler(PointerInput3<T>.PointerDragCompletedEvent, handler);
        }

        //  
        // Summary:  
        //     Invoked when the PointerDown event occurs.  
        public void AddPointerDownHandler(DeviceEventHandler handler)
        {
            var uiElement = this.Element;
            if (uiElement == null || handler == null)
            {
                return;
            }

            // Hooks raw mouse-down and touch-down, which record the device and start position that
            // click detection needs.
            AddPointerDownEvent(uiElement);
            uiElement.AddHandler(PointerInput3<T>.PointerDownEvent, handler);
        }

        public void RemovePointerDownHandler(DeviceEventHandler handler)
        {
            var uiElement = this.Element;
            if (uiElement == null || handler == null)
            {
                return;
            }
            // Removes the raw down wiring before removing the custom handler.
            this.RemovePointerDownEvent(uiElement);
            uiElement.RemoveHandler(PointerInput3<T>.PointerDownEvent, handler);
        }
        //  
        // Summary:  
        //     Invoked when the PointerDoubleTap event occurs.  
        public void AddPointerDoubleTapHandler(DeviceEventHandler handler)
        {
            var uiElement = this.Element;
            if (uiElement == null || handler == null)
            {
                return;
            }
            // Hooks mouse, stylus and touch down, so a tap counts toward a double tap whichever
            // device makes it.
            this.AddPointerDoubleTapEvent(uiElement);
            uiElement.AddHandler(PointerInput3<T>.PointerDoubleTapEvent, handler);
        }


        public void RemovePointerDoubleTapHandler(DeviceEventHandler handler)
        {
            var uiElement = this.Element;
            if (uiElement == null || handler == null)
            {
                return;
            }
            this.RemoveDoubleTapEvent(uiElement);
            uiElement.RemoveHandler(PointerInput3<T>.PointerDoubleTapEvent, handler);
        }
        //  
        // Summary:  
        //     Invoked when the PointerMove event occurs.  
        public void AddPointerMoveHandler(DeviceEventHandler handler)
        {
            var uiElement = this.Element;
            if (uiElement == null || handler == null)
            {
                return;
            }

            // Hooks mouse, stylus and touch move.
            this.AddPointerMoveEvent(uiElement);
            uiElement.AddHandler(PointerInput3<T>.PointerMoveEvent, handler);
        }

        public void RemovePointerMoveHandler(DeviceEventHandler handler)
        {
            var uiElement = this.Element;
            if (uiElement == null || handler == null)
            {
                return;
            }
            this.RemovePointerMoveEvent(uiElement);
            uiElement.RemoveHandler(PointerInput3<T>.PointerMoveEvent, handler);
        }
        //  
        // Summary:  
        //     Invoked when the PointerUp event occurs.  
        public void AddPointerUpHandler(DeviceEventHandler handler)
        {
            var uiElement = this.Element;
            if (uiElement == null || handler == null)
            {
                return;
            }
            // Hooks mouse, stylus and touch up. OnPointerUp also raises PointerClick when a down
            // is pending.
            this.AddPointerUpEvent(uiElement);
            uiElement.AddHandler(PointerInput3<T>.PointerUpEvent, handler);
        }

        public void RemovePointerUpHandler(DeviceEventHandler handler)
        {
            var uiElement = this.Element;
            if (uiElement == null || handler == null)
            {
                return;
            }
            this.RemovePointerUpEvent(uiElement);
            uiElement.RemoveHandler(PointerInput3<T>.PointerUpEvent, handler);
        }
        //  
        // Summary:  
        //     Invoked when the PreviewPointerDown event occurs.  
        public void AddPreviewPointerDownHandler(DeviceEventHandler handler)
        {
            var uiElement = this.Element;
            if (uiElement == null || handler == null)
            {
                return;
            }

            // Preview events tunnel from the root toward the element, so these handlers see input
            // before the bubbling ones do.
            this.AddPreviewPointerDownEvent(uiElement);
            uiElement.AddHandler(PointerInput3<T>.PreviewPointerDownEvent, handler);
        }

        public void RemovePreviewPointerDownHandler(DeviceEventHandler handler)
        {
            var uiElement = this.Element;
            if (uiElement == null || handler == null)
            {
                return;
            }
            this.RemovePreviewPointerDownEvent(uiElement);
            uiElement.RemoveHandler(PointerInput3<T>.PreviewPointerDownEvent, handler);
        }
        //  
        // Summary:  
        //     Invoked when the PreviewPointerMove event occurs.  
        public void AddPreviewPointerMoveHandler(DeviceEventHandler handler)
        {
            var uiElement = this.Element;
            if (uiElement == null || handler == null)
            {
                return;
            }
            this.AddPreviewPointerMoveEvent(uiElement);
            uiElement.AddHandler(PointerInput3<T>.PreviewPointerMoveEvent, handler);
        }
        public void RemovePreviewPointerMoveHandler(DeviceEventHandler handler)
        {
            var uiElement = this.Element;
            if (uiElement == null || handler == null)
            {
                return;
            }
            this.RemovePreviewPointerMoveEvent(uiElement);
            uiElement.RemoveHandler(PointerInput3<T>.PreviewPointerMoveEvent, handler);
        }
        //  
        // Summary:  
        //     Invoked when the PreviewPointerUp event occurs.  
        public void AddPreviewPointerUpHandler(DeviceEventHandler handler)
        {
            var uiElement = this.Element;
            if (uiElement == null || handler == null)
            {
                return;
            }
            this.AddPreviewPointerUpEvent(uiElement);
            uiElement.AddHandler(PointerInput3<T>.PreviewPointerUpEvent, handler);
        }

        public void RemovePreviewPointerUpHandler(DeviceEventHandler handler)
        {
            var uiElement = this.Element;
            if (uiElement == null || handler == null)
            {
                return;
            }
            this.RemovePreviewPointerUpEvent(uiElement);
            uiElement.RemoveHandler(PointerInput3<T>.PreviewPointerUpEvent, handler);
        }

        /// <summary>
        /// Returns the collection already stored on the element, or creates and stores one on first
        /// call. Because the collection lives on the element, every wrapper around the same element
        /// gets the same instance. Throws when there is no element.
        /// </summary>
        public DeviceActionCollection GetPointerActions()
        {
            if (this.Element == null)
            {
                throw new ArgumentNullException("Element");
            }

            if (this.Element.GetValue(PointerActionsProperty) is DeviceActionCollection collection)
            {
                return collection;
            }

            collection = new DeviceActionCollection(this.Element);
            // The slot is read-only, so it can only be set through the key.
            this.Element.SetValue(DeviceActionsPropertyKey, collection);
            return collection;
        }

        /// <summary>
        /// Uses the private AddHandler helper, which passes handledEventsToo as false. If an
        /// earlier handler marks MouseDown, StylusDown or TouchDown handled, no drag starts from
        /// it.
        /// </summary>
        internal void AddPointerDragStartedEvent(T uiElement)
        {
            if (uiElement != null)
            {
                this.AddHandler(uiElement, UIElement.MouseDownEvent, new MouseButtonEventHandler(this.OnPointerDragStarted));
                this.AddHandler(uiElement, UIElement.StylusDownEvent, new StylusDownEventHandler(this.OnPointerDragStarted));
                this.AddHandler(uiElement, UIElement.TouchDownEvent, new EventHandler<TouchEventArgs>(this.OnPointerDragStarted));
            }
            else
            {
                return;
            }


        }

        /// <summary>
        /// Hooks raw moves for all three device kinds. OnPointerDragDelta then filters them down to
        /// moves that belong to the current drag.
        /// </summary>
        internal void AddPointerDragDeltaEvent(T uiElement)
        {
            if (uiElement != null)
            {
                this.AddHandler(uiElement, UIElement.MouseMoveEvent, new MouseEventHandler(this.OnPointerDragDelta));
                this.AddHandler(uiElement, UIElement.StylusMoveEvent, new StylusEventHandler(this.OnPointerDragDelta));
                this.AddHandler(uiElement, UIElement.TouchMoveEvent, new EventHandler<TouchEventArgs>(this.OnPointerDragDelta));
            }
            else
            {
                return;
            }


        }

        /// <summary>
        /// Hooks raw up events for all three device kinds. DragedLostCapture also raises synthetic
        /// up events that arrive here.
        /// </summary>
        internal void AddPointerDragCompletedEvent(T uiElement)
        {
            if (uiElement != null)
            {
                this.AddHandler(uiElement, UIElement.MouseUpEvent, new MouseButtonEventHandler(this.OnPointerDragCompleted));
                this.AddHandler(uiElement, UIElement.StylusUpEvent, new StylusEventHandler(this.OnPointerDragCompleted));
                this.AddHandler(uiElement, UIElement.TouchUpEvent, new EventHandler<TouchEventArgs>(this.OnPointerDragCompleted));
            }
            else
            {
                return;
            }


        }

        /// <summary>  
        /// 添加按钮按下事件  
        /// </summary>  
        /// <param name="element"></param>  
        private void AddPointerDownEvent(T element)
        {
            if (element == null)
            {
                return;
            }

            // Stylus down is not hooked here. A stylus press promoted to a mouse press is dropped
            // by IsFromTouch.
            Mouse.AddMouseDownHandler(element, new MouseButtonEventHandler(this.OnPointerDown));
            element.AddHandler(UIElement.TouchDownEvent, new EventHandler<TouchEventArgs>(this.OnPointerDown));
        }


        internal void AddPointerDoubleTapEvent(T element)
        {
            if (element == null)
            {
                return;
            }

            // OnPointerTouchDown drops promoted mouse events and stylus events from touch, so a
            // stylus or touch tap is counted once.
            Mouse.AddMouseDownHandler(element, new MouseButtonEventHandler(this.OnPointerTouchDown));

            // Stylus taps that come from a touch digitizer are filtered out in OnPointerTouchDown.
            Stylus.AddStylusDownHandler(element, new StylusDownEventHandler(this.OnPointerTouchDown));
            element.AddHandler(UIElement.TouchDownEvent, new EventHandler<TouchEventArgs>(this.OnPointerTouchDown));
        }

        internal void AddPointerMoveEvent(T element)
        {
            if (element == null)
            {
                return;
            }

            // Mouse.AddMouseMoveHandler and the Stylus helpers attach to any UIElement,
            // ContentElement or UIElement3D.
            Mouse.AddMouseMoveHandler(element, new MouseEventHandler(this.OnPointerMove));
            Stylus.AddStylusMoveHandler(element, new StylusEventHandler(this.OnPointerMove));
            element.AddHandler(UIElement.TouchMoveEvent, new EventHandler<TouchEventArgs>(this.OnPointerMove));
        }

        internal void AddPointerUpEvent(T element)
        {
            if (element == null)
            {
                return;
            }

            Mouse.AddMouseUpHandler(element, new MouseButtonEventHandler(this.OnPointerUp));
            Stylus.AddStylusUpHandler(element, new StylusEventHandler(this.OnPointerUp));
            element.AddHandler(UIElement.TouchUpEvent, new EventHandler<TouchEventArgs>(this.OnPointerUp));
        }

        internal void AddPreviewPointerDownEvent(T element)
        {
            if (element == null)
            {
                return;
            }

            // Attaches the tunneling preview forms of down for all three device kinds.
            Mouse.AddPreviewMouseDownHandler(element, new MouseButtonEventHandler(this.OnPreviewPointerDown));
            Stylus.AddPreviewStylusDownHandler(element, new StylusDownEventHandler(this.OnPreviewPointerDown));
            element.AddHandler(UIElement.PreviewTouchDownEvent, new EventHandler<TouchEventArgs>(this.OnPreviewPointerDown));
        }

        internal void AddPreviewPointerMoveEvent(T element)
        {
            if (element == null)
            {
                return;
            }

            Mouse.AddPreviewMouseMoveHandler(element, new MouseEventHandler(this.OnPreviewPointerMove));
            Stylus.AddPreviewStylusMoveHandler(element, new StylusEventHandler(this.OnPreviewPointerMove));
            element.AddHandler(UIElement.PreviewTouchMoveEvent, new EventHandler<TouchEventArgs>(this.OnPreviewPointerMove));
        }

        internal void AddPreviewPointerUpEvent(T element)
        {
            if (element == null)
            {
                return;
            }

            Mouse.AddPreviewMouseUpHandler(element, new MouseButtonEventHandler(this.OnPreviewPointerUp));
            Stylus.AddPreviewStylusUpHandler(element, new StylusEventHandler(this.OnPreviewPointerUp));
            element.AddHandler(UIElement.PreviewTouchUpEvent, new EventHandler<TouchEventArgs>(this.OnPreviewPointerUp));
        }

        internal void RemovePointerDragStartedEvent(T uiElement)
        {
            if (uiElement == null)
            {
                return;
            }
            // A freshly built delegate still matches the registered one, because delegates compare
            // equal when their target and method are the same.
            this.RemoveHandler(uiElement, UIElement.MouseDownEvent, new MouseButtonEventHandler(this.OnPointerDragStarted));
            this.RemoveHandler(uiElement, UIElement.StylusDownEvent, new StylusDownEventHandler(this.OnPointerDragStarted));
            this.RemoveHandler(uiElement, UIElement.TouchDownEvent, new EventHandler<TouchEventArgs>(this.OnPointerDragStarted));
        }

        internal void RemovePointerDragDeltaEvent(T uiElement)
        {
            if (uiElement == null)
            {
                return;
            }
            this.RemoveHandler(uiElement, UIElement.MouseMoveEvent, new MouseEventHandler(this.OnPointerDragDelta));
            this.RemoveHandler(uiElement, UIElement.StylusMoveEvent, new StylusEventHandler(this.OnPointerDragDelta));
            this.RemoveHandler(uiElement, UIElement.TouchMoveEvent, new EventHandler<TouchEventArgs>(this.OnPointerDragDelta));
        }

        internal void RemovePointerDragCompletedEvent(T uiElement)
        {
            if (uiElement == null)
            {
                return;
            }
            this.RemoveHandler(uiElement, UIElement.MouseUpEvent, new MouseButtonEventHandler(this.OnPointerDragCompleted));
            this.RemoveHandler(uiElement, UIElement.StylusUpEvent, new StylusEventHandler(this.OnPointerDragCompleted));
            this.RemoveHandler(uiElement, UIElement.TouchUpEvent, new EventHandler<TouchEventArgs>(this.OnPointerDragCompleted));
        }

        internal void RemovePointerDownEvent(T element)
        {
            if (element == null)
            {
                return;
            }

            // Mirrors AddPointerDownEvent, which also hooks only mouse and touch down.
            Mouse.RemoveMouseDownHandler(element, new MouseButtonEventHandler(this.OnPointerDown));

            element.RemoveHandler(UIElement.TouchDownEvent, new EventHandler<TouchEventArgs>(this.OnPointerDown));
        }


        internal void RemoveDoubleTapEvent(T uiElement)
        {
            if (uiElement == null)
            {
                return;
            }

            uiElement.RemoveHandler(UIElement.TouchDownEvent, new EventHandler<TouchEventArgs>(this.OnPointerTouchDown));
        }


        internal void RemovePointerMoveEvent(T element)
        {
            if (element == null)
            {
                return;
            }

            // Removes all three move registrations made by AddPointerMoveEvent.
            Mouse.RemoveMouseMoveHandler(element, new MouseEventHandler(this.OnPointerMove));
            Stylus.RemoveStylusMoveHandler(element, new StylusEventHandler(this.OnPointerMove));
            element.RemoveHandler(UIElement.TouchMoveEvent, new EventHandler<TouchEventArgs>(this.OnPointerMove));
        }

        internal void RemovePointerUpEvent(T element)
        {
            if (element == null)
            {
                return;
            }

            Mouse.RemoveMouseUpHandler(element, new MouseButtonEventHandler(this.OnPointerUp));
            Stylus.RemoveStylusUpHandler(element, new StylusEventHandler(this.OnPointerUp));
            element.RemoveHandler(UIElement.TouchUpEvent, new EventHandler<TouchEventArgs>(this.OnPointerUp));
        }

        internal void RemovePreviewPointerDownEvent(T element)
        {
            if (element == null)
            {
                return;
            }

            // Detaches the preview down handlers that AddPreviewPointerDownEvent attached.
            Mouse.RemovePreviewMouseDownHandler(element, new MouseButtonEventHandler(this.OnPreviewPointerDown));
            Stylus.RemovePreviewStylusDownHandler(element, new StylusDownEventHandler(this.OnPreviewPointerDown));
            element.RemoveHandler(UIElement.PreviewTouchDownEvent, new EventHandler<TouchEventArgs>(this.OnPreviewPointerDown));
        }

        internal void RemovePreviewPointerMoveEvent(T element)
        {
            if (element == null)
            {
                return;
            }
            Mouse.RemovePreviewMouseMoveHandler(element, new MouseEventHandler(this.OnPreviewPointerMove));
            Stylus.RemovePreviewStylusMoveHandler(element, new StylusEventHandler(this.OnPreviewPointerMove));
            element.RemoveHandler(UIElement.PreviewTouchMoveEvent, new EventHandler<TouchEventArgs>(this.OnPreviewPointerMove));
        }

        internal void RemovePreviewPointerUpEvent(T element)
        {
            if (element == null)
            {
                return;
            }

            Mouse.RemovePreviewMouseUpHandler(element, new MouseButtonEventHandler(this.OnPreviewPointerUp));
            Stylus.RemovePreviewStylusUpHandler(element, new StylusEventHandler(this.OnPreviewPointerUp));
            element.RemoveHandler(UIElement.PreviewTouchUpEvent, new EventHandler<TouchEventArgs>(this.OnPreviewPointerUp));
        }

        /// <summary>
        /// UIElement, ContentElement and UIElement3D are separate class lines, so at most one
        /// branch runs. Any other DependencyObject gets no handler, and no error is raised.
        /// </summary>
        private void AddHandler(DependencyObject element, RoutedEvent routedEvent, Delegate handler, bool handledEventsToo = false)
        {
            if (element is UIElement uiElement)
            {
                uiElement.AddHandler(routedEvent, handler, handledEventsToo);
            }

            if (element is ContentElement contentElement)
            {
                contentElement.AddHandler(routedEvent, handler, handledEventsToo);
            }

            if (element is UIElement3D uiElement3D)
            {
                uiElement3D.AddHandler(routedEvent, handler, handledEventsToo);
            }

        }

        /// <summary>
        /// Uses the same type dispatch as AddHandler, so it removes from whichever of the three
        /// element kinds the object is.
        /// </summary>
        private void RemoveHandler(DependencyObject d, RoutedEvent routedEvent, Delegate handler)
        {
            if (d is UIElement uiElement)
            {
                uiElement.RemoveHandler(routedEvent, handler);
            }

            if (d is ContentElement contentElement)
            {
                contentElement.RemoveHandler(routedEvent, handler);
            }

            if (d is UIElement3D uiElement3D)
            {
                uiElement3D.RemoveHandler(routedEvent, handler);
            }
        }

        /// <summary>  
        /// 在元素上按下左键  
        /// </summary>  
        /// <param name="sender"></param>  
        /// <param name="e"></param>  
        internal void OnPointerDragStarted(object sender, InputEventArgs e)
        {
            // Mouse events promoted from stylus or touch are dropped, because those contacts
            // already arrive through their own StylusDown or TouchDown events.
            if (IsFromTouch(e))
            {
                return;
            }

            // The sender must be both an IInputElement, to raise events, and a DependencyObject,
            // to hold the attached drag state. Otherwise nothing happens.
            var uiElement = sender as IInputElement;
            var dependencyObject = sender as DependencyObject;
            if (uiElement == null)
            {
                return;
            }

            if (dependencyObject == null)
            {
                return;
            }

            // The metadata default is false, so the unboxing cast is never given null.
            var value4 = (bool)dependencyObject.GetValue(PointerInput3<T>.IsDragingProperty);


            // 注意这里必须要设成true   
            // 如果是false 的话, 发现不是按在activeDragArea上面的话  
            // 它的mouse事件会被执行多次  
            if (this.HandleOrignalArgs)
            {
                e.Handled = true;
            }



            // 如果是按压的话, 只触发一次, 这时按下左键   
            if (value4)
            {
                // A second press while a drag is active, or a second registration of this same
                // handler, stops here until completion clears the flag.
                return;
            }


            // The flag is set before the start event is raised, so any down that re-enters from a
            // handler returns early above.
            dependencyObject.SetValue(PointerInput3<T>.IsDragingProperty, true);
            var value2 = ((DeviceEventArgs)e).GetPosition((IInputElement)sender);

            // Stored as the fixed origin that every later delta is measured from.
            dependencyObject.SetValue(PointerInput3<T>.PositionProperty, value2);


            // A drag start has no movement yet, so both offsets are 0 and the old and new
            // positions are the same point.
            var value3 = new DeviceDragEventArgs(e, 0, 0)
            {
                RoutedEvent = PointerInput3<T>.PointerDragStartedEvent,
                OldPosition = value2,
                NewPosition = value2,
                Source = e.OriginalSource
            };

            // The id comes from the start event's own args, so delta and completion can match
            // events from the same device.
            dependencyObject.SetValue(PointerInput3<T>.PointerIDProperty, value3.DeviceId);

            // Raised before capture, so start handlers run before mouse input is redirected to
            // Element.
            uiElement.RaiseEvent(value3);

            // 捕捉设备
            CaptureDevice();


            // 下面是执行 鼠标离开控件的事件   
            uiElement.LostMouseCapture -= this.DragedLostCapture;
            // LostMouseCapture and LostStylusCapture are declared on IInputElement, so they can be
            // subscribed through the interface.
            uiElement.LostMouseCapture += this.DragedLostCapture;
            // Losing capture mid-drag ends the drag through a synthetic up event. Each handler is
            // removed before it is added, so repeated drag starts keep one subscription.
            uiElement.LostStylusCapture -= this.DragedLostCapture;
            uiElement.LostStylusCapture += this.DragedLostCapture;
            // LostTouchCapture is not part of IInputElement, so the code branches on the concrete
            // element type.
            if (uiElement is UIElement element)
            {
                element.LostTouchCapture -= this.DragedLostCapture;
                element.LostTouchCapture += this.DragedLostCapture;
            }
            else if (uiElement is UIElement3D element3D)
            {
                element3D.LostTouchCapture -= this.DragedLostCapture;
                element3D.LostTouchCapture += this.DragedLostCapture;
            }
            else if (uiElement is ContentElement contentElement)
            {
                contentElement.LostTouchCapture -= this.DragedLostCapture;
                contentElement.LostTouchCapture += this.DragedLostCapture;
            }
        }
        // 按下鼠标离开之后执行  
        private void DragedLostCapture(object sender, InputEventArgs e)
        {

            // This is the same sender check used by the drag handlers.
            var uiElement = sender as IInputElement;
            var dependencyObject = sender as DependencyObject;
            if (uiElement == null)
            {
                return;
            }

            if (dependencyObject == null)
            {
                return;
            }

            // 判断是否按下左键  
            var value4 = false;
            // Defends against a value that is not a bool before unboxing it.
            if (dependencyObject.GetValue(PointerInput3<T>.IsDragingProperty) is bool)
            {
                value4 = (bool)dependencyObject.GetValue(PointerInput3<T>.IsDragingProperty);
            }


            // 如果没有按下 直接返回  
            if (!value4)
            {
                // Completion clears IsDraging before it releases capture. The lost-capture event
                // caused by that release therefore returns here and does not end the drag a second
                // time.
                return;
            }


            // The original event's device kind decides which synthetic up event is raised.
            var deviceEventArgs = new DeviceEventArgs(e);
            if (deviceEventArgs.DeviceType == DeviceType.Mouse)
            {
                var mouseEventArgs = (MouseEventArgs)e;
                // A left-button MouseUp raised on the element reaches OnPointerDragCompleted, and
                // any other MouseUp handlers, which ends the drag with the current position.
                var args = new MouseButtonEventArgs(mouseEventArgs.MouseDevice, e.Timestamp, MouseButton.Left)
                {
                    RoutedEvent = UIElement.MouseUpEvent
                };
                uiElement.RaiseEvent(args);
            }
            else if (deviceEventArgs.DeviceType == DeviceType.Stylus)
            {
                var args = (StylusEventArgs)e;
                var stylusEventArgs = new StylusEventArgs(args.StylusDevice, e.Timestamp)
                {
                    RoutedEvent = UIElement.StylusUpEvent
                };
                uiElement.RaiseEvent(stylusEventArgs);
            }
            else
            {
                // Every case that is neither mouse nor stylus is treated as touch, and the
                // unchecked cast assumes the args are TouchEventArgs.
                var args = (TouchEventArgs)e;
                var touchEventArgs = new TouchEventArgs(args.TouchDevice, e.Timestamp)
                {
                    RoutedEvent = UIElement.TouchUpEvent
                };
                uiElement.RaiseEvent(touchEventArgs);
            }
        }
        /// <summary>  
        /// 元素上按下左键并拖动  
        /// </summary>  
        /// <param name="sender"></param>  
        /// <param name="e"></param>  
        internal void OnPointerDragDelta(object sender, InputEventArgs e)
        {
            if (IsFromTouch(e))
            {
                return;
            }

            var uiElement = sender as IInputElement;
            var dependencyObject = sender as DependencyObject;
            if (uiElement == null)
            {
                return;
            }

            if (dependencyObject == null)
            {
                return;
            }

            // The attached value is checked to be a bool before it is unboxed, so isDraging is
            // false when the value is not a bool.
            var value2 = dependencyObject.GetValue(PointerInput3<T>.IsDragingProperty) is bool;
            var isDraging = value2 && (bool)dependencyObject.GetValue(PointerInput3<T>.IsDragingProperty);

            var deviceEventArgs = (DeviceEventArgs)e;
            // Moves without a pressed device, or moves outside a drag, are ignored and left
            // unhandled.
            if (deviceEventArgs.DeviceState != DeviceState.Pressed || !isDraging)
            {
                return;
            }

            // The event is marked handled before the device check, so while a drag is active,
            // pressed moves from other devices are marked handled too.
            if (this.HandleOrignalArgs)
            {
                e.Handled = true;
            }

            // Only the device that started the drag produces deltas.
            if ((int)dependencyObject.GetValue(PointerInput3<T>.PointerIDProperty) != deviceEventArgs.DeviceId)
            {
                return;
            }

            var value = deviceEventArgs.GetPosition((IInputElement)sender);

            // This is the drag-start point, not the previous move.
            var value3 = (Point)dependencyObject.GetValue(PointerInput3<T>.PositionProperty);


            // The offset is the total movement since drag start. A start at (100,50) and a current
            // point of (130,40) give an offset of (30,-10).
            var vector = value - value3;
            var args = new DeviceDragEventArgs(e, vector.X, vector.Y)
            {
                RoutedEvent = PointerInput3<T>.PointerDragDeltaEvent,

                OldPosition = value3,
                NewPosition = value,
                Source = e.OriginalSource
            };


            uiElement.RaiseEvent(args);
        }
        /// <summary>  
        /// mouse left up  
        /// </summary>  
        /// <param name="sender"></param>  
        /// <param name="e"></param>  
        internal void OnPointerDragCompleted(object sender, InputEventArgs e)
        {
            // Promoted mouse ups are dropped, matching drag start and drag delta.
            if (IsFromTouch(e))
            {
                return;
            }

            var uiElement = sender as IInputElement;
            var dependencyObject = sender as DependencyObject;
            if (uiElement == null)
            {
                return;
            }

            if (dependencyObject == null)
            {
                return;
            }

            // The release point relative to the sender, reported as both the old and the new
            // position.
            var value = ((DeviceEventArgs)e).GetPosition((IInputElement)sender);

            var dragCompletedEventArgs = new DeviceDragEventArgs(e, 0, 0)
            {
                RoutedEvent = PointerInput3<T>.PointerDragCompletedEvent,

                OldPosition = value,
                NewPosition = value,
                Source = e.OriginalSource
            };

            // 下面的判断确保只相应同一次up操作  
            if ((int)dependencyObject.GetValue(PointerInput3<T>.PointerIDProperty) != dragCompletedEventArgs.DeviceId)
            {
                // Ups from other devices, and duplicate ups after the id was reset to 0, end here.
                return;
            }

            //  注意这里必须放在前面, 因为当ondragcompleted 之后还要增加一次down时，判断必须为false  
            // 如果放在raiseevent(ondragcompleted) 的后面的话  
            // 这样, 如果你ondragcompleted(event)中用了messagebox的话, 相应这个事件的时候   
            // 这个值一直都没有得到改变  
            dependencyObject.SetValue(PointerInput3<T>.IsDragingProperty, false);
            // Position is left at the release point, and the next drag start overwrites it.
            dependencyObject.SetValue(PointerInput3<T>.PositionProperty, value);
            dependencyObject.SetValue(PointerInput3<T>.PointerIDProperty, 0);
            // Capture is released after this event is raised, so completion handlers still run
            // while capture is held.
            uiElement.RaiseEvent(dragCompletedEventArgs);

            // 失去 鼠标捕捉 释放设备  
            ReleaseDeviceCapture();
        }



        /// <summary>
        /// PointerDoubleTap is raised only when a second tap passes the timing and distance tests.
        /// </summary>
        internal void OnPointerTouchDown(object sender, InputEventArgs e)
        {
            // Promoted mouse downs and stylus downs from a touch digitizer are skipped. That
            // contact is counted once, through its TouchDown event.
            if (IsFromTouch(e) || (e is StylusEventArgs stylusArgs && stylusArgs.StylusDevice?.TabletDevice?.Type == TabletDeviceType.Touch))
            {
                return;
            }

            // The position is taken relative to the sender.
            this._currentPoint = new DeviceEventArgs(e).GetPosition((IInputElement)sender);
            // The first tap starts the timer and becomes the reference point, and nothing is
            // raised yet.
            if (this._clickCount == 0)
            {
                this.ClickWatch.Restart();
                this._clickCount++;
                this._lastPoint = this._currentPoint;
                return;
            }

            if (this._clickCount != 1)
            {
                this._lastPoint = this._currentPoint;
            }

            // The limit is the diagonal of the system double-click rectangle. A 4×4 rectangle, for
            // example, allows sqrt(32), about 5.66 units, and the system double-click time is the
            // time limit.
            var elapsed = this.ClickWatch.Elapsed;
            var length = (this._currentPoint - this._lastPoint).Length;
            var doubleClickSize = System.Windows.Forms.SystemInformation.DoubleClickSize;
            var num = Math.Sqrt((double)(doubleClickSize.Width * doubleClickSize.Width + doubleClickSize.Height * doubleClickSize.Height));
            // A pair is rejected if either limit is exceeded, using strict greater-than. A tap
            // exactly on the time or distance limit still counts.
            if (elapsed.TotalMilliseconds > System.Windows.Forms.SystemInformation.DoubleClickTime || length > num)
            {
                // A rejected tap becomes the new first tap. The count stays at 1, so only the time
                // and position are reset.
                this.ClickWatch.Restart();
                this._lastPoint = this._currentPoint;
                return;
            }

            // Resetting the count makes a third tap start a new pair, so a triple tap does not
            // raise two double taps.
            this._clickCount = 0;
            this.RaisePointerEvent(sender, e, PointerInput3<T>.PointerDoubleTapEvent);
        }


        private void OnPointerMove(object sender, InputEventArgs e)
        {

            if (IsFromTouch(e))
            {
                return;
            }

            RoutedEvent routedEvent = PointerMoveEvent;
            RaisePointerEvent(sender, e, routedEvent);
            // The custom event is raised before the original is marked handled.
            if (HandleOrignalArgs)
            {
                e.Handled = true;
            }
        }

        private void OnPointerUp(object sender, InputEventArgs e)
        {
            if (IsFromTouch(e))
            {
                return;
            }

            // PointerUp is raised first, and click detection follows.
            RoutedEvent routedEvent = PointerUpEvent;
            RaisePointerEvent(sender, e, routedEvent);
            // No down is pending, for example because the press began outside this element or a
            // click was already raised for it.
            if (this._deviceId == null)
            {
                return;
            }

            // Cleared before the distance test, so a down that is followed by a long drag never
            // produces a later click.
            this._deviceId = null;

            // Both positions are relative to Element. A down at (10,10) and an up at (11,11) are
            // about 1.41 units apart.
            var length = (this._position - this.GetPosition(e)).Length;
            var tolerance = this.GetTolerance(e);
            // The comparison is strict less-than. With a tolerance of 2.0, a distance of 1.41 is a
            // click and a distance of exactly 2.0 is not.
            if (length < tolerance)
            {
                // Raised on Element rather than the sender. PointerClick uses Direct routing, so
                // only handlers on Element see it.
                RaisePointerEvent(Element, e, PointerClickEvent);
            }
        }

        private void OnPointerDown(object sender, InputEventArgs e)
        {
            if (IsFromTouch(e))
            {
                return;
            }

            RoutedEvent routedEvent = PointerDownEvent;
            // The device id and start position are recorded before PointerDown is raised, so they
            // are in place when its handlers run.
            this._deviceId = this.GetDeviceId(e);
            this._position = this.GetPosition(e);
            RaisePointerEvent(sender, e, routedEvent);
        }


        /// <summary>
        /// A mouse gets the fixed id and a touch device gets its own Id. Any other args throw
        /// ArgumentException, which matches OnPointerDown being hooked only to mouse and touch.
        /// </summary>
        private int GetDeviceId(InputEventArgs originalArgs)
        {
            if (originalArgs is MouseEventArgs)
            {
                return MouseDeviceId;
            }

            if (!(originalArgs is TouchEventArgs touchArgs))
            {
                throw new ArgumentException("自定的 InputEventArgs 无法获得 id，所以这里异常");
            }

            return touchArgs.TouchDevice.Id;
        }

        /// <summary>
        /// Args that are neither mouse nor stylus fall through to the touch tolerance.
        /// </summary>
        private double GetTolerance(InputEventArgs originalArgs)
        {
            if (originalArgs is MouseEventArgs)
            {
                return _tolerance.Mouse;
            }

            if (originalArgs is StylusEventArgs)
            {
                return _tolerance.Stylus;
            }

            return _tolerance.Touch;
        }

        /// <summary>
        /// Positions are taken relative to Element, not the sender, so the down and up points share
        /// one coordinate space. Other args throw ArgumentException.
        /// </summary>
        private Point GetPosition(InputEventArgs originalArgs)
        {
            if (originalArgs is MouseEventArgs mouseArgs)
            {
                return mouseArgs.GetPosition(Element);
            }

            if (originalArgs is StylusEventArgs stylusArgs)
            {
                return stylusArgs.GetPosition(Element);
            }
            if (originalArgs is TouchEventArgs touchArgs)
            {
                return touchArgs.GetTouchPoint(Element).Position;
            }

            throw new ArgumentException("自定的 InputEventArgs 无法获得 点击，所以这里异常");
        }

        private void OnPreviewPointerDown(object sender, InputEventArgs e)
        {
            if (IsFromTouch(e))
            {
                return;
            }

            // Raises the tunneling custom event on the sender, then marks the original handled if
            // HandleOrignalArgs is set.
            RoutedEvent routedEvent = PreviewPointerDownEvent;
            RaisePointerEvent(sender, e, routedEvent);
            if (HandleOrignalArgs)
            {
                e.Handled = true;
            }
        }

        private void OnPreviewPointerMove(object sender, InputEventArgs e)
        {
            if (IsFromTouch(e))
            {
                return;
            }

            RoutedEvent routedEvent = PreviewPointerMoveEvent;
            RaisePointerEvent(sender, e, routedEvent);
            if (HandleOrignalArgs)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Unlike preview down and preview move, this handler never marks the original event
        /// handled.
        /// </summary>
        private void OnPreviewPointerUp(object sender, InputEventArgs e)
        {
            if (IsFromTouch(e))
            {
                return;
            }

            RoutedEvent routedEvent = PreviewPointerUpEvent;
            RaisePointerEvent(sender, e, routedEvent);
        }

        /// <summary>
        /// A MouseEventArgs with a non-null StylusDevice was promoted from stylus or touch input.
        /// Every args that is not mouse counts as not promoted.
        /// </summary>
        private bool IsFromTouch(InputEventArgs e)
        {
            var value = e as MouseEventArgs;
            if (value == null)
            {
                return false;
            }

            return value.StylusDevice != null;
        }

        /// <summary>
        /// Wraps the original args in a DeviceEventArgs, keeps OriginalSource as the source, and
        /// raises the event on the sender. Each event travels by the routing strategy it was
        /// registered with.
        /// </summary>
        private void RaisePointerEvent(object sender, InputEventArgs e, RoutedEvent routedEvent)
        {
            var uiElement = sender as IInputElement;
            var dependencyObject = sender as DependencyObject;
            if (uiElement == null || dependencyObject == null)
            {
                return;
            }

            // A sender that cannot both raise events and hold dependency values is ignored.
            var deviceEventArgs = new DeviceEventArgs(e)
            {
                RoutedEvent = routedEvent,
                Source = e.OriginalSource
            };

            deviceEventArgs.VirtualType = VirtualDeviceType.LostCapture;
            uiElement.RaiseEvent(deviceEventArgs);
        }

        /// <summary>
        /// Captures only the mouse on Element, so moves and the release outside its bounds still
        /// reach it during a drag.
        /// </summary>
        private void CaptureDevice(TouchDevice device = null)
        {
            Element.CaptureMouse();
        }

        private void ReleaseDeviceCapture(TouchDevice device = null)
        {
            // 鼠标和铅笔都肯定要释放  
            Element.ReleaseMouseCapture();
            Element.ReleaseStylusCapture();
            // A touch device is released only when one is passed in.
            if (device != null)
            {
                device.Capture(null);
            }
        }

        /// <summary>
        /// Reports only stylus capture on Element. Mouse capture is not checked.
        /// </summary>
        public bool IsDeviceCaptured()
        {
            return Element.IsStylusCaptured;

        }

    }
}
