/*
 * Builds the default cylinder model element, stretched along one axis only.
 */
using System.Windows;
using JalleRen.MathematicalTools.Model.MivevoGeometry.Subject;

namespace JalleRen.MathematicalTools.Model.MivevoGeometry
{
	public class DrawingCylinder : DrawingGeometry3D<Geometry3D.CylinderElement>
	{
		public override Geometry3D.Geometry3DElement ToDefaultElement3D(Point center)
		{
			// Only Y grows, so the base 2 × 2 × 2 becomes 2 × 5 × 2.
			return ToDefaultElement3D(center, new System.Windows.Media.Media3D.Size3D(
				DefaultGeometrySize.X,
				DefaultGeometrySize.Y *2.5,
				DefaultGeometrySize.Z));
		}
    }
}
