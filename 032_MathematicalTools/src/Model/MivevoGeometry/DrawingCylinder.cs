using System.Windows;
using System.Windows.Media.Media3D;
using MathematicalTools.Model.MivevoGeometry.Geometry3D;
using MathematicalTools.Model.MivevoGeometry.Subject;

namespace MathematicalTools.Model.MivevoGeometry
{
    /// <summary>
    /// Cylinder whose default height is stretched.
    /// </summary>
    public class DrawingCylinder : DrawingGeometry3D<CylinderElement>
    {
        public override Geometry3DElement ToDefaultElement3D(Point center)
        {
            // The scaled size is applied only for this element; the stored size is not changed.
            return ToDefaultElement3D(center, new Size3D(DefaultGeometrySize.X, DefaultGeometrySize.Y * 2.5, DefaultGeometrySize.Z));
        }
    }
}
