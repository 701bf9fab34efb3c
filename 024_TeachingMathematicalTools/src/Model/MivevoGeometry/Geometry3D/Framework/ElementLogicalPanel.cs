/*
 * A content panel owned by Element that stacks all its children at the same full size and paints a
 * background rectangle behind them. It attaches itself to the owner through the addVisualChild
 * callback when it gains content or a background, and detaches through removeVisualChild when it
 * has neither. _isEmpty records the last state so each callback runs once per transition. The
 * check runs from OnRender and OnChildrenChanged.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using JalleRen.Core.Extensions;
using Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Framework;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Framework
{
	internal class ElementLogicalPanel : FrameworkElement
	{
		public static readonly DependencyProperty BackgroundProperty;

		/// <summary>获取或设置一个 <see cref="Brush"/>，用于填充图形描绘区域以外的空隙。</summary>
		public Brush Background
		{
			get { return (Brush)GetValue(BackgroundProperty); }
			set { SetValue(BackgroundProperty, value); }
		}

		private readonly UIElement _parent;
		private readonly Action<Visual> _addVisualChild;
		private readonly Action<Visual> _removeVisualChild;

		/// <summary>获取此画布的 <see cref="UIElement"/> 子级集合。</summary>
		/// <returns><see cref="System.Windows.Media.VisualCollection"/>，表示子级对象的集合。</returns>
		public UIElementCollection Children { get; }

		/// <summary>
		/// True whenever Children holds at least one UIElement, whatever its type.
		/// </summary>
		internal bool ContainsValidContent => Children.OfType<UIElement>()
			.Any(x => x is ElementLogicalPanel || !(x is ElementLogicalPanel));

		/// <summary>
		/// Starts true because the panel is not attached to its owner until content or a background
		/// appears.
		/// </summary>
		private bool _isEmpty = true;

		public ElementLogicalPanel(FrameworkElement logicalParent, Action<Visual> addVisualChild, Action<Visual> removeVisualChild)
		{
			if (logicalParent == null) throw new ArgumentNullException(nameof(logicalParent));
			if (addVisualChild == null) throw new ArgumentNullException(nameof(addVisualChild));
			if (removeVisualChild == null) throw new ArgumentNullException(nameof(removeVisualChild));
			// The panel is the visual parent of its children, and the owning element is their
			// logical parent.
			Children = new NotificationUIElementCollection(this, logicalParent,
				OnChildrenChanged);
			_parent = logicalParent;
			_addVisualChild = addVisualChild;
			_removeVisualChild = removeVisualChild;
		}

		static ElementLogicalPanel()
		{
			BackgroundProperty = DependencyProperty.Register(
				"Background", typeof(Brush), typeof(ElementLogicalPanel),
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
		}

		protected override int VisualChildrenCount
		{
			get { return Children.Count; }
		}

		protected override Visual GetVisualChild(int index)
		{
			return Children[index];
		}

		protected override IEnumerator LogicalChildren
		{
			get { return Children.GetEnumerator(); }
		}

		protected override Size MeasureOverride(Size availableSize)
		{
			double x = 0, y = 0;
			// The desired size is the largest width and the largest height over all children; e.g.
			// children of 40×10 and 20×30 give 40×30.
			Children.OfType<UIElement>()?.ForEach(item =>
			{
				item.Measure(availableSize);
				var itemDesiredSize = item.DesiredSize;
				x = Math.Max(itemDesiredSize.Width, x);
				y = Math.Max(itemDesiredSize.Height, y);
			});
			return new Size(x, y);
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			Children.OfType<UIElement>()?.ForEach(item =>
			{
				// Every child is arranged over the whole final rectangle at (0,0), so children
				// overlap.
				item.Arrange(new Rect(finalSize));
			});

			return finalSize;
		}

		protected override void OnRender(DrawingContext dc)
		{
			// Fills the whole arranged area; a null Background draws nothing.
			dc.DrawRectangle(Background, null, new Rect(0, 0, ActualWidth, ActualHeight));

			UpdateVisualTree();
		}

		private void OnChildrenChanged(object sender, EventArgs e)
		{
			UpdateVisualTree();
		}

		private void UpdateVisualTree()
		{
			// Empty means no content and no background; the owner's callback is called only when
			// this differs from the recorded state.
			if (!ContainsValidContent && Background == null)
			{
				if (_isEmpty)
					return;
				// finally records the new state even if the callback throws.
				try
				{
					OnChildrenDisappeared();
				}
				finally
				{
					_isEmpty = true;
				}
			}
			else
			{
				if (!_isEmpty)
					return;
				try
				{
					OnChildrenAppeared();
				}
				finally
				{
					_isEmpty = false;
				}
			}
		}

		#region 方法
		#region OnChildrenAppeared

		private void OnChildrenAppeared()
		{
			_addVisualChild(this);
		}
		#endregion
		#region OnChildrenDisappeared

		private void OnChildrenDisappeared()
		{
			_removeVisualChild(this);
		}
		#endregion
		#endregion

	}
}
