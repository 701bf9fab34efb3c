/*
 * Defines a layout element whose position is stored in a translate transform and whose size comes
 * from Width and Height, or from the measured size. Its content sits in a single
 * ElementLogicalPanel child, which carries the rotation, clip and background. The Bounds, Location
 * and Size setters share the _isSettingFromOwnBoundsProperty flag. A combined Bounds assignment
 * therefore raises BoundsChanged once, after both parts are written, while a separate Location or
 * Size assignment raises its own notification. When width or height changes, OnBoundsChanged
 * rescales any eraser or mask clip by the new-to-old ratios. ElementOutline reads Rotation,
 * RenderTransform and DefineOutline from this element to build the transformed outline.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using JalleRen.Core.Core.Exceptions;
using JalleRen.Core.Extensions;
using Teaching.MathematicalTools.Windows;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Framework
{
	/// <summary>几何框架基础类。</summary>
	/// <remarks>
	/// <para>
	/// <see cref="Bounds">绘制区域</see> 默认是一个矩形，可以通过 <see cref="Clip"/>、<see cref="Effect"/>、
	/// <see cref="Rotation"/> 和 <see cref="Transform"/> 使 <see cref="Outline">外接区域</see> 变为复杂
	/// 的形状。通过设置 <see cref="Bounds"/>（<see cref="Location"/> 和 <see cref="Size"/>），来平移和
	/// 缩放，从而调整元素大小。
	/// </para>
	/// <para>
	/// 元素的尺寸变化不会影响 <see cref="Bounds"/> 和 <see cref="Outline"/>，但会反映于 <see cref="DesiredSize"/>。
	/// </para>
	/// </remarks>
	/// <seealso cref="Bounds"/>
	/// <seealso cref="Outline"/>
	/// <seealso cref="DesiredSize"/>
	public class Element : FrameworkElement, INotifyPropertyChanged, IDefaultRotationInfoHost
	{
		#region 构造和析构

		#region 构造函数

		/// <inheritdoc />
		/// 初始化 <see cref="Element"/> 类的新实例。
		public Element()
		{
			// Cached outline shape reused by DefineOutline; its Rect is rewritten only when the
			// size differs from the last call.
			_outlineGeometry = new RectangleGeometry();
			_rotateTransform = new RotateTransform();
			_translateTransform = new TranslateTransform();
			_matrixTransform = new MatrixTransform();
			// The panel receives this element's AddVisualChild and RemoveVisualChild, so it can
			// attach and detach itself as this element's visual child when content or a background
			// appears or disappears.
			_childrenContainer = new ElementLogicalPanel(
				this, AddVisualChild, RemoveVisualChild);
			_children = new List<UIElement>() { _childrenContainer };
			// The centre of the content in relative coordinates, so the rotation below turns the
			// content about its middle.
			LogicalOriginPoint = new Point(0.5, 0.5);

			// Rotation goes on the content panel rather than on this element, so it never mixes
			// with the translate transform that stores Location.
			var renderGroup = new TransformGroup();
			renderGroup.Children.Add(_rotateTransform);
			foreach (var child in _children.OfType<UIElement>())
			{
				child.RenderTransformOrigin = LogicalOriginPoint;
				child.RenderTransform = renderGroup;
			}

			// The element's own render transform applies the translation (Location) first and then
			// the user Matrix; Location and Transform read and write these two transforms
			// directly.
			RenderTransform = new TransformGroup
			{
				Children = { _translateTransform, _matrixTransform }
			};
			// The outline object only keeps a reference; it reads Rotation, RenderTransform and
			// DefineOutline each time it is asked.
			Outline = new ElementOutline(this);
			SizeChanged += OnSizeChanged;
		}

		#endregion

		#region 静态构造函数

		static Element()
		{
			ChildProperty = DependencyProperty.Register(
				"Child", typeof(UIElement), typeof(Element),
				new FrameworkPropertyMetadata(
					null, FrameworkPropertyMetadataOptions.AffectsMeasure,
					(o, args) =>
					{
						// Child shares the panel used by Children: when an old Child existed the
						// whole panel is cleared, which also removes elements added through
						// Children.
						var element = (Element)o;
						var newChild = (UIElement)args.NewValue;
						if (args.OldValue != null)
							element._childrenContainer.Children.Clear();
						if (newChild != null)
							element._childrenContainer.Children.Add(newChild);
					}));

			// This element does not draw the background; the value is forwarded to the panel,
			// whose OnRender paints it and whose attach/detach check also looks at it.
			BackgroundProperty = DependencyProperty.Register(
				"Background", typeof(Brush), typeof(Element),
				new PropertyMetadata(
					null,
					(d, e) => (((Element)d)._childrenContainer).SetValue(ElementLogicalPanel.BackgroundProperty, e.NewValue)));

			// All three are bubbling routed events that carry the old and new values.
			BoundsChangedEvent = EventManager.RegisterRoutedEvent(
				"BoundsChangedEvent", RoutingStrategy.Bubble,
				typeof(ValueChangedRoutedEventHandler<Rect>), typeof(Element));
			BoundsChanged2Event = EventManager.RegisterRoutedEvent(
				"BoundsChanged2Event", RoutingStrategy.Bubble,
				typeof(ValueChangedRoutedEventHandler<Rect>), typeof(Element));
			RotatedEvent = EventManager.RegisterRoutedEvent(
				"RotatedEvent", RoutingStrategy.Bubble,
				typeof(ValueChangedRoutedEventHandler<double>), typeof(Element));
		}

		#endregion

		#endregion

		#region 属性

		/// <summary>获取或设置出现在此元素可见内容内部的子元素。</summary>
		[Obsolete("请使用 Children 属性替代以尽可能减少 Visual 个数。")]
		public static readonly DependencyProperty ChildProperty;

		#region Bounds

		/// <summary>获取或设置当前元素在父空间中的实际绘制区域。</summary>
		/// <remarks>
		/// <para>
		/// 如果没有设置裁剪和特效，<see cref="Bounds"/> 应等于 <see cref="Outline"/>；否则<see cref="Bounds"/>
		/// 应包含在 <see cref="Outline"/> 内。<see cref="Bounds"/> 不会被旋转、平移和矩阵变换影响。
		/// </para>
		/// <para>
		/// 继承类的 <see cref="Rotation"/> 为决定元素可见方向的额外信息，<see cref="Bounds"/> 应偏离
		/// <see cref="Rotation"/> 为 0 时的预期值。
		/// </para>
		/// <para>
		/// 继承类重写此属性以增加更多检查。
		/// </para>
		/// </remarks>
		/// <exception cref="ArgumentOutOfRangeException">
		/// 设置尺寸为等于 0 的值，或没有初始化时设置位置为非零的值。
		/// </exception>
		/// <exception cref="InvalidOperationException">
		/// 此 <see cref="Element"/> 不是画布子元素。
		/// </exception>
		public virtual Rect Bounds
		{
			// Bounds is composed from the translate offset and the Size property, so reading it
			// before layout can trigger a layout pass or an InvalidOperationException through
			// Size.
			get { return new Rect(Location, Size); }
			set
			{
				// Set while both parts are written, so the Location and Size setters skip their
				// own notifications; it is cleared in finally blocks even if a setter throws.
				_isSettingFromOwnBoundsProperty = true;

				// Before the element has any size, values are stored without raising
				// BoundsChanged.
				if (!IsBoundsInitialzied)
				{
					try
					{
						Location = value.Location;
						Size = value.Size;
					}
					finally
					{
						_isSettingFromOwnBoundsProperty = false;
					}

					return;
				}

				// Bit 1 marks a location change and bit 2 a size change; only whether any bit is
				// set is used afterwards.
				int prevent = 0;

				// Captured before writing, so the event receives the true previous rectangle.
				Rect oldBounds = Bounds;
				try
				{
					if (oldBounds.Location != value.Location)
					{
						// 位置改变了。
						prevent = prevent | 1;
						Location = value.Location;
					}

					if (oldBounds.Size != value.Size)
					{
						// 改变了尺寸。
						prevent |= 2;
						Size = value.Size;

					}
				}
				finally
				{
					_isSettingFromOwnBoundsProperty = false;
				}
				// The flag is already cleared here, so OnBoundsChanged raises one event for the
				// combined change. Example: going from (0,0,100,50) to (10,0,100,50) sets only bit
				// 1 and raises BoundsChanged once.
				if (prevent != 0)
				{
					// 位置或尺寸改变时引发事件。
					OnBoundsChanged(oldBounds, value);
				}
			}
		}

		/// <summary>获取或设置当前元素在父空间中的位置。</summary>
		/// <remarks>
		/// 当前方法不会导致旋转中心变化。
		/// </remarks>
		/// <exception cref="ArgumentException">
		/// 设置为不允许的值（如 NaN）。
		/// </exception>
		/// <exception cref="InvalidOperationException">
		/// 此 <see cref="Element"/> 不是画布子元素。
		/// </exception>
		public virtual Point Location
		{
			get { return new Point(_translateTransform.X, _translateTransform.Y); }
			set
			{
				// NaN in either coordinate is rejected with ArgumentException; infinities pass
				// this check.
				if (!double.IsNaN(value.X) && !double.IsNaN(value.Y))
				{
					Rect? oldBounds = null;

					if (IsBoundsInitialzied)
					{
						oldBounds = Bounds;
					}

					// Outside a Bounds assignment and after initialization, the translation is
					// written first, so Bounds read inside OnBoundsChanged and the BoundsChanged2
					// handlers already shows the new location.
					if (!_isSettingFromOwnBoundsProperty && IsBoundsInitialzied)
					{
						_translateTransform.X = value.X;
						_translateTransform.Y = value.Y;
						OnBoundsChanged(oldBounds.Value, Bounds);

						if (oldBounds != null)
						{
							RaiseBoundsChanged2(oldBounds.Value, Bounds);
						}
					}

					// During a Bounds assignment or before initialization this is the only write,
					// and no event is raised.
					_translateTransform.X = value.X;
					_translateTransform.Y = value.Y;
				}
				else
				{
					throw new ArgumentException(
						$"{GetType().Name}: 位置不允许被设置为 {double.NaN}。", nameof(value));
				}
			}
		}

		/// <summary>获取或设置当前元素的尺寸。</summary>
		/// <remarks>
		/// 当前方法不会导致宽高比变化。
		/// </remarks>
		/// <exception cref="ArgumentException">设置为不允许的值（如 Width 为 NaN）。</exception>
		/// <exception cref="InvalidOperationException">
		/// <para>此 <see cref="Element"/> 不是画布子元素。</para>
		/// <para>-or-</para>
		/// <para>无法布局框架。</para>
		/// </exception>
		/// <exception cref="InvalidOperationException">
		/// 无法布局框架。
		/// </exception>
		protected virtual Size Size
		{
			get
			{
				// 第一次尚未初始化时
				if (!IsBoundsInitialzied)
				{
					// First tries a full layout pass; if the element is still unsized, it measures
					// with unlimited space to obtain a DesiredSize, and throws if even that yields
					// nothing.
					UpdateLayout();

					if (!IsBoundsInitialzied)
					{
						Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
						if (!IsBoundsInitialzied)
						{
							throw new InvalidOperationException(
								"无法测量得到元素的尺寸，这可能是实际元素布局过程中的 BUG。" +
								$"元素类型：{GetType().Name}。");
						}
					}
				}

				// 若已经过第一次初始化并设置为较小的值，则不再从 DesiredSize 读取而是直接返回。
				// 当 Width 和 Height 仅设置一个时，记为不是显式设置 Size，因为此时无法确定另一个值，
				// 此时如果从 DesiredSize 读取则结果显然无意义。
				if (!double.IsNaN(Width) && !double.IsNaN(Height))
					return new Size(Width, Height);
				else
					return DesiredSize;
			}
			set
			{
				// Assigning the current explicit width and height is a no-op and raises nothing.
				if (Width.Equals(value.Width) && Height.Equals(value.Height))
					return;
				// Checked in order: Size.Empty, then NaN, then zero in either dimension; each
				// throws ArgumentException.
				if (Size.Empty.Equals(value))
				{
					throw new ArgumentException(
						$"{GetType().Name}: 元素尺寸不允许被设置为 {Size.Empty}。", nameof(value));
				}
				if (double.IsNaN(value.Width) || double.IsNaN(value.Height))
				{
					throw new ArgumentException(
						$"{GetType().Name}: 元素尺寸不允许被设置为 {double.NaN}。", nameof(value));
				}
				if (value.Width.Equals(0) || value.Height.Equals(0))
				{
					throw new ArgumentException(
						$"{GetType().Name}: 元素尺寸不允许被设置为 0。", nameof(value));
				}

				// 只有当前方法不是由 Bounds={Location, Size} 调用时才可能触发此事件。
				if (_isSettingFromOwnBoundsProperty)
				{
					// Within a Bounds assignment only Width and Height are written; the Bounds
					// setter raises the event afterwards.
					Width = value.Width;
					Height = value.Height;
				}
				else
				{
					// Before initialization this is a silent first sizing.
					if (!IsBoundsInitialzied)
					{
						Width = value.Width;
						Height = value.Height;
					}
					else
					{
						// Bounds is read before and after the write so the event reports both; the
						// new value uses the explicit Width and Height just set.
						Rect oldBounds = Bounds;

						Width = value.Width;
						Height = value.Height;

						Rect newBounds = Bounds;

						OnBoundsChanged(oldBounds, newBounds);
					}
				}
			}
		}

		#endregion

		#region Outline

		/// <summary>获取当前元素的外接区域信息。</summary>
		public ElementOutline Outline { get; }

		#endregion

		#region Rotation

		/// <summary>获取一个值，表明默认情况下是否显示旋转中心。</summary>
		/// <remarks>
		/// 继承类如果定义了 <see cref="Rotation"/>，建议通过重写此属性来定义缺省情况下是否显示中心。
		/// 但请注意，最终展示在 UI 上的旋转中心信息来自于接口 <see cref="IRotationCenterInfoHost"/>。
		/// </remarks>
		protected virtual bool IsRotateOriginShownByDefault => false;

		/// <summary>获取或设置 <see cref="Element"/> 顺时针旋转的角度。</summary>
		/// <remarks>
		/// 此属性会改变 <see cref="Outline"/>，对于 <see cref="Bounds"/>，取决于继承类重写。
		/// </remarks>
		public virtual double Rotation
		{
			get { return _rotateTransform.Angle; }
			set
			{
				// Negative angles are wrapped into [0, 360): -90 gives setValue -90 and value 270,
				// and -450 gives setValue -90 and also value 270.
				var setValue = value;

				if (value < 0)
				{
					setValue = value % 360;
					value = (setValue + 360) % 360;
				}
				// For angles of 360 or more, setValue equals value, so the equality shortcut is
				// skipped and the angle is stored as given.
				if (setValue < 360 && _rotateTransform.Angle.Equals(value))
					return;

				double prevAngle = _rotateTransform.Angle;
				_rotateTransform.Angle = value;

				// Before the element is sized, the angle changes silently, without PropertyChanged
				// or Rotated.
				if (IsBoundsInitialzied)
					OnRotationChanged(prevAngle, value);
			}
		}

		#endregion

		#region Transform

		/// <summary>获取或设置当前 <see cref="Element"/> 的矩阵变换。</summary>
		public virtual Matrix Transform
		{
			get { return _matrixTransform.Matrix; }
			set
			{
				// An equal matrix leaves the transform untouched; this property raises no Element
				// event in either case.
				if (_matrixTransform.Matrix.Equals(value))
					return;
				_matrixTransform.Matrix = value;
			}
		}

		/// <summary>获取或设置影响此元素呈现位置的变换信息。</summary>
		public new System.Windows.Media.Transform RenderTransform
		{
			// Hides the base property only to change its declared type; it reads and writes the
			// same RenderTransformProperty, which holds the translate-then-matrix group set in the
			// constructor.
			get { return (System.Windows.Media.Transform)GetValue(RenderTransformProperty); }
			set { SetValue(RenderTransformProperty, value); }
		}

		#endregion

		#region ClipGeometry

		/// <summary>获取或设置将应用于此元素可见内容的裁剪区域。</summary>
		public virtual Geometry ClipGeometry
		{
			// The clip lives on the content panel, so it is applied inside the panel's rotation
			// and turns with the content.
			get { return _childrenContainer.Clip; }
			set
			{
				_childrenContainer.Clip = value;
			}
		}

		#region Children

		private Visual GetContentPresenter()
		{
			return _childrenContainer;
		}
		#endregion

		#endregion

		#region Children

		/// <summary>
		/// Holds only the content panel; it is used in the constructor to apply the rotation
		/// transform.
		/// </summary>
		private IList<UIElement> _children;
		private readonly ElementLogicalPanel _childrenContainer;

		/// <summary>获取此面板的 <see cref="UIElement"/> 子元素的集合。</summary>
		/// <returns>表示 <see cref="UIElement"/> 子元素集合的 <see cref="UIElementCollection"/>。</returns>
		public UIElementCollection Children => _childrenContainer.Children;
		#endregion

		#region Background

		/// <summary>标识 <see cref="Background"/> 依赖属性使用。</summary>
		public static readonly DependencyProperty BackgroundProperty;

		#endregion

		#endregion

		#region 事件

		/// <summary>在 <see cref="Bounds"/> 更改的时间发生。</summary>
		public event ValueChangedRoutedEventHandler<Rect> BoundsChanged
		{
			add { AddHandler(BoundsChangedEvent, value); }
			remove { RemoveHandler(BoundsChangedEvent, value); }
		}

		/// <summary>标识 <see cref="BoundsChanged"/> 和相关附加事件的路由事件标识符。</summary>
		public static readonly RoutedEvent BoundsChangedEvent;

		/// <summary>在 <see cref="Size"/> 和 <see cref="Location"/> 改变时发生。</summary>
		/// <remarks>
		/// <para>
		/// 包括 <see cref="Bounds"/> 改变。
		/// </para>
		/// <para>
		/// 如果 <see cref="Location"/> 和 <see cref="Size"/> 能够从 <see cref="Bounds"/> 推算出来，则
		/// <see cref="BoundsChanged2"/> 和 <see cref="BoundsChanged"/> 将同时发生。如果二者都是被独立、
		/// 非显示地设置的，则 <see cref="BoundsChanged2"/> 将在其中一个属性发生变化时发生。
		/// </para>
		/// </remarks>
		private event ValueChangedRoutedEventHandler<Rect> BoundsChanged2
		{
			add { AddHandler(BoundsChanged2Event, value); }
			remove { RemoveHandler(BoundsChanged2Event, value); }
		}

		/// <summary>标识 <see cref="BoundsChanged2"/> 和相关附加事件的路由事件标识符。</summary>
		public static readonly RoutedEvent BoundsChanged2Event;

		/// <inheritdoc cref="Rotation" />
		/// <summary>在 <see cref="Rotation"/> 更改的时间发生。</summary>
		public event ValueChangedRoutedEventHandler<double> Rotated
		{
			add { AddHandler(RotatedEvent, value); }
			remove { RemoveHandler(RotatedEvent, value); }
		}

		/// <summary>标识 <see cref="Rotated"/> 和相关附加事件的路由事件标识符。</summary>
		public static readonly RoutedEvent RotatedEvent;
		#endregion

		#region 方法

		/// <summary>
		/// Rotates the content panel about its centre; its Angle is the Rotation value.
		/// </summary>
		private readonly RotateTransform _rotateTransform;
		/// <summary>
		/// Its X and Y are the Location.
		/// </summary>
		private readonly TranslateTransform _translateTransform;
		/// <summary>
		/// Its Matrix is the Transform value.
		/// </summary>
		private readonly MatrixTransform _matrixTransform;
		/// <summary>
		/// True while the Bounds setter writes Location and Size; the setters, OnBoundsChanged,
		/// OnRotationChanged and OnSizeChanged all check it to skip per-part notifications.
		/// </summary>
		private bool _isSettingFromOwnBoundsProperty;
		private RectangleGeometry _outlineGeometry;

		#region SetErasedClip

		/// <summary>根据橡皮擦轨迹更改 <see cref="ClipGeometry"/>。</summary>
		/// <param name="sizeChanged">此元素是否经过缩放。</param>
		/// <param name="erasedGeometry">
		/// 橡皮擦轨迹的描画区域。坐标空间为元素的本地空间；值为 <see langword="null"/> 时不合并擦除区域。
		/// </param>
		/// <param name="scale">当 <see cref="Bounds"/> 缩放发生改变时，提供缩放比。</param>
		public virtual void SetErasedClip(Geometry erasedGeometry, bool sizeChanged, ScaleTransform scale = null)
		{
			// Nothing happens unless the element is erasable and already has a clip geometry.
			if (!IsErasable || ClipGeometry == null)
				return;

			bool isErased = IsErased;
			// The loop body returns on its first pass, so it acts as an if for already-erased
			// elements.
			while (isErased)
			{
				isErased = sizeChanged;
				// Without a resize (or without a scale), the eraser path is subtracted from the
				// clip; with both, the clip is scaled instead and erasedGeometry is ignored.
				if (!sizeChanged || scale == null)
				{
					if (erasedGeometry != null)
					{
						ClipGeometry = Geometry.Combine(
							ClipGeometry, erasedGeometry,
							GeometryCombineMode.Exclude, null);
					}
					return;
				}
				// The new matrix keeps only the scale entries: the existing M11 and M22 are
				// multiplied by the ratios (e.g. 1.5 × 2 gives 3), while offsets and skew are set
				// to 0.
				var transform = ClipGeometry.Transform as MatrixTransform;
				if (transform == null)
				{
					transform = new MatrixTransform(new Matrix(scale.ScaleX, 0, 0, scale.ScaleY, 0, 0));
				}
				else
				{
					transform = new MatrixTransform(
						transform.Matrix.M11 * scale.ScaleX, 0, 0, transform.Matrix.M22 * scale.ScaleY, 0, 0);
				}
				ClipGeometry.Transform = transform;
				return;
			}

			// For an element not yet erased, the clip is reset to a rectangle of its size at the
			// origin; erasedGeometry is not applied in this branch.
			var geo = new PathGeometry();
			geo.AddGeometry(new RectangleGeometry(new Rect(new Point(0, 0), Bounds.Size)));
			ClipGeometry = geo;
		}
		#endregion

		/// <summary>获取可视化父级内非逻辑子元素的数目。</summary>
		/// <returns>父级内子级的数目。</returns>
		protected sealed override int VisualChildrenCount
		{
			// At most one visual child, the panel, and it is counted only while the panel holds
			// content.
			get { return _childrenContainer.ContainsValidContent ? 1 : 0; }
		}

		/// <summary>返回集合中与父级 <see cref="Visual"/> 关联的子级。</summary>
		/// <returns>
		/// 这些子项中的某个 <see cref="Visual"/> 的父级。 父级使用其自身的 <see cref="System.Windows.Media.VisualCollection"/> 来管理子级。
		/// </returns>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="index" /> 超出范围，该范围从 0（包含）延伸到 <see cref="Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Framework.Element.VisualChildrenCount" /> （不包含）。
		/// </exception>
		protected sealed override Visual GetVisualChild(int index)
		{
			// Index 0 maps to the panel; any other index, or a panel without content, yields null.
			if (_childrenContainer.ContainsValidContent)
			{
				if (index == 0)   //合法结点集合只有一个：_childrenContainer
					return _childrenContainer;
				--index;
			}
			return null;
		}

		/// <inheritdoc />
		/// <remarks>
		/// 若为画布子元素，则测量尺寸总为 <see cref="Size"/>。
		/// </remarks>
		protected override Size MeasureOverride(Size availableSize)
		{
			Size desiredSize;
			// An empty panel makes the element desire zero size, which leaves IsBoundsInitialzied
			// false unless both Width and Height are set.
			if (!_childrenContainer.ContainsValidContent)
			{
				desiredSize = new Size();
			}
			else
			{
				// Measured with the same available size, so the element desires the largest width
				// and height found among the panel's children.
				_childrenContainer.Measure(availableSize);
				// NOTE: ElementLogicalPanel 的测量尺寸一定等于 Content 的测量尺寸。
				desiredSize = _childrenContainer.DesiredSize;
			}
			return desiredSize;
		}

		/// <inheritdoc />
		/// <remarks>
		/// 任意情况下，布局尺寸总为 <see cref="Size"/>。
		/// </remarks>
		protected override Size ArrangeOverride(Size finalSize)
		{
			Rect childBounds;
			if (!_childrenContainer.ContainsValidContent)
			{
				childBounds = new Rect(finalSize);
			}
			else
			{
				// The panel always receives the full final rectangle, so the content is laid out
				// at the element's own size.
				childBounds = new Rect(finalSize);
				_childrenContainer.Arrange(childBounds);
			}
			var asTransformedBoundsHost = this as ITransformedBounds;
			if (asTransformedBoundsHost != null)
			{
				Rect transformedBounds = asTransformedBoundsHost.TransformedBounds;
				childBounds = new Rect(transformedBounds.Size);
				if (!childBounds.IsEmpty)
				{
					childBounds.Offset(transformedBounds.Location - Location);
				}
			}

			// The element always reports exactly the size it was given.
			return finalSize;
		}
		#endregion

		#region Events

		/// <summary>引发 <see cref="PropertyChanged"/> 事件。</summary>
		/// <param name="propertyName">已更改的属性名。</param>
		protected virtual void OnPropertyChanged(
			[CallerMemberName]string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#region INotifyPropertyChanged 成员

		/// <summary>当属性值发生更改时发生。</summary>
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		/// <inheritdoc/>
		/// <remarks>
		/// 继承类重写此方法时，应根据 <see cref="Size"/>（或类似方法）创建一个 <see cref="Geometry"/> 对象。
		/// 如果没有调用 <see cref="IOutlineDefinetionContext.IncludeLineThickness"/>，则本方法假设该元素为填充实体，
		/// 不存在线条描边。
		/// </remarks>
		public virtual Geometry DefineOutline(IOutlineDefinetionContext context)
		{
			// Reading Size may force layout; the cached rectangle starts at (0,0), so the outline
			// is in local coordinates before any rotation or render transform is applied.
			var size = Size;
			if (!_outlineGeometry.Rect.Size.Equals(size))
			{
				_outlineGeometry.Rect = new Rect(Size);
			}
			return _outlineGeometry;
		}

		#endregion

		#region Mask

		/// <summary>获取或设置一个值，指示此图形的外接区域包含蒙版。</summary>
		public bool HasMask { get; set; }
		#endregion

		#region Erasable

		/// <summary>获取或设置一个值，该值指示此图形是否允许被橡皮擦擦除。</summary>
		public bool IsErasable { get; set; }
		/// <summary>获取或设置一个值，该值指示此图形是否被橡皮擦已被擦除过。</summary>
		public bool IsErased { get; set; }
		#endregion

		#region LogicalOriginPoint

		/// <summary>获取或设置图形变换的逻辑原点。</summary>
		/// <remarks>
		/// <para>
		/// 逻辑原点用于绘制本元素的所有变换，如旋转、矩阵变换。
		/// </para>
		/// <para>
		/// 逻辑原点定义在本元素的坐标空间下，在父元素的坐标空间下的绝对坐标等于 <see cref="Bounds"/> 的 <c>Location</c>
		/// 加上实际 <see cref="Size"/> 乘以逻辑原点。大小可由实际尺寸（<see cref="FrameworkElement.DesiredSize"/>）
		/// 和显式宽高（<see cref="FrameworkElement.Width"/>、<see cref="FrameworkElement.Height"/> 属性）
		/// 得到。
		/// </para>
		/// </remarks>
		public Point LogicalOriginPoint { get; set; }
		#endregion

		#region Helpers
		/// <summary>
		/// Counts as initialized once layout has produced a non-zero DesiredSize, or once both
		/// Width and Height are set; setting only one dimension is not enough.
		/// </summary>
		private bool IsBoundsInitialzied => DesiredSize != default(Size) || (!double.IsNaN(Width) && !double.IsNaN(Height));
		protected void OnRotationChanged(double oldAngle, double newAngle)
		{
			// Suppressed during a Bounds assignment; the Rotation setter also calls this only
			// after initialization.
			if (_isSettingFromOwnBoundsProperty)
				return;

			OnPropertyChanged(nameof(Rotation));
			RaiseEvent(new ValueChangedRoutedEventArgs<double>(RotatedEvent, oldAngle, newAngle, this));
		}

		protected void OnBoundsChanged(Rect oldBounds, Rect newBounds)
		{
			if (_isSettingFromOwnBoundsProperty)
				return;

			// Clips are rescaled only when width or height changes by more than 0.01, using the
			// new-to-old ratios; e.g. 100×50 to 200×50 gives a scale of (2, 1). A pure move skips
			// this step.
			if (Math.Abs(oldBounds.Width - newBounds.Width) > 0.01 || Math.Abs(oldBounds.Height - newBounds.Height) > 0.01)
			{
				SetErasedClip(null, true, new ScaleTransform(newBounds.Width / oldBounds.Width, newBounds.Height / oldBounds.Height));
				SetMaskClip(null, true, new ScaleTransform(newBounds.Width / oldBounds.Width, newBounds.Height / oldBounds.Height));
			}
			// PropertyChanged and BoundsChanged are raised whether or not the size changed.
			OnPropertyChanged(nameof(Bounds));
			RaiseEvent(new ValueChangedRoutedEventArgs<Rect>(BoundsChangedEvent, oldBounds, newBounds, this));
		}

		private void SetMaskClip(Geometry erasedGeometry, bool sizeChanged, ScaleTransform scale = null)
		{
			// Works like SetErasedClip but only for masked elements, and a new mask shape is
			// unioned into the clip rather than subtracted.
			if (!HasMask || ClipGeometry == null)
				return;

			// A resize rescales the clip's transform the same way as SetErasedClip, keeping only
			// the scale entries.
			if (sizeChanged && scale != null)
			{
				var transform = ClipGeometry.Transform as MatrixTransform;
				if (transform != null)
				{
					transform = new MatrixTransform(
						transform.Matrix.M11 * scale.ScaleX, 0,
						0, transform.Matrix.M22 * scale.ScaleY,
						0, 0);
				}
				else
				{
					transform = new MatrixTransform(
						scale.ScaleX, 0, 0, scale.ScaleY,
						0, 0);
				}
				ClipGeometry.Transform = transform;
				return;
			}
			if (erasedGeometry == null)
				return;

			ClipGeometry = Geometry.Combine(
				ClipGeometry, erasedGeometry, GeometryCombineMode.Union,
				null);
		}

		private bool _isRaisingBoundsChanged2;

		private void RaiseBoundsChanged2(Rect oldBounds, Rect newBounds)
		{
			// Re-entrancy guard: any Location or SizeChanged path that reaches this method again
			// from inside a BoundsChanged2 handler throws InvalidOperationException.
			if (_isRaisingBoundsChanged2)
			{
				throw new InvalidOperationException(
					"Bounds is not allowed to set explicitly or implicitly during BoundsChanged2 Event.");
			}

			_isRaisingBoundsChanged2 = true;
			try
			{
				RaiseEvent(new ValueChangedRoutedEventArgs<Rect>(
					BoundsChanged2Event, oldBounds, newBounds, this));
			}
			finally
			{
				// Cleared in finally so a handler that throws does not leave the guard set.
				_isRaisingBoundsChanged2 = false;
			}
		}
		#endregion

		#region 事件处理程序
		private void OnSizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (_isSettingFromOwnBoundsProperty)
				return;

			OnPropertyChanged(nameof(Bounds));
			// A size change keeps the location, so both rectangles share it and differ only in
			// size.
			var location = Location;

			RaiseBoundsChanged2(
				new Rect(location, e.PreviousSize),
				new Rect(location, e.NewSize));
		}

		#endregion

		#region 接口

		#region IDefaultRotationInfoHost 成员

		/// <summary>默认情况下，定义是否显示旋转中心。</summary>
		bool IDefaultRotationInfoHost.IsVisibleByDefault => IsRotateOriginShownByDefault;

		#endregion

		#endregion
	}
}
