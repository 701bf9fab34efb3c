/*
 * Turns mouse and stylus down, move and up input into three bubbling custom routed events whose
 * handlers receive DeviceEventArgs. An Add method attaches a static OnCustom listener to the
 * element for both mouse and stylus input and registers the caller's handler; when input arrives,
 * the listener raises the custom event on that element through RaiseCustomEvent. Mouse events
 * promoted from stylus input are dropped, so a pen action is reported through its stylus event.
 * The only shared state is the last down event's args.
 */
using System.Windows;
using System.Windows.Input;
using Teaching.Core.Model;

namespace Teaching.MivevoEvents
{
    public static class MivevoCustomEvent
    {
        /// <summary>
        /// Each event bubbles, so raising it on an element also runs the custom handlers of its
        /// ancestors.
        /// </summary>
        public static readonly RoutedEvent CustomDownEvent;
        public static readonly RoutedEvent CustomMoveEvent;
        public static readonly RoutedEvent CustomUpEvent;

        /// <summary>
        /// Shared by every element: the args of the most recent down that raised CustomDown,
        /// compared by reference and replaced only by the next down, never by move or up.
        /// </summary>
        private static InputEventArgs lastDownArgs;

        static MivevoCustomEvent()
        {
            // The static constructor registers each name once, before any Add or Raise method can
            // read these fields.
            CustomDownEvent = EventManager.RegisterRoutedEvent("CustomDown", RoutingStrategy.Bubble, typeof(DeviceEventHandler), typeof(MivevoCustomEvent));
            CustomMoveEvent = EventManager.RegisterRoutedEvent("CustomMove", RoutingStrategy.Bubble, typeof(DeviceEventHandler), typeof(MivevoCustomEvent));
            CustomUpEvent = EventManager.RegisterRoutedEvent("CustomUp", RoutingStrategy.Bubble, typeof(DeviceEventHandler), typeof(MivevoCustomEvent));
        }

        #region AddCustomDownHandler

        /// <summary>
        /// Add a Down/Move/Up handler 
        /// </summary>
        public static void AddDownMoveUpHandler<T>(T element, DeviceEventHandler inputDown, DeviceEventHandler inputMove, DeviceEventHandler inputUp)
            where T : DependencyObject, IInputElement
        {
            // Each call returns without change when its handler is null, so passing null for one
            // phase attaches only the other phases.
            AddCustomDownHandler(element, inputDown);
            AddCustomMoveHandler(element, inputMove);
            AddCustomUpHandler(element, inputUp);
        }

        /// <summary>
        /// Add a API-style strongly-typed custom Down handler to the element
        /// </summary>
        public static void AddCustomDownHandler<T>(T element, DeviceEventHandler handler) where T : DependencyObject, IInputElement
        {
            if (element != null && handler != null)
            {
                // Device handlers are detached before attaching, so each element holds them once.
                RemoveCustomDownEvent(element);
                AddCustomDownEvent(element);
                // AddHandler accumulates: a second call with a different handler keeps both, while
                // the device listener stays single.
                element.AddHandler(CustomDownEvent, handler);
            }
        }

        /// <summary>
        /// Add the Down event to the element
        /// </summary>
        internal static void AddCustomDownEvent<T>(T uiElement) where T : DependencyObject, IInputElement
        {
            if (uiElement != null)
            {
                // Mouse and stylus downs both reach OnCustomDown, which takes either as
                // InputEventArgs.
                Mouse.AddMouseDownHandler(uiElement, OnCustomDown);
                Stylus.AddStylusDownHandler(uiElement, OnCustomDown);
            }
        }

        internal static void OnCustomDown(object sender, InputEventArgs e)
        {
            // A mouse down promoted from a pen press is dropped; the stylus down for the same
            // press raises CustomDown instead.
            if (IsFromStylus(e)) return;
            // The same device event reaching an ancestor that also registered raises nothing more.
            if (ReferenceEquals(e, lastDownArgs)) return;
            lastDownArgs = e;

            RaiseCustomEvent(sender, e, CustomDownEvent);
        }

        #endregion

        #region CustomMove

        /// <summary>
        /// Add a API-style strongly-typed custom Move handler to the element
        /// </summary>
        public static void AddCustomMoveHandler<T>(T element, DeviceEventHandler handler) where T : DependencyObject, IInputElement
        {
            if (element != null && handler != null)
            {
                RemoveCustomMoveEvent(element);
                AddCustomMoveEvent<T>(element);
                element.AddHandler(CustomMoveEvent, handler);
            }
        }

        /// <summary>
        /// Add the Move event to the element
        /// </summary>
        internal static void AddCustomMoveEvent<T>(T uiElement) where T : DependencyObject, IInputElement
        {
            if (uiElement != null)
            {
                Mouse.AddMouseMoveHandler(uiElement, OnCustomMove);
                Stylus.AddStylusMoveHandler(uiElement, OnCustomMove);
            }
        }

        internal static void OnCustomMove(object sender, InputEventArgs e)
        {
            // Move has no repeat check, so when an element and its ancestor both registered, one
            // device move raises CustomMove at each, and the ancestor's handler can run twice,
            // once through bubbling.
            if (IsFromStylus(e)) return;

            RaiseCustomEvent(sender, e, CustomMoveEvent);
        }
        #endregion

        #region Custom Up

        /// <summary>
        /// Add a API-style strongly-typed custom Up handler to the element
        /// </summary>
        public static void AddCustomUpHandler<T>(T element, DeviceEventHandler handler) where T : DependencyObject, IInputElement
        {
            if (element != null && handler != null)
            {
                RemoveCustomUpEvent(element);
                AddCustomUpEvent<T>(element);
                element.AddHandler(CustomUpEvent, handler);
            }
        }

        /// <summary>
        /// Add the Up event to the element
        /// </summary>
        internal static void AddCustomUpEvent<T>(T uiElement) where T : DependencyObject, IInputElement
        {
            if (uiElement != null)
            {
                Mouse.AddMouseUpHandler(uiElement, OnCustomUp);
                Stylus.AddStylusUpHandler(uiElement, OnCustomUp);
            }
        }

        internal static void OnCustomUp(object sender, InputEventArgs e)
        {
            if (IsFromStylus(e)) return;
            // Only stylus and mouse argument types pass; any other input argument type reaching
            // this listener raises nothing.
            if (!(e is StylusEventArgs || e is MouseEventArgs)) return;

            RaiseCustomEvent(sender, e, CustomUpEvent);
        }
        #endregion

        private static bool IsFromStylus(InputEventArgs e)
        {
            MouseEventArgs mea = e as MouseEventArgs;
            // A non-null StylusDevice marks a mouse event promoted from stylus input; plain mouse
            // args and stylus args give false.
            return mea != null && mea.StylusDevice != null;
        }

        /// <summary>
        /// Forwards the event from the event manager class to the client class
        /// for easier handling.
        /// </summary>
        public static void RaiseCustomEvent(object sender, InputEventArgs e, RoutedEvent routedEvent)
        {
            IInputElement el = sender as IInputElement;
            // Sender must be both an IInputElement and a DependencyObject; otherwise nothing is
            // raised and no error occurs.
            if (el != null && sender is DependencyObject)
            {
                // A new DeviceEventArgs wraps the device args with Source set to their
                // OriginalSource, and the event starts bubbling from the sender, the element
                // holding the listener.
                DeviceEventArgs evt = new DeviceEventArgs(e) { RoutedEvent = routedEvent, Source = e.OriginalSource };
                el.RaiseEvent(evt);
            }
        }

        #region RemoveCustomDownHandler

        /// <summary>
        /// Remove the custom device down handler 
        /// </summary>
        public static void RemoveCustomDownHandler<T>(T element, DeviceEventHandler handler) where T : DependencyObject, IInputElement
        {
            if (element != null && handler != null)
            {
                // Listeners are removed before the handler, so any other CustomDown handler left
                // on this element stops getting events from this element's own listener, though
                // events bubbled from descendants still arrive.
                RemoveCustomDownEvent(element);
                element.RemoveHandler(CustomDownEvent, handler);
            }
        }

        internal static void RemoveCustomDownEvent<T>(T uiElement) where T : DependencyObject, IInputElement
        {
            if (uiElement != null)
            {
                // Removing a listener that is not attached has no effect, which lets
                // AddCustomDownHandler call this first on an element it has not seen.
                Mouse.RemoveMouseDownHandler(uiElement, OnCustomDown);
                Stylus.RemoveStylusDownHandler(uiElement, OnCustomDown);
            }
        }
        #endregion

        #region CustomMove

        /// <summary>
        /// Remove the custom device move handler 
        /// </summary>
        public static void RemoveCustomMoveHandler<T>(T element, DeviceEventHandler handler) where T : DependencyObject, IInputElement
        {
            if (element != null && handler != null)
            {
                // Same order as the down removal: listeners first, then the handler.
                RemoveCustomMoveEvent(element);
                element.RemoveHandler(CustomMoveEvent, handler);
            }
        }

        internal static void RemoveCustomMoveEvent<T>(T uiElement) where T : DependencyObject, IInputElement
        {
            if (uiElement != null)
            {
                // Detaches both mouse and stylus move listeners together, matching how they were
                // added.
                Mouse.RemoveMouseMoveHandler(uiElement, OnCustomMove);
                Stylus.RemoveStylusMoveHandler(uiElement, OnCustomMove);
            }
        }
        #endregion

        #region Custom Up

        /// <summary>
        /// Remove the custom device Up handler from the element
        /// </summary>
        public static void RemoveCustomUpHandler<T>(T element, DeviceEventHandler handler) where T : DependencyObject, IInputElement
        {
            if (element != null && handler != null)
            {
                // Same order as the down removal: listeners first, then the handler.
                RemoveCustomUpEvent(element);
                element.RemoveHandler(CustomUpEvent, handler);
            }
        }

        internal static void RemoveCustomUpEvent<T>(T uiElement) where T : DependencyObject, IInputElement
        {
            if (uiElement != null)
            {
                Mouse.RemoveMouseUpHandler(uiElement, OnCustomUp);
                Stylus.RemoveStylusUpHandler(uiElement, OnCustomUp);
            }
        }
        #endregion
    }
}
