namespace Teaching.MathematicalTools.Model.MivevoGeometry
{
    using System.Windows;
    using Geometry3D;
    using Subject;

    /// <summary>
    /// Cylinder with its default height raised before placement.
    /// </summary>
    public class DrawingCylinder : DrawingGeometry3D<CylinderElement>
    {
        public override Geometry3DElement ToDefaultElement3D(Point center)
        {
            // From the base (2,2,2) each call gives (2,5,2), the same ratio as the cone.
            return ToDefaultElement3D(center, new System.Windows.Media.Media3D.Size3D(
                    DefaultGeometrySize.X, DefaultGeometrySize.Y * 2.5, DefaultGeometrySize.Z));
        }
    }
}
