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
			// The shared DefaultGeometrySize field is replaced while the base class reads it, and
			// restored afterwards.
			var originalSize = DefaultGeometrySize;
			DefaultGeometrySize = new System.Windows.Media.Media3D.Size3D(
				DefaultGeometrySize.X,
				DefaultGeometrySize.Y * 2.5,
				DefaultGeometrySize.Z);
			try
			{
				return base.ToDefaultElement3D(center);
			}
			finally
			{
				DefaultGeometrySize = originalSize;
			}
		}
    }
}
