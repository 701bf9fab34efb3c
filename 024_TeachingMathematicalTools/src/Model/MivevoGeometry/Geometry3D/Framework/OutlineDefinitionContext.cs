/*
 * Collects line-thickness information while an element defines its outline.
 * ElementOutline.GetExternalBounds reads IsThicknessIncluded and Thickness afterwards to decide
 * whether it must still widen the bounds itself.
 */
using System.Windows.Media;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Framework
{
	internal class OutlineDefinitionContext : IOutlineDefinetionContext
	{
		public OutlineDefinitionContext()
		{
		}

		/// <summary>
		/// Records a thickness without marking it as included, so GetExternalBounds widens the
		/// outline later unless the thickness is nearly zero.
		/// </summary>
		public void SetLineThickness(double thickness)
		{
			Thickness = thickness;
		}

		#region 线宽
		internal bool IsThicknessIncluded { get; private set; }

		internal double Thickness { get; private set; }

		public Geometry IncludeLineThickness(Geometry geometry, double thickness)
		{
			IsThicknessIncluded = true;
			Thickness = thickness;

			// The brush only satisfies Pen; the widened shape depends on the thickness, and the
			// union keeps the fill inside the stroke.
			Geometry rtnGeometry = geometry.GetWidenedPathGeometry(new Pen(DefaultPenBrush, thickness));
			return Geometry.Combine(rtnGeometry, geometry, GeometryCombineMode.Union, null);
		}
		#endregion

		private static readonly Brush DefaultPenBrush;

		static OutlineDefinitionContext()
		{
			DefaultPenBrush = Brushes.White;
		}
	}
}
