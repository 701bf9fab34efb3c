using System.Windows;
using System.Windows.Media.Media3D;
using MathematicalTools.Model.MivevoGeometry.Geometry3D;
using MathematicalTools.Model.MivevoGeometry.Geometry3D.Cone;
using MathematicalTools.Model.MivevoGeometry.Subject;

namespace MathematicalTools.Model.MivevoGeometry
{
    /// <summary>
    /// Cone whose default height is stretched while its width and depth stay the same.
    /// </summary>
    public class DrawingCone : DrawingGeometry3D<ConeElement>
    {
        public override Geometry3DElement ToDefaultElement3D(Point center)
        {
            // The shared size is stretched only for this element and is not changed.
            return ToDefaultElement3D(center, new Size3D(DefaultGeometrySize.X, DefaultGeometrySize.Y * 2.5, DefaultGeometrySize.Z));
        }
    }
}
