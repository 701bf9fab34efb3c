using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JalleRen.Core.Extensions;
using JalleRen.Core.Util;

namespace Teaching.Core.Extensions
{
	/// <summary>
	/// 提供 单击 使元素移动到最顶层 的相关方法和属性
	/// </summary>
	public class ClickToFrontFrameworkElement
	{
		#region ClickToFront

		/// <summary>
		/// ClickToFront WPF 附加属性
		/// </summary>
		public static readonly DependencyProperty ClickToFrontProperty = DependencyProperty.RegisterAttached("ClickToFront", typeof(bool), typeof(ClickToFrontFrameworkElement), new PropertyMetadata(false, OnClickToFrontChangedCallback));
		/// <summary>
		/// Attached-property accessors; setting true wires the click and unload handlers.
		/// </summary>
		public static bool GetClickToFront(FrameworkElement element) => (bool)element.GetValue(ClickToFrontProperty);

		public static void SetClickToFront(FrameworkElement element, bool value) => element.SetValue(ClickToFrontProperty, value);


		private static void OnClickToFrontChangedCallback(DependencyObject d,
			DependencyPropertyChangedEventArgs e)
		{
			if (d is FrameworkElement element)
			{
				if ((bool)e.NewValue)
				{
					// These are static handlers, so the element holds no reference back to this
					// class.
					element.PreviewMouseLeftButtonUp += Element_PreviewMouseLeftButtonUp;
					// Handlers are removed on unload and added again when the element is loaded
					// while ClickToFront is still true.
					element.Unloaded += Element_Unloaded;
				}
				else
				{
					RemoveEventHandler(element);
				}
			}
		}

		private static void Element_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (sender is FrameworkElement element)
			{
				// The counter restarts at each click so the climb up the parents begins again from
				// the clicked element.
				SetWorkedAncestorLevel(element, 0);
				ResetZIndexAndBringElementToFront(element);
			}
		}
		#endregion

		#region Ancestor
		/// <summary>
		/// 移动父级 层次
		/// </summary>
		public static readonly DependencyProperty AncestorLevelProperty =
			DependencyProperty.RegisterAttached("AncestorLevel", typeof(int), typeof(ClickToFrontFrameworkElement),
				new PropertyMetadata(1));

		/// <summary>
		/// 已经移动父级 层次
		/// </summary>
		private static readonly DependencyProperty WorkedAncestorLevelProperty =
			DependencyProperty.RegisterAttached("WorkedAncestorLevel", typeof(int), typeof(ClickToFrontFrameworkElement),
				new PropertyMetadata(0));

		/// <summary>
		/// 获取 移动父级 层次
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static int GetAncestorLevel(DependencyObject obj) => (int)obj.GetValue(AncestorLevelProperty);

		/// <summary>
		/// 设置 移动父级 层次
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="value"></param>
		public static void SetAncestorLevel(DependencyObject obj, int value) => obj.SetValue(AncestorLevelProperty, value);


		/// <summary>
		/// 获取 已经移动层次
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		private static int GetWorkedAncestorLevel(DependencyObject obj) => (int)obj.GetValue(WorkedAncestorLevelProperty);

		/// <summary>
		/// 设置 已经移动层次
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="value"></param>
		private static void SetWorkedAncestorLevel(DependencyObject obj, int value) => obj.SetValue(WorkedAncestorLevelProperty, value);

		/// <summary>
		/// 重置 元素及父级的 层次
		/// </summary>
		/// <param name="element"></param>
		private static void ResetZIndexAndBringElementToFront(FrameworkElement element)
		{
			// The level count rises only where the parent is a Panel; other parents are passed
			// through without counting.
			if (element.Parent is Panel panel)
			{
				SetWorkedAncestorLevel(element, GetWorkedAncestorLevel(element) + 1);
				var elements = panel.Children.OfType<UIElement>();
				// A single child is already in front, so no reordering is done.
				if (elements.Count() >= 2)
				{
					// Duplicate ZIndex values are first renumbered 1..n so that moving one element
					// to the front gives a strict order.
					ResetZIndexWhenExistRepetition(elements);
					ElementLevel.BringElementToFront(element, elements);
				}
			}

			// The remaining level count is carried up from the element that was clicked; with the
			// default AncestorLevel of 1 only the clicked element's own panel is reordered.
			if (GetWorkedAncestorLevel(element) < GetAncestorLevel(element) && element.Parent is FrameworkElement ancestor)
			{
				SetWorkedAncestorLevel(ancestor, GetAncestorLevel(ancestor) - (GetAncestorLevel(element) - GetWorkedAncestorLevel(element)));
				ResetZIndexAndBringElementToFront(ancestor);
			}
		}

		private static void Element_Unloaded(object sender, RoutedEventArgs e)
		{
			if (sender is FrameworkElement element)
			{
				RemoveEventHandler(element);
				element.Loaded -= Element_Loaded;
				element.Loaded += Element_Loaded;
			}
		}

		private static void Element_Loaded(object sender, RoutedEventArgs e)
		{
			if (sender is FrameworkElement element)
			{
				element.Loaded -= Element_Loaded;
				if (GetClickToFront(element))
				{
					RemoveEventHandler(element);
					element.PreviewMouseLeftButtonUp += Element_PreviewMouseLeftButtonUp;
					element.Unloaded += Element_Unloaded;
				}
			}
		}

		/// <summary>
		/// 解除事件绑定
		/// </summary>
		/// <param name="element"></param>
		private static void RemoveEventHandler(FrameworkElement element)
		{
			element.PreviewMouseLeftButtonUp -= Element_PreviewMouseLeftButtonUp;
			element.Unloaded -= Element_Unloaded;
		}
		#endregion

		#region private

		private static void ResetZIndexWhenExistRepetition(System.Collections.Generic.IEnumerable<UIElement> elements)
		{
			var hasRepetition = elements.GroupBy(element => Panel.GetZIndex(element)).Any(g => g.Count() >= 2);
			if (hasRepetition)
			{
				int newValue = 1;
				// OrderBy is stable, so elements with equal ZIndex keep their child order; for
				// example ZIndex values 0, 0, 5 become 1, 2, 3.
				elements.OrderBy(element => Panel.GetZIndex(element)).ForEach(element => Panel.SetZIndex(element, newValue++));
			}
		}

		#endregion
	}
}
