using System.Windows;
using System.Windows.Media.Effects;
using JalleRen.MathematicalTools.Model.MivevoGeometry.Subject;

namespace JalleRen.MathematicalTools.Model.MivevoGeometry
{
	/// <summary>
	/// A new cone is stretched along Y only, which makes it taller than it is wide.
	/// </summary>
	public class DrawingCone : DrawingGeometry3D<Geometry3D.Cone.ConeElement>
	{
		public override Geometry3D.Geometry3DElement ToDefaultElement3D(Point center)
		{
			// This assignment replaces the shared DefaultGeometrySize field before the base class
			// reads it.
			DefaultGeometrySize = new System.Windows.Media.Media3D.Size3D(
				DefaultGeometrySize.X,
				DefaultGeometrySize.Y * 2.5,
				DefaultGeometrySize.Z);
			return base.ToDefaultElement3D(center);
		}
    }
}
