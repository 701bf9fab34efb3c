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
            // The scaled size is written back to the field, so repeated calls keep increasing Y:
            // 2, then 5, then 12.5.
            DefaultGeometrySize = new Size3D(DefaultGeometrySize.X, DefaultGeometrySize.Y * 2.5, DefaultGeometrySize.Z);
            return base.ToDefaultElement3D(center);
        }
    }
}
