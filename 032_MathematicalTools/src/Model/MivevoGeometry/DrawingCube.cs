using System.Windows;
using System.Windows.Media.Media3D;
using MathematicalTools.Model.MivevoGeometry.Geometry3D;
using MathematicalTools.Model.MivevoGeometry.Geometry3D.Cube;
using MathematicalTools.Model.MivevoGeometry.Subject;

namespace MathematicalTools.Model.MivevoGeometry
{
    /// <summary>
    /// Cube scaled evenly on all three axes by Rate.
    /// </summary>
    public class DrawingCube : DrawingGeometry3D<CubeElement>
    {
        private static readonly double Rate = 2.5;

        public override Geometry3DElement ToDefaultElement3D(Point center)
        {
            // Scale the stored size for this placement only, so every placement starts from the
            // same default.
            return ToDefaultElement3D(center, new Size3D(DefaultGeometrySize.X * Rate, DefaultGeometrySize.Y * Rate, DefaultGeometrySize.Z * Rate));
        }
    }
}
