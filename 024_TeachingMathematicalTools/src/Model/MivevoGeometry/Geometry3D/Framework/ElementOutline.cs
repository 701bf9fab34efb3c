using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using JalleRen.Core.Core.Exceptions;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Framework
{
	/// <summary>定义 <see cref="Element"/> 的外接区域形状。</summary>
	public sealed class ElementOutline : DispatcherObject
	{
		#region 构造和析构。
		#region 构造函数
		public ElementOutline(Element associatedElement)
		{
			if (associatedElement == null) throw new ArgumentNullException(nameof(associatedElement));
			_associatedElement = associatedElement;
		}
		#endregion
		#endregion

		private readonly Element _associatedElement;

		/// <summary>获取外接区域的形状信息。</summary>
		/// <remarks>
		/// <para>
		/// 根据图形本身的样式，<see cref="Geometry"/> 已经对形状进行了变换。可能的变换包括：
		/// <see cref="Element.Rotation"/>、<see cref="UIElement.RenderTransform" />
		/// 等。
		/// </para>
		/// <para>
		/// <see cref="Geometry"/> 是计算出的。通常，若要获得外接区域的轮廓矩形，应该使用
		/// <see cref="System.Windows.Media.Geometry.Bounds" />。
		/// </para>
		/// </remarks>
		internal Geometry GetTransformInfo(OutlineDefinitionContext context = null)
		{
			// The context collects the line thickness that DefineOutline reports, so the caller
			// can widen the result afterwards.
			context = context ?? new OutlineDefinitionContext();
			// Elements that supply their own transformed bounds skip the rotation and render
			// transform below.
			if (_associatedElement is ITransformedBounds)
			{
				return new RectangleGeometry(((ITransformedBounds)_associatedElement).TransformedBounds);
			}

			// Rotation is always taken around the centre of the size, matching the (0.5, 0.5)
			// origin that Element sets in its constructor.
			var referOrigin = new Rect(_associatedElement.Bounds.Size).Center();
			var angle = _associatedElement.Rotation;
			var geo = _associatedElement.DefineOutline(context);

			if (geo != null)
			{
				// The outline is cloned because DefineOutline can return a cached geometry.
				// Setting Transform on it directly would change that cached geometry.
				var rtnGeometry = geo.Clone();
				var transformGroup = new TransformGroup();
				// The order is rotation, then the geometry's own transform, then translation and
				// the matrix.
				transformGroup.Children.Add(new RotateTransform
				{
					Angle = angle,
					CenterX = referOrigin.X,
					CenterY = referOrigin.Y
				});
				if (rtnGeometry.Transform != null && !rtnGeometry.Transform.Equals(Transform.Identity))
					transformGroup.Children.Add(rtnGeometry.Transform);
				transformGroup.Children.Add(_associatedElement.RenderTransform);
				rtnGeometry.Transform = transformGroup;

				return rtnGeometry;
			}
			// When there is no outline, a unit square at the origin is returned instead of null.
			return new RectangleGeometry(new Rect(new Point(0, 0), new Point(1, 1)));
		}

		/// <summary>
		/// 返回包含矩形轮廓的最大矩形，其中包含当前 <see cref="ElementOutline"/> 对象，指定相对于一个 <see cref="UIElement"/> 的坐标系。
		/// </summary>
		/// <param name="relativeTo">此 <see cref="Element"/> 的 <see cref="UIElement.RenderTransform"/> 指向的 <see cref="UIElement"/>。</param>
		/// <param name="includeOutlineThickness">是否包含轮廓线条的线宽。若为 <see langword="false"/> ，则返回的外接区域仅包含此图形的填充区域。</param>
		/// <returns>相对于传入 参数<paramref name="relativeTo"/> 的坐标系的外接矩形区域。</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="relativeTo"/> 为 <see langword="null" />。</exception>
		/// <exception cref="System.ArgumentException">
		/// <paramref name="relativeTo"/> 与 <see cref="ElementOutline"/> 不在同一个可视化树中。
		/// </exception>
		public Rect GetExternalBounds(UIElement relativeTo, bool includeOutlineThickness = true)
		{
			if (relativeTo == null) throw new ArgumentNullException(nameof(relativeTo));

			var rtnRect = GetExternalBounds(includeOutlineThickness);
			// Only the translation offset between the two elements is applied, not any rotation
			// between them.
			var offset = _associatedElement.TranslatePoint(new Point(0, 0), relativeTo);
			rtnRect.Offset(offset.X, offset.Y);

			return rtnRect;
		}

		/// <summary>
		/// 返回包含矩形轮廓的最大矩形，其中包含当前 <see cref="ElementOutline"/> 对象，指定在当前元素的坐标系。
		/// </summary>
		/// <param name="includeOutlineThickness">是否包含轮廓线条的线宽。若为 <see langword="false"/> ，则返回的外接区域仅包含此图形的填充区域。</param>
		/// <returns>当前元素坐标系下的外接矩形区域。</returns>
		public Rect GetExternalBounds(bool includeOutlineThickness = true)
		{
			var contest = new OutlineDefinitionContext();
			var rtnGeometry = GetTransformInfo(contest);
			// When DefineOutline already widened the geometry, or the thickness is within 0.125 of
			// zero, no further widening is done.
			if (!includeOutlineThickness ||
				contest.IsThicknessIncluded || Nearly.Equals(contest.Thickness, 0, 0.125))
				return rtnGeometry.Bounds;
			// The geometry is widened with the thickness the shape reported and merged with its
			// fill, so the bounds cover both the stroke and the interior.
			return contest.IncludeLineThickness(rtnGeometry, contest.Thickness).Bounds;
		}

		/// <summary>
		/// 指定外接区域的最终绘制区域。
		/// </summary>
		/// <param name="bounds">要定义的轮廓为最终的绘制区域的近似。</param>
		public void SetFinalBounds(Rect bounds)
		{
			// This goes through the Bounds setter, with all its validation and events.
			_associatedElement.Bounds = bounds;
		}
	}
}
