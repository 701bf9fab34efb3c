/*
 * Per-element drag recognizer for mouse and stylus. An instance wraps one element, and its
 * Add...Handler methods hook the element's raw down, move and up events and turn them into Direct
 * PointerDragStarted, PointerDragDelta and PointerDragCompleted events carrying
 * DeviceDragEventArgs. The drag state (flag, start point, device id) lives in attached properties
 * on the sender, so a down must start the drag before moves and the up take effect. The down
 * captures mouse and stylus and the up releases them, while a capture lost mid-drag is turned into
 * a synthetic up. The three drag handlers ignore touch args.
 */
using System;
using System.Windows;
using System.Windows.Input;
using BaseCore.Enums;

namespace MathematicalTools.Windows.Input
{
    /// <typeparam name="T">只可以是UIElement、UIElement3D和ContentElement类型</typeparam>
    public class PointerInput3<T> where T : DependencyObject, IInputElement
    {
        #region 事件声明
        /// <summary>
        /// Direct events are raised on the element that owns the drag and are not routed to its
        /// ancestors.
        /// </summary>
        public readonly static RoutedEvent PointerClickEvent;
        public readonly static RoutedEvent PointerDragStartedEvent;

        /// <summary>
        /// 将在开始拖曳、拖曳中和结束拖曳时触发
        /// </summary>
        public readonly static RoutedEvent PointerDragDeltaEvent;
        public readonly static RoutedEvent PointerDragCompletedEvent;
        #endregion
        #region 附加属性声明

        /// <summary>
        /// These private attached properties hold the drag start point, whether a drag is running
        /// and which device id owns it. They are stored on the element that got the raw input and
        /// persist between the separate down, move and up callbacks.
        /// </summary>
        private static readonly DependencyProperty PositionProperty;

        private static readonly DependencyProperty IsDragingProperty;
        private static readonly DependencyProperty PointerIDProperty;

        public readonly static RoutedEvent PointerDownEvent;
        public readonly static RoutedEvent PointerDoubleTapEvent;
        public readonly static RoutedEvent PointerMoveEvent;

        public readonly static RoutedEvent PointerUpEvent;
        public readonly static RoutedEvent PreviewPointerDownEvent;
        public readonly static RoutedEvent PreviewPointerMoveEvent;
        public readonly static RoutedEvent PreviewPointerUpEvent;

        private static readonly DependencyPropertyKey DeviceActionsPropertyKey;
        //只读依赖属性
        public static readonly DependencyProperty PointerActionsProperty;

        /// <summary>
        /// This is the element wired by the public Add methods and the one captured and released,
        /// whereas the raw handlers read their state from the sender.
        /// </summary>
        private T Element { get; }

        /// <summary>
        /// When true, the start handler and the delta handler (once its drag and pressed-state
        /// checks pass) mark the raw args handled, so later handlers registered without
        /// handledEventsToo skip them. The completion handler never marks them.
        /// </summary>
        public bool HandleOrignalArgs { get; set; }
        #endregion

        public PointerInput3(T element)
        {
            this.Element = element;
        }

        /// <summary>
        /// The static constructor runs once per closed type T, so each T gets its own routed events
        /// and attached properties owned by PointerInput3&lt;T&gt;. Event names can repeat because
        /// the owner type differs.
        /// </summary>
        static PointerInput3()
        {
            PointerClickEvent = EventManager.RegisterRoutedEvent("PointerClick",
                RoutingStrategy.Direct, typeof(DeviceEventHandler), typeof(PointerInput3<T>));
            PointerDragStartedEvent = EventManager.RegisterRoutedEvent("PointerDragStarted",
                RoutingStrategy.Direct, typeof(DeviceDragEventHandler), typeof(PointerInput3<T>));
            PointerDragDeltaEvent = EventManager.RegisterRoutedEvent("PointerDragDelta",
                RoutingStrategy.Direct, typeof(DeviceDragEventHandler), typeof(PointerInput3<T>));
            PointerDragCompletedEvent = EventManager.RegisterRoutedEvent("PointerDragCompleted",
                RoutingStrategy.Direct, typeof(DeviceDragEventHandler), typeof(PointerInput3<T>));


            // Defaults give a (0, 0) start point, no drag and pointer id 0, and completion writes
            // id 0 back.
            PositionProperty = DependencyProperty.RegisterAttached("Position", typeof(Point), typeof(PointerInput3<T>),
                new PropertyMetadata(default(Point)));
            IsDragingProperty = DependencyProperty.RegisterAttached("IsDraging", typeof(bool), typeof(PointerInput3<T>),
                new PropertyMetadata(false));
            PointerIDProperty = DependencyProperty.RegisterAttached("PointerID", typeof(int), typeof(PointerInput3<T>),
                new PropertyMetadata(0));


            PointerDownEvent = EventManager.RegisterRoutedEvent(
                "PointerDown",
                RoutingStrategy.Bubble,
                typeof(DeviceEventHandler), typeof(PointerInput3<T>));

            PointerDoubleTapEvent = EventManager.RegisterRoutedEvent(
                "PointerDoubleTap",
                RoutingStrategy.Bubble,
                typeof(DeviceEventHandler), typeof(PointerInput3<T>));

            PointerMoveEvent = EventManager.RegisterRoutedEvent(
                "PointerMove",
                RoutingStrategy.Bubble,
                typeof(DeviceEventHandler), typeof(PointerInput3<T>));

            PointerUpEvent = EventManager.RegisterRoutedEvent(
                "PointerUp",
                RoutingStrategy.Bubble,
                typeof(DeviceEventHandler), typeof(PointerInput3<T>));

            PreviewPointerDownEvent = EventManager.RegisterRoutedEvent(
                "PreviewPointerDown",
                RoutingStrategy.Tunnel,
                typeof(DeviceEventHandler), typeof(PointerInput3<T>));

            PreviewPointerMoveEvent = EventManager.RegisterRoutedEvent(
                "PreviewPointerMove",
                RoutingStrategy.Tunnel,
                typeof(DeviceEventHandler), typeof(PointerInput3<T>));

            PreviewPointerUpEvent = EventManager.RegisterRoutedEvent(
                "PreviewPointerUp",
                RoutingStrategy.Tunnel,
                typeof(DeviceEventHandler), typeof(PointerInput3<T>)
            );
            // Only holders of the private key can set this read-only attached property, and with
            // no metadata its default is null.
            DeviceActionsPropertyKey = DependencyProperty.RegisterAttachedReadOnly("DeviceActionsInternal", typeof(DeviceActionCollection), typeof(PointerInput3<T>), null);
            PointerActionsProperty = DeviceActionsPropertyKey.DependencyProperty;

        }


        /// <summary>
        /// Hooks the down events of all three devices. Because handledEventsToo is false, a down
        /// already handled by an earlier handler never reaches the drag code.
        /// </summary>
        internal void AddPointerDragStartedEvent(T uiElement)
        {
            if (uiElement == null)
                return;

            AddHandler(uiElement, UIElement.MouseDownEvent, new MouseButtonEventHandler(OnPointerDragStarted), false);
            AddHandler(uiElement, UIElement.StylusDownEvent, new StylusDownEventHandler(OnPointerDragStarted), false);
            AddHandler(uiElement, UIElement.TouchDownEvent, new EventHandler<TouchEventArgs>(OnPointerDragStarted), false);

        }

        internal void AddPointerDragDeltaEvent(T uiElement)
        {
            if (uiElement == null)
                return;
            // Removing the handlers first keeps a repeated call from adding the move handlers
            // twice. Removal matches delegates by target and method, so the fresh instances still
            // remove the earlier ones.
            uiElement.RemoveHandler(UIElement.MouseMoveEvent, new MouseEventHandler(OnPointerDragDelta));
            uiElement.RemoveHandler(UIElement.StylusMoveEvent, new StylusEventHandler(OnPointerDragDelta));
            uiElement.RemoveHandler(UIElement.TouchMoveEvent, new System.EventHandler<TouchEventArgs>(OnPointerDragDelta));
            AddHandler(uiElement, UIElement.MouseMoveEvent, new MouseEventHandler(OnPointerDragDelta), false);
            AddHandler(uiElement, UIElement.StylusMoveEvent, new StylusEventHandler(OnPointerDragDelta), false);
            AddHandler(uiElement, UIElement.TouchMoveEvent, new System.EventHandler<TouchEventArgs>(OnPointerDragDelta), false);
        }


        /// <summary>
        /// Hooks the up events of all three devices. The lost-capture path also raises MouseUp or
        /// StylusUp on the element, which reaches these handlers.
        /// </summary>
        internal void AddPointerDragCompletedEvent(T uiElement)
        {
            if (uiElement == null)
                return;

            AddHandler(uiElement, UIElement.MouseUpEvent, new MouseButtonEventHandler(OnPointerDragCompleted), false);
            AddHandler(uiElement, UIElement.StylusUpEvent, new StylusEventHandler(OnPointerDragCompleted), false);
            AddHandler(uiElement, UIElement.TouchUpEvent, new EventHandler<TouchEventArgs>(OnPointerDragCompleted), false);

        }


        /// <summary>
        /// Starts a drag on down: it records the start point and device id on the sender, raises
        /// PointerDragStarted, captures mouse and stylus on Element, and watches for lost capture.
        /// A second down while the flag is set only gets marked handled (if enabled) and is
        /// otherwise ignored.
        /// </summary>
        internal void OnPointerDragStarted(object sender, InputEventArgs e)
        {
            // Touch args are dropped at once, so only mouse and stylus drive a drag here.
            if (IsFromTouch(e))
                return;

            var element = sender as IInputElement;
            var dependencyObject = sender as DependencyObject;

            if (element == null)
                return;
            if (dependencyObject == null)
                return;

            var isDraging = (bool)dependencyObject.GetValue(IsDragingProperty);
            if (HandleOrignalArgs)
            {
                e.Handled = true;
            }
            if (isDraging)
            {
                return;
            }
            else
            {
                //标记Draging开始
                dependencyObject.SetValue(IsDragingProperty, true);

                //记录拖曳开始的位置
                var point = ((DeviceEventArgs)e).GetPosition((IInputElement)sender);
                // The start point is relative to the sender. Moves never overwrite it, so every
                // delta is measured from here until completion stores the end point.
                dependencyObject.SetValue(PositionProperty, point);

                //触发拖曳开始事件
                var arg = new DeviceDragEventArgs(e, 0, 0)
                {
                    RoutedEvent = PointerDragStartedEvent,
                    OldPosition = point,
                    NewPosition = point,
                    Source = e.OriginalSource
                };
                // The id stored here (-1 for the mouse, or the stylus id) is what delta and
                // completion compare against, so another device cannot move or end this drag.
                dependencyObject.SetValue(PointerIDProperty, arg.DeviceId);
                element.RaiseEvent(arg);

                //捕获设备
                CaptureDevice();
                //处理丢失捕获
                element.LostMouseCapture -= DragedLostCapture;
                element.LostMouseCapture += DragedLostCapture;
                element.LostStylusCapture -= DragedLostCapture;
                element.LostStylusCapture += DragedLostCapture;
                // LostTouchCapture is declared on each concrete element type rather than on
                // IInputElement, so it is subscribed through casts. As with the mouse and stylus
                // events, -= before += keeps a single subscription when drags start repeatedly.
                if (element is UIElement)
                {
                    ((UIElement)element).LostTouchCapture -= DragedLostCapture;
                    ((UIElement)element).LostTouchCapture += DragedLostCapture;
                }
                else if (element is UIElement3D)
                {
                    ((UIElement3D)element).LostTouchCapture -= DragedLostCapture;
                    ((UIElement3D)element).LostTouchCapture += DragedLostCapture;
                }
                else if (element is ContentElement)
                {
                    ((ContentElement)element).LostTouchCapture -= DragedLostCapture;
                    ((ContentElement)element).LostTouchCapture += DragedLostCapture;
                }
            }



        }

        /// <summary>
        /// Raises PointerDragDelta on a move only while the sender is dragging, the device reads as
        /// DeviceState.按下 and its id matches the stored one. Because the stored position is the
        /// start point, the change is cumulative: a start at (10,10) with moves to (15,12) and then
        /// (20,20) gives changes of (5,2) and then (10,10), with OldPosition at (10,10) both times.
        /// </summary>
        internal void OnPointerDragDelta(object sender, InputEventArgs e)
        {
            if (IsFromTouch(e))
                return;

            var element = sender as IInputElement;
            var dependencyObject = sender as DependencyObject;

            if (element == null)
                return;
            if (dependencyObject == null)
                return;

            var isDraging = dependencyObject.GetValue(IsDragingProperty) is bool && (bool)dependencyObject.GetValue(IsDragingProperty);
            var deviceArgs = (DeviceEventArgs)e;
            // For the mouse this requires the left button to be down, while stylus args always
            // read as DeviceState.按下.
            if (deviceArgs.DeviceState != DeviceState.按下 || !isDraging)
            {
                return;
            }
            if (HandleOrignalArgs)
            {
                e.Handled = true;
            }
            // The id check comes after the args are marked handled, so a move from another device
            // during a drag can still be marked handled while raising nothing.
            if ((int)dependencyObject.GetValue(PointerIDProperty) != deviceArgs.DeviceId) return;


            var p = deviceArgs.GetPosition((IInputElement)sender);

            var oldP = (Point)dependencyObject.GetValue(PositionProperty);

            var vector = p - oldP;
            var arg = new DeviceDragEventArgs(e, vector.X, vector.Y)
            {
                RoutedEvent = PointerDragDeltaEvent,
                OldPosition = oldP,
                NewPosition = p,
                Source = e.OriginalSource
            };
            element.RaiseEvent(arg);
        }

        /// <summary>
        /// Ends a drag on up when the device id matches the stored one. It clears the flag, stores
        /// the end point, resets the id to 0, raises PointerDragCompleted with zero change and both
        /// positions at the end point, and then releases capture.
        /// </summary>
        internal void OnPointerDragCompleted(object sender, InputEventArgs e)
        {
            if (IsFromTouch(e))
                return;

            var element = sender as IInputElement;
            var dependencyObject = sender as DependencyObject;

            if (element == null)
                return;
            if (dependencyObject == null)
                return;

            //触发拖曳结束事件
            var p = ((DeviceEventArgs)e).GetPosition((IInputElement)sender);
            // The args are built before the id check because DeviceId is read from them.
            var arg = new DeviceDragEventArgs(e, 0, 0)
            {
                RoutedEvent = PointerDragCompletedEvent,
                OldPosition = p,
                NewPosition = p,
                Source = e.OriginalSource

            };
            if ((int)dependencyObject.GetValue(PointerIDProperty) != arg.DeviceId) return;

            // The state is cleared before capture is released, so the lost-capture event that the
            // release raises finds no drag and does not raise another up.
            dependencyObject.SetValue(IsDragingProperty, false);
            dependencyObject.SetValue(PositionProperty, p);
            dependencyObject.SetValue(PointerIDProperty, 0);
            element.RaiseEvent(arg);

            ReleaseDeviceCapture();
        }


        /// <summary>
        /// Registers the down and up listeners, so the drag flag set on press is cleared on release.
        /// </summary>
        public void AddPointerDragStartedHandler(DeviceDragEventHandler handler)
        {
            var uiElement = Element;
            if (uiElement == null)
                return;
            if (handler != null)
            {
                AddPointerDragStartedEvent(Element);
                AddPointerDragCompletedEvent(Element);
                uiElement.AddHandler(PointerDragStartedEvent,
              handler);
            }
        }

        /// <summary>
        /// A delta can only fire between a down that sets the flag and an up that clears it, so all
        /// three sets of raw listeners are hooked here.
        /// </summary>
        public void AddPointerDragDeltaHandler(DeviceDragEventHandler handler)
        {
            var uiElement = Element;
            if (uiElement == null)
                return;
            if (handler != null)
            {
                AddPointerDragStartedEvent(uiElement);
                AddPointerDragDeltaEvent(uiElement);
                AddPointerDragCompletedEvent(uiElement);
                uiElement.AddHandler(PointerDragDeltaEvent,
                    handler);
            }

        }

        /// <summary>
        /// Hooks only the up listeners. Completion still raises its event only when the up device's
        /// id matches the id stored by the down listener.
        /// </summary>
        public void AddPointerDragCompletedHandler(DeviceDragEventHandler handler)
        {
            var uiElement = Element;
            if (uiElement == null)
                return;
            if (handler != null)
            {
                AddPointerDragCompletedEvent(Element);
                uiElement.AddHandler(PointerDragCompletedEvent,
                    handler);
            }
        }


        /// <summary>
        /// Forwards the call to whichever of the three element bases d derives from. These bases do
        /// not share the AddHandler overload that takes handledEventsToo through a common
        /// interface, which is why the type tests are needed.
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

            if (d is UIElement3D element3D)
            {
                element3D.AddHandler(routedEvent, handler, handledEventsToo);
            }
        }

        /// <summary>
        /// Turns a capture lost during a drag into a synthetic up event raised on the sender, so
        /// the up listeners end the drag as they would for a real release. When no drag is running
        /// it does nothing.
        /// </summary>
        private void DragedLostCapture(object sender, InputEventArgs e)
        {
            var element = sender as IInputElement;
            var dependencyObject = sender as DependencyObject;
            if (element == null)
                return;

            if (dependencyObject == null)
                return;


            var isDraging = dependencyObject.GetValue(IsDragingProperty) is bool ? (bool)dependencyObject.GetValue(IsDragingProperty) : false;

            if (!isDraging) return;
            var deviceArgs = new DeviceEventArgs(e);
            if (deviceArgs.DeviceType == DeviceType.鼠标)
            {
                var mouseEventArgs = (MouseEventArgs)e;
                // The synthetic left-button MouseUp reuses the mouse device and the timestamp of
                // the lost-capture args.
                var arg = new MouseButtonEventArgs(mouseEventArgs.MouseDevice, e.Timestamp,
                        MouseButton.Left)
                {
                    RoutedEvent = UIElement.MouseUpEvent
                };
                element.RaiseEvent(arg);
            }
            else if (deviceArgs.DeviceType == DeviceType.笔)
            {
                var stylusEventArgs = (StylusEventArgs)e;
                var arg = new StylusEventArgs(stylusEventArgs.StylusDevice, e.Timestamp)
                {
                    RoutedEvent = UIElement.StylusUpEvent
                };
                element.RaiseEvent(arg);
            }
            else
            {
                // Any input that is neither mouse nor stylus falls through here and is cast as
                // touch.
                var touchEventArgs = (TouchEventArgs)e;

                var arg = new TouchEventArgs(touchEventArgs.TouchDevice, e.Timestamp)
                {
                    RoutedEvent = UIElement.TouchUpEvent
                };
                element.RaiseEvent(arg);
            }
        }

        /// <summary>
        /// True only for TouchEventArgs that carry a touch device.
        /// </summary>
        private bool IsFromTouch(InputEventArgs e)
        {
            var touchEventArgs = e as TouchEventArgs;

            return touchEventArgs?.TouchDevice != null;
        }

        /// <summary>
        /// With no device passed, as in the drag start, only mouse and stylus are captured on
        /// Element.
        /// </summary>
        private void CaptureDevice(TouchDevice device = null)
        {
            Element.CaptureMouse();
            Element.CaptureStylus();

            if (device != null)
                device.Capture(Element);
        }

        /// <summary>
        /// Releasing capture raises the lost-capture events, which DragedLostCapture ignores once
        /// the drag flag has been cleared.
        /// </summary>
        private void ReleaseDeviceCapture(TouchDevice device = null)
        {
            Element.ReleaseMouseCapture();
            Element.ReleaseStylusCapture();
            if (device != null)
                device.Capture(null);
        }
    }
}
