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
			// The shared DefaultGeometrySize field is not changed; only this element is stretched.
			return ToDefaultElement3D(center, new System.Windows.Media.Media3D.Size3D(
				DefaultGeometrySize.X,
				DefaultGeometrySize.Y * 2.5,
				DefaultGeometrySize.Z));
		}
    }
}
