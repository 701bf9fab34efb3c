/*
 * Turns WPF mouse and stylus down, move and up input into three bubbling routed events that share
 * one handler type. Adding a handler first hooks the element's device events to OnCustomDown,
 * OnCustomMove or OnCustomUp, then attaches the caller's handler to the matching custom event;
 * removing undoes both steps. The device callbacks drop mouse events promoted from a stylus, so
 * pen input is handled once through its stylus event. They pass the rest to RaiseCustomEvent,
 * which wraps the arguments in DeviceEventArgs and raises them from the hooked element.
 */
using JalleRen.Core.Model;
using System.Windows;
using System.Windows.Input;

namespace JalleRen.MivevoEvents
{

    /// <summary>
    /// 自定义路由事件
    /// </summary>
    public static class MivevoCustomEvent
    {
        public static readonly RoutedEvent CustomDownEvent;

        public static readonly RoutedEvent CustomMoveEvent;

        public static readonly RoutedEvent CustomUpEvent;

        /// <summary>
        /// Shared by every element: the arguments of the most recent down that became a CustomDown.
        /// They are used only for a reference comparison, and the field keeps that object alive
        /// until the next down replaces it.
        /// </summary>
        private static InputEventArgs lastDownArgs;


        /// <summary>
        /// A routed event name may be registered only once per owner type, and the static
        /// constructor runs once before any field is used. Bubble strategy means a custom event
        /// raised on an element also reaches handlers on its ancestors.
        /// </summary>
        static MivevoCustomEvent()
        {
            CustomDownEvent = EventManager.RegisterRoutedEvent("CustomDown", RoutingStrategy.Bubble,
                typeof(DeviceEventHandler), typeof(MivevoCustomEvent));

            CustomMoveEvent = EventManager.RegisterRoutedEvent("CustomMove", RoutingStrategy.Bubble,
                typeof(DeviceEventHandler), typeof(MivevoCustomEvent));

            CustomUpEvent = EventManager.RegisterRoutedEvent("CustomUp", RoutingStrategy.Bubble,
                typeof(DeviceEventHandler), typeof(MivevoCustomEvent));
        }


        /// <summary>
        /// 添加鼠标按下、抬起、移动三大事件
        /// </summary>
        /// <param name="element"></param>
        /// <param name="inputDown"></param>
        /// <param name="inputMove"></param>
        /// <param name="inputUp"></param>
        public static void AddDownMoveUpHandler<T>(T element,
            DeviceEventHandler inputDown,
            DeviceEventHandler inputMove,
            DeviceEventHandler inputUp) where T : DependencyObject, IInputElement
        {
            // Each call checks its own handler, so passing null for one of the three skips only
            // that event.
            AddCustomDownHandler(element, inputDown);
            AddCustomMoveHandler(element, inputMove);
            AddCustomUpHandler(element, inputUp);
        }


        /// <summary>
        /// 添加自定义按下事件
        /// </summary>
        /// <param name="element"></param>
        /// <param name="handler"></param>
        public static void AddCustomDownHandler<T>(T element, DeviceEventHandler handler)
            where T : DependencyObject, IInputElement
        {
            // A null element or handler makes the call do nothing; otherwise the device hook is
            // added before the caller's handler is attached.
            if (element != null && handler != null)
            {
                AddCustomDownEvent(element);
                element.AddHandler(CustomDownEvent, handler);
            }
        }

        /// <summary>
        /// 添加按下触发的事件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        internal static void AddCustomDownEvent<T>(T uiElement) where T : DependencyObject, IInputElement
        {
            if (uiElement != null)
            {
                // 鼠标、压感笔事件
                RemoveCustomDownEvent(uiElement);
                // The removal just above keeps the element hooked at most once per device, even
                // when several handlers are added. Both Mouse and Stylus down are hooked because
                // pen input also arrives as a stylus event.
                Mouse.AddMouseDownHandler(uiElement, OnCustomDown);
                Stylus.AddStylusDownHandler(uiElement, OnCustomDown);
            }
        }

        /// <summary>
        /// 按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal static void OnCustomDown(object sender, InputEventArgs e)
        {
            // A MouseDown promoted from a stylus is dropped here. The same press already came in
            // as StylusDown, which passes this test because StylusEventArgs is not MouseEventArgs.
            if (IsFromStylus(e))
                return;
            // The same device event reaching an ancestor that also registered raises nothing more.
            if (ReferenceEquals(e, lastDownArgs))
                return;
            // Example with a child and its parent both hooked: the child records the args and
            // raises CustomDown, and the parent returns on the reference match. The parent's
            // CustomDown handlers still run once, because the child's CustomDown bubbles up to
            // them.
            lastDownArgs = e;

            RaiseCustomEvent(sender, e, CustomDownEvent);
        }


        /// <summary>
        /// 添加自定义移动事件
        /// </summary>
        /// <param name="element"></param>
        /// <param name="handler"></param>
        public static void AddCustomMoveHandler<T>(T element, DeviceEventHandler handler)
            where T : DependencyObject, IInputElement
        {
            // Same pattern as for down: nothing happens on a null element or handler, and the
            // device hook comes first.
            if (element != null && handler != null)
            {
                AddCustomMoveEvent(element);
                element.AddHandler(CustomMoveEvent, handler);
            }
        }


        /// <summary>
        /// 添加移动触发的事件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        internal static void AddCustomMoveEvent<T>(T uiElement) where T : DependencyObject, IInputElement
        {
            if (uiElement != null)
            {
                // 鼠标、压感笔事件
                RemoveCustomMoveEvent(uiElement);
                // The removal just above keeps one OnCustomMove per device on this element,
                // however many move handlers are added.
                Mouse.AddMouseMoveHandler(uiElement, OnCustomMove);
                Stylus.AddStylusMoveHandler(uiElement, OnCustomMove);
            }
        }


        /// <summary>
        /// 移动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal static void OnCustomMove(object sender, InputEventArgs e)
        {
            // 去掉触摸事件
            if (IsFromStylus(e))
                return;

            // Each hooked element on the device event's route raises its own CustomMove; there is
            // no repeat check here like the one for down.
            RaiseCustomEvent(sender, e, CustomMoveEvent);
        }


        /// <summary>
        /// 添加自定义抬起事件
        /// </summary>
        /// <param name="element"></param>
        /// <param name="handler"></param>
        public static void AddCustomUpHandler<T>(T element, DeviceEventHandler handler)
            where T : DependencyObject, IInputElement
        {
            if (element != null && handler != null)
            {
                // Hooks mouse and stylus up on the element before attaching the caller's handler
                // to CustomUp.
                AddCustomUpEvent(element);
                element.AddHandler(CustomUpEvent, handler);
            }
        }


        /// <summary>
        /// 添加抬起触发的事件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        internal static void AddCustomUpEvent<T>(T uiElement) where T : DependencyObject, IInputElement
        {
            if (uiElement != null)
            {
                // 鼠标、压感笔事件
                RemoveCustomUpEvent(uiElement);
                Mouse.AddMouseUpHandler(uiElement, OnCustomUp);
                Stylus.AddStylusUpHandler(uiElement, OnCustomUp);
            }
        }

        /// <summary>
        /// 抬起事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal static void OnCustomUp(object sender, InputEventArgs e)
        {
            // 去掉触摸事件
            if (IsFromStylus(e))
                return;

            // Only stylus and mouse arguments are raised; any other InputEventArgs passed in
            // directly ends here.
            if (!(e is StylusEventArgs) && !(e is MouseEventArgs))
                return;

            RaiseCustomEvent(sender, e, CustomUpEvent);
        }

        /// <summary>
        /// 是否来源于压感笔
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private static bool IsFromStylus(InputEventArgs e)
        {
            // WPF sets StylusDevice on mouse events promoted from pen or touch input, so true
            // means the same action also arrives as a stylus event. Real StylusEventArgs are not
            // MouseEventArgs and give false.
            return (e as MouseEventArgs)?.StylusDevice != null;
        }


        /// <summary>
        /// 触发自定义 Down Move UP 事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <param name="routedEvent"></param>
        public static void RaiseCustomEvent(object sender, InputEventArgs e, RoutedEvent routedEvent)
        {
            // A sender that is not both an IInputElement and a DependencyObject raises nothing.
            if (sender is IInputElement element && sender is DependencyObject)
            {
                // The device arguments are wrapped with the chosen custom routed event, so
                // handlers receive DeviceEventArgs and the bubble starts from the hooked sender.
                DeviceEventArgs deviceEventArgs = new DeviceEventArgs(e)
                {
                    RoutedEvent = routedEvent,
                    Source = e.OriginalSource
                };
                element.RaiseEvent(deviceEventArgs);
            }
        }


        /// <summary>
        /// 移除自定义按下事件
        /// </summary>
        /// <param name="element"></param>
        /// <param name="handler"></param>
        public static void RemoveCustomDownHandler<T>(T element, DeviceEventHandler handler)
            where T : DependencyObject, IInputElement
        {
            // Undoes both halves of AddCustomDownHandler: it unhooks the element's mouse and
            // stylus down, then detaches the caller's handler.
            if (element != null && handler != null)
            {
                RemoveCustomDownEvent(element);
                element.RemoveHandler(CustomDownEvent, handler);
            }
        }

        /// <summary>
        /// 移除触发的按下事件
        /// </summary>
        /// <param name="uiElement"></param>
        /// <typeparam name="T"></typeparam>
        internal static void RemoveCustomDownEvent<T>(T uiElement) where T : DependencyObject, IInputElement
        {
            if (uiElement != null)
            {
                // In WPF, removing a handler that was never added does nothing, which is why the
                // Add methods can call this unconditionally.
                Mouse.RemoveMouseDownHandler(uiElement, OnCustomDown);
                Stylus.RemoveStylusDownHandler(uiElement, OnCustomDown);
            }
        }


        /// <summary>
        /// 移除自定义移动事件
        /// </summary>
        /// <param name="element"></param>
        /// <param name="handler"></param>
        public static void RemoveCustomMoveHandler<T>(T element, DeviceEventHandler handler)
            where T : DependencyObject, IInputElement
        {
            if (element != null && handler != null)
            {
                // Unhooks mouse and stylus move from the element, then detaches the caller's
                // CustomMove handler.
                RemoveCustomMoveEvent(element);
                element.RemoveHandler(CustomMoveEvent, handler);
            }
        }


        /// <summary>
        /// 移除触发的移动事件
        /// </summary>
        /// <param name="uiElement"></param>
        /// <typeparam name="T"></typeparam>
        internal static void RemoveCustomMoveEvent<T>(T uiElement) where T : DependencyObject, IInputElement
        {
            if (uiElement != null)
            {
                Mouse.RemoveMouseMoveHandler(uiElement, OnCustomMove);
                Stylus.RemoveStylusMoveHandler(uiElement, OnCustomMove);
            }
        }


        /// <summary>
        /// 移除自定义抬起事件
        /// </summary>
        /// <param name="element"></param>
        /// <param name="handler"></param>
        public static void RemoveCustomUpHandler<T>(T element, DeviceEventHandler handler)
            where T : DependencyObject, IInputElement
        {
            if (element != null && handler != null)
            {
                // Unhooks mouse and stylus up from the element, then detaches the caller's
                // CustomUp handler.
                RemoveCustomUpEvent(element);
                element.RemoveHandler(CustomUpEvent, handler);
            }
        }


        /// <summary>
        /// 移除触发的抬起事件
        /// </summary>
        /// <param name="uiElement"></param>
        /// <typeparam name="T"></typeparam>
        internal static void RemoveCustomUpEvent<T>(T uiElement) where T : DependencyObject, IInputElement
        {
            if (uiElement != null)
            {
                // Both device hooks are removed together, matching the pair that AddCustomUpEvent
                // adds.
                Mouse.RemoveMouseUpHandler(uiElement, OnCustomUp);
                Stylus.RemoveStylusUpHandler(uiElement, OnCustomUp);
            }
        }


    }
}
