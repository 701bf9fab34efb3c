/*
 * Computes how much a Viewbox scales its child on each axis by comparing their rendered sizes.
 */
using System.Windows;
using System.Windows.Controls;

namespace JalleRen.Core.Extensions
{
	/// <summary>
	/// <see cref="Viewbox"/>的扩展方法
	/// </summary>
	public static class ViewboxExtension
	{
		/// <summary>
		/// 获取缩放因子
		/// </summary>
		/// <returns>缩放因子</returns>
		public static (double width, double height) GetScaleFactor(this Viewbox viewbox)
		{
			if (viewbox.Child != null)
			{
				if(viewbox.Child is FrameworkElement child)
				{
					// The child's margins count toward its size: a 400-wide viewbox over a
					// 180-wide child with margins of 10 on each side gives 2.0.
					var operableWith = viewbox.ActualWidth / (child.ActualWidth + child.Margin.Right + child.Margin.Left);
					var operableHeight = viewbox.ActualHeight / (child.ActualHeight + child.Margin.Top + child.Margin.Bottom);
					return (operableWith, operableHeight);
				}
			}
			// No child, or a child that is not a FrameworkElement, gives NaN on both axes.
			return (double.NaN, double.NaN);
		}
	}
}
