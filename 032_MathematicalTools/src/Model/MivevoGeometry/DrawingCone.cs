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
            // This assigns the shared field, so every call stretches it again: 2 becomes 5, then
            // 12.5 on the next call.
            DefaultGeometrySize = new Size3D(DefaultGeometrySize.X, DefaultGeometrySize.Y * 2.5, DefaultGeometrySize.Z);
            return base.ToDefaultElement3D(center);
        }
    }
}
