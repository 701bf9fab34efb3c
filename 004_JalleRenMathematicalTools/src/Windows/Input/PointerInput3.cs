/*
 * Turns mouse and stylus down, move and up input on one element into PointerDragStarted,
 * PointerDragDelta and PointerDragCompleted events with device-neutral arguments. Each public
 * Add…Handler call registers the user handler and also hooks the low-level events that handler
 * needs. On start, the device id, start point and a dragging flag are stored in attached
 * properties on the sender and the device is captured. Delta reports movement from that stored
 * point, and completion clears the state and releases capture. Losing capture during a drag raises
 * a synthetic up event, so completion still runs.
 */
using System.Windows;
using System.Windows.Input;
using JalleRen.Core.Enums;

namespace JalleRen.MathematicalTools.Windows.Input
{
	/// <typeparam name="T">必须集成IInputElement</typeparam>
	public class PointerInput3<T> where T : DependencyObject, IInputElement
	{
		/// <summary>
		/// When true, the low-level input that the drag logic acts on is marked Handled, so later
		/// handlers that skip handled events won't see it.
		/// </summary>
		public bool HandleOrignalArgs { get; set; }

		/// <summary>
		/// 手势被触发的元素
		/// </summary>
		private T Element { get; }

		/// <summary>
		/// Each instance serves the element passed here, and capture and release always target this
		/// element.
		/// </summary>
		public PointerInput3(T element)
		{
			Element = element;
		}

		#region RoutedEvent

		/// <summary>
		/// Every closed generic type PointerInput3&lt;T&gt; registers its own copy of these events,
		/// so the names don't clash with PointerInput or with another T.
		/// </summary>
		public static readonly RoutedEvent PointerDoubleTapEvent = EventManager.RegisterRoutedEvent(
			"PointerDoubleTap", RoutingStrategy.Bubble, typeof(DeviceEventHandler), typeof(PointerInput3<T>));


		public static readonly RoutedEvent PointerMoveEvent = EventManager.RegisterRoutedEvent(
			"PointerMove", RoutingStrategy.Bubble, typeof(DeviceEventHandler), typeof(PointerInput3<T>));
		public static readonly RoutedEvent PointerUpEvent = EventManager.RegisterRoutedEvent(
			"PointerUp", RoutingStrategy.Bubble, typeof(DeviceEventHandler), typeof(PointerInput3<T>));
		public static readonly RoutedEvent PreviewPointerDownEvent = EventManager.RegisterRoutedEvent(
			"PreviewPointerDown", RoutingStrategy.Tunnel, typeof(DeviceEventHandler), typeof(PointerInput3<T>));
		public static readonly RoutedEvent PreviewPointerMoveEvent = EventManager.RegisterRoutedEvent(
			"PreviewPointerMove", RoutingStrategy.Tunnel, typeof(DeviceEventHandler), typeof(PointerInput3<T>));
		public static readonly RoutedEvent PreviewPointerUpEvent = EventManager.RegisterRoutedEvent(
			"PreviewPointerUp", RoutingStrategy.Tunnel, typeof(DeviceEventHandler), typeof(PointerInput3<T>));

		private static readonly DependencyPropertyKey DeviceActionsPropertyKey = DependencyProperty.RegisterAttachedReadOnly(
			"DeviceActionsInternal", typeof(DeviceActionCollection), typeof(PointerInput3<T>), new PropertyMetadata(null));

		public static readonly DependencyProperty PointerActionsProperty = DeviceActionsPropertyKey.DependencyProperty;

		#endregion

		#region 手势
		#region OnPointerClick

		public static readonly RoutedEvent PointerClickEvent = EventManager.RegisterRoutedEvent(
			"PointerClick", RoutingStrategy.Direct, typeof(DeviceEventHandler), typeof(PointerInput3<T>));

		#endregion

		#region PointerDrag

		/// <summary>
		/// 拖拽开始
		/// </summary>
		public static readonly RoutedEvent PointerDragStartedEvent = EventManager.RegisterRoutedEvent(
			"PointerDragStarted", RoutingStrategy.Direct, typeof(DeviceDragEventHandler), typeof(PointerInput3<T>));
		/// <summary>
		/// 拖拽中
		/// </summary>
		public static readonly RoutedEvent PointerDragDeltaEvent = EventManager.RegisterRoutedEvent(
			  "PointerDragDelta", RoutingStrategy.Direct, typeof(DeviceDragEventHandler), typeof(PointerInput3<T>));
		/// <summary>
		/// 拖拽结束
		/// </summary>
		public static readonly RoutedEvent PointerDragCompletedEvent = EventManager.RegisterRoutedEvent(
			  "PointerDragCompleted", RoutingStrategy.Direct, typeof(DeviceDragEventHandler), typeof(PointerInput3<T>));

		/// <summary>
		/// Drag state is stored on the sender as attached values, not in instance fields.
		/// </summary>
		private static readonly DependencyProperty PositionProperty = DependencyProperty.RegisterAttached("Position", typeof(Point), typeof(PointerInput3<T>), new PropertyMetadata(default(Point)));

		private static readonly DependencyProperty IsDragingProperty = DependencyProperty.RegisterAttached("IsDraging", typeof(bool), typeof(PointerInput3<T>), new PropertyMetadata(false));

		/// <summary>
		/// 0 means no drag is active. A mouse drag stores -1, so an up event after completion fails
		/// the id check.
		/// </summary>
		private static readonly DependencyProperty PointerIDProperty = DependencyProperty.RegisterAttached("PointerID", typeof(int), typeof(PointerInput3<T>), new PropertyMetadata(0));
		#endregion
		#region PointerDown

		public static readonly RoutedEvent PointerDownEvent = EventManager.RegisterRoutedEvent(
			"PointerDown", RoutingStrategy.Bubble, typeof(DeviceEventHandler), typeof(PointerInput3<T>));

		#endregion
		#endregion

		#region 内部逻辑
		/// <summary>
		/// These handlers are not removed first, so each call adds another registration. A repeated
		/// start returns at the IsDraging check, and a repeated mouse completion fails the id
		/// check, because the stored id is 0 again and the mouse id is -1.
		/// </summary>
		internal void AddPointerDragStartedEvent(T uiElement)
		{
			if (uiElement != null)
			{
				AddHandler(uiElement, UIElement.MouseDownEvent, new MouseButtonEventHandler(OnPointerDragStarted));
				AddHandler(uiElement, UIElement.StylusDownEvent, new StylusDownEventHandler(OnPointerDragStarted));
				AddHandler(uiElement, UIElement.TouchDownEvent, new EventHandler<TouchEventArgs>(OnPointerDragStarted));
			}
		}

		/// <summary>
		/// Removing before adding keeps one move registration per element however often this runs.
		/// The removal matches because a new delegate for the same instance and method compares
		/// equal to the earlier one.
		/// </summary>
		internal void AddPointerDragDeltaEvent(T uiElement)
		{
			if (uiElement != null)
			{
				uiElement.RemoveHandler(UIElement.MouseMoveEvent, new MouseEventHandler(OnPointerDragDelta));
				uiElement.RemoveHandler(UIElement.StylusMoveEvent, new StylusEventHandler(OnPointerDragDelta));
				uiElement.RemoveHandler(UIElement.TouchMoveEvent, new EventHandler<TouchEventArgs>(OnPointerDragDelta));
				AddHandler(uiElement, UIElement.MouseMoveEvent, new MouseEventHandler(OnPointerDragDelta));
				AddHandler(uiElement, UIElement.StylusMoveEvent, new StylusEventHandler(OnPointerDragDelta));
				AddHandler(uiElement, UIElement.TouchMoveEvent, new EventHandler<TouchEventArgs>(OnPointerDragDelta));
			}
		}

		internal void AddPointerDragCompletedEvent(T uiElement)
		{
			if (uiElement != null)
			{
				AddHandler(uiElement, UIElement.MouseUpEvent, new MouseButtonEventHandler(OnPointerDragCompleted));
				AddHandler(uiElement, UIElement.StylusUpEvent, new StylusEventHandler(OnPointerDragCompleted));
				AddHandler(uiElement, UIElement.TouchUpEvent, new EventHandler<TouchEventArgs>(OnPointerDragCompleted));
			}
		}
		/// <summary>
		/// 鼠标、手动鼠标按下事件
		/// </summary>
		internal void OnPointerDragStarted(object sender, InputEventArgs e)
		{
			// Touch arguments that carry a device return at once, so the touch handlers registered
			// above end here.
			if (IsFromTouch(e))
				return;

			IInputElement tInputElement = sender as IInputElement;
			DependencyObject dependencyObject = sender as DependencyObject;
			if (tInputElement == null) return;

			if (dependencyObject == null) return;
			bool isDraging = (bool)dependencyObject.GetValue(IsDragingProperty);

			// Handled is set before the IsDraging check, so a repeated down during a drag is also
			// consumed.
			if (HandleOrignalArgs)
			{
				e.Handled = true;
			}
			if (isDraging) return;

			dependencyObject.SetValue(IsDragingProperty, true);
			// The explicit operator wraps e in a new DeviceEventArgs, and the position is taken
			// relative to the sender.
			Point position = ((DeviceEventArgs)e).GetPosition(sender as IInputElement);
			dependencyObject.SetValue(PositionProperty, position);

			// The start event reports zero change, with old and new position both at the press
			// point.
			DeviceDragEventArgs dragEventArgs = new DeviceDragEventArgs(e, 0.0, 0.0)
			{
				RoutedEvent = PointerDragStartedEvent,
				OldPosition = position,
				NewPosition = position,
				Source = e.OriginalSource
			};


			// Later delta and completion events are ignored unless their device id matches the one
			// stored here; for a mouse that id is -1.
			dependencyObject.SetValue(PointerIDProperty, dragEventArgs.DeviceId);
			tInputElement.RaiseEvent(dragEventArgs);

			// Capture targets Element rather than the sender and happens only after the started
			// event has been raised. Touch is not captured because no device is passed.
			CaptureDevice();
			// Unsubscribing before subscribing keeps one lost-capture handler per element across
			// repeated drags.
			tInputElement.LostMouseCapture -= DragedLostCapture;
			tInputElement.LostMouseCapture += DragedLostCapture;
			tInputElement.LostStylusCapture -= DragedLostCapture;
			tInputElement.LostStylusCapture += DragedLostCapture;
			if (tInputElement is UIElement)
			{
				((UIElement)tInputElement).LostTouchCapture -= DragedLostCapture;
				((UIElement)tInputElement).LostTouchCapture += DragedLostCapture;
			}
			else if (tInputElement is UIElement3D)
			{
				((UIElement3D)tInputElement).LostTouchCapture -= DragedLostCapture;
				((UIElement3D)tInputElement).LostTouchCapture += DragedLostCapture;
			}
			else if (tInputElement is ContentElement)
			{
				((ContentElement)tInputElement).LostTouchCapture -= DragedLostCapture;
				((ContentElement)tInputElement).LostTouchCapture += DragedLostCapture;
			}

		}

		/// <summary>
		/// Runs only while IsDraging is true and the device counts as pressed, which for a mouse
		/// means the left button is down.
		/// </summary>
		internal void OnPointerDragDelta(object sender, InputEventArgs e)
		{
			if (IsFromTouch(e)) return;
			IInputElement tInputElement = sender as IInputElement;
			DependencyObject dependencyObject = sender as DependencyObject;
			if (tInputElement == null) return;
			if (dependencyObject == null) return;
			var isDraging = dependencyObject.GetValue(IsDragingProperty) is bool && (bool)dependencyObject.GetValue(IsDragingProperty);
			DeviceEventArgs orignalArg = (DeviceEventArgs)e;
			if (orignalArg.DeviceState != DeviceState.Pressed || !isDraging) return;

			if (HandleOrignalArgs)
			{
				e.Handled = true;
			}

			// A move from a device other than the one that started the drag is ignored here,
			// though it may already have been marked Handled.
			if ((int)dependencyObject.GetValue(PointerIDProperty) != orignalArg.DeviceId) return;

			Point newpostion = orignalArg.GetPosition(sender as IInputElement);
			Point oldposition = (Point)dependencyObject.GetValue(PositionProperty);
			// Position is updated only at start and completion, so the change is cumulative from
			// the press point. For a press at (10,10), moves to (15,12) and then (20,14) report
			// (5,2) and then (10,4).
			Vector vector = newpostion - oldposition; ;

			var dargEventArgs = new DeviceDragEventArgs(e, vector.X, vector.Y)
			{
				RoutedEvent = PointerDragDeltaEvent,
				OldPosition = oldposition,
				NewPosition = newpostion,
				Source = e.OriginalSource
			};

			tInputElement.RaiseEvent(dargEventArgs);
		}

		/// <summary>
		/// Any mouse button's release reaches here, since nothing checks which button started the
		/// drag.
		/// </summary>
		internal void OnPointerDragCompleted(object sender, InputEventArgs e)
		{
			if (IsFromTouch(e))
				return;
			IInputElement tInputElement = sender as IInputElement;
			DependencyObject dependencyObject = sender as DependencyObject;
			if (tInputElement == null) return;

			if (dependencyObject == null) return;

			Point point = ((DeviceEventArgs)e).GetPosition(sender as IInputElement);
			var eventArgs = new DeviceDragEventArgs(e, 0.0, 0.0)
			{
				RoutedEvent = PointerDragCompletedEvent,
				OldPosition = point,
				NewPosition = point,
				Source = e.OriginalSource
			};

			// The arguments are built before this check so their DeviceId can be compared. A
			// mismatch leaves the drag running.
			if ((int)dependencyObject.GetValue(PointerIDProperty) != eventArgs.DeviceId) return;

			// IsDraging is cleared before capture is released. The release raises lost-capture,
			// and DragedLostCapture then sees no drag and raises no second up event.
			dependencyObject.SetValue(IsDragingProperty, false);
			dependencyObject.SetValue(PositionProperty, point);
			dependencyObject.SetValue(PointerIDProperty, 0);
			tInputElement.RaiseEvent(eventArgs);
			ReleaseDeviceCapture();
		}

		/// <summary>
		/// Also hooks completion so the drag state is cleared, then adds the user handler for
		/// PointerDragStarted on Element.
		/// </summary>
		public void AddPointerDragStartedHandler(DeviceDragEventHandler handler)
		{
			var uiElement = Element;
			if (uiElement == null) return;
			if (handler != null)
			{

				AddPointerDragStartedEvent(Element);
				AddPointerDragCompletedEvent(Element);
				uiElement.AddHandler(PointerDragStartedEvent, handler);
			}
		}

		/// <summary>
		/// Delta needs all three low-level hooks, because moves are reported only between a start
		/// and a completion.
		/// </summary>
		public void AddPointerDragDeltaHandler(DeviceDragEventHandler handler)
		{
			var uiElement = Element;
			if (uiElement == null || handler == null) return;
			AddPointerDragStartedEvent(uiElement);
			AddPointerDragDeltaEvent(uiElement);
			AddPointerDragCompletedEvent(uiElement);
			uiElement.AddHandler(PointerDragDeltaEvent, handler);
		}

		/// <summary>
		/// With only this handler registered, no start runs and PointerID stays 0, so a mouse up
		/// (id -1) returns at the id check.
		/// </summary>
		public void AddPointerDragCompletedHandler(DeviceDragEventHandler handler)
		{
			var uiElement = Element;
			if (uiElement == null) return;
			if (handler != null)
			{

				AddPointerDragCompletedEvent(Element);
				uiElement.AddHandler(PointerDragCompletedEvent, handler);
			}
		}
		#endregion

		#region private methos

		/// <summary>
		/// Registers on whichever of UIElement, ContentElement or UIElement3D the object is; any
		/// other type gets no handler. With handledEventsToo false, input already marked Handled
		/// earlier on the route doesn't reach these handlers.
		/// </summary>
		private void AddHandler(DependencyObject d, RoutedEvent routedEvent, Delegate handler, bool handledEventsToo = false)
		{
			if (d is UIElement)
			{
				UIElement uiElement = (UIElement)d;
				uiElement.AddHandler(routedEvent, handler, handledEventsToo);
			}

			if (d is ContentElement)
			{
				ContentElement contentElement = (ContentElement)d;
				contentElement.AddHandler(routedEvent, handler, handledEventsToo);
			}

			if (d is UIElement3D)
			{
				UIElement3D uiElement3D = (UIElement3D)d;
				uiElement3D.AddHandler(routedEvent, handler, handledEventsToo);
			}
		}

		/// <summary>
		/// Runs when the element loses capture during a drag. It raises a synthetic up event of the
		/// same device kind on the element so OnPointerDragCompleted clears the drag state.
		/// </summary>
		private void DragedLostCapture(object sender, InputEventArgs e)
		{
			IInputElement tInputElement = sender as IInputElement;
			DependencyObject dependencyObject = sender as DependencyObject;
			if (tInputElement == null)
			{
				return;
			}
			if (dependencyObject == null) return;
			bool flag;
			if (dependencyObject.GetValue(IsDragingProperty) is bool)
			{
				flag = (bool)dependencyObject.GetValue(IsDragingProperty);
			}
			else
			{
				flag = false;
			}

			if (!flag) return;

			DeviceEventArgs deviceEventArgs = new DeviceEventArgs(e);

			// The mouse up is always sent as a left-button release. Stylus and touch ups reuse the
			// device and timestamp of the lost-capture arguments.
			if (deviceEventArgs.DeviceType == DeviceType.Mouse)
			{
				MouseEventArgs mouseEventArgs = (MouseEventArgs)e;
				tInputElement.RaiseEvent(new MouseButtonEventArgs(mouseEventArgs.MouseDevice, e.Timestamp, MouseButton.Left)
				{
					RoutedEvent = UIElement.MouseUpEvent
				});
			}
			else if (deviceEventArgs.DeviceType == DeviceType.Stylus)
			{
				StylusEventArgs stylusEventArgs = (StylusEventArgs)e;
				tInputElement.RaiseEvent(new StylusEventArgs(stylusEventArgs.StylusDevice, e.Timestamp)
				{
					RoutedEvent = UIElement.StylusUpEvent
				});
			}
			else
			{
				// A synthetic touch up reaches OnPointerDragCompleted but returns there at the
				// touch check.
				TouchEventArgs touchEventArgs = (TouchEventArgs)e;
				tInputElement.RaiseEvent(new TouchEventArgs(touchEventArgs.TouchDevice, e.Timestamp)
				{
					RoutedEvent = UIElement.TouchUpEvent
				});
			}
		}

		/// <summary>
		/// True only for TouchEventArgs with a non-null TouchDevice; mouse and stylus arguments
		/// give false.
		/// </summary>
		private bool IsFromTouch(InputEventArgs e)
		{
			TouchEventArgs touchEventArgs = e as TouchEventArgs;
			if (touchEventArgs == null)
			{
				return false;
			}
			return touchEventArgs.TouchDevice != null;
		}
		/// <summary>
		/// Mouse and stylus capture are always taken on Element. A touch device is captured only
		/// when one is passed, and the callers in this class pass none.
		/// </summary>
		private void CaptureDevice(TouchDevice device = null)
		{
			Element.CaptureMouse();
			Element.CaptureStylus();
			device?.Capture(Element);
		}

		/// <summary>
		/// Mirrors CaptureDevice; passing null to Capture releases the touch device.
		/// </summary>
		private void ReleaseDeviceCapture(TouchDevice device = null)
		{
			Element.ReleaseMouseCapture();
			Element.ReleaseStylusCapture();
			device?.Capture(null);
		}

		#endregion

	}
}
