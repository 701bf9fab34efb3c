/*
 * Supplies the default 3D cube to place on the canvas. It builds a CubeElement whose model size is
 * the shared base size scaled by Rate on every axis, centred on the given point.
 */
namespace Teaching.MathematicalTools.Model.MivevoGeometry
{
    using System.Windows;
    using Geometry3D;
    using Geometry3D.Cube;
    using Subject;
    public class DrawingCube : DrawingGeometry3D<CubeElement>
    {
        /// <summary>
        /// One factor on all three axes keeps the default shape a cube rather than a box.
        /// </summary>
        private static readonly double Rate = 2.5;
        
        public override Geometry3DElement ToDefaultElement3D(Point center)
        {
            // From the base (2,2,2) each call gives (5,5,5); the stored field is not changed.
            return ToDefaultElement3D(center, new System.Windows.Media.Media3D.Size3D(
                    DefaultGeometrySize.X * Rate, DefaultGeometrySize.Y * Rate, DefaultGeometrySize.Z * Rate));
        }
    }
}
