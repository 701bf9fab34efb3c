/*
 * Builds the default cube model element with every side stretched by the same factor, so it stays
 * a cube.
 */
using System.Windows;
using JalleRen.MathematicalTools.Model.MivevoGeometry.Subject;

namespace JalleRen.MathematicalTools.Model.MivevoGeometry
{
	public class DrawingCube : DrawingGeometry3D<Geometry3D.Cube.CubeElement>
	{
		/// <summary>
		/// With the base side of 2, every side becomes 2 × 2.5 = 5.
		/// </summary>
		private static readonly double Rate = 2.5;
		public override Geometry3D.Geometry3DElement ToDefaultElement3D(Point center)
		{
			return ToDefaultElement3D(center, new System.Windows.Media.Media3D.Size3D(
				DefaultGeometrySize.X * Rate,
				DefaultGeometrySize.Y * Rate,
				DefaultGeometrySize.Z * Rate));
		}
	}
}
