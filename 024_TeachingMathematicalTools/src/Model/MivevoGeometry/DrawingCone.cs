namespace Teaching.MathematicalTools.Model.MivevoGeometry
{
    using System.Windows;
    using Geometry3D;
    using Geometry3D.Cone;
    using Subject;

    /// <summary>
    /// Cone with its default height raised before placement.
    /// </summary>
    public class DrawingCone : DrawingGeometry3D<ConeElement>
    {
        public override Geometry3DElement ToDefaultElement3D(Point center)
        {
            // The base size is stretched for this element only. From the base (2,2,2) each call
            // gives (2,5,2).
            return ToDefaultElement3D(center, new System.Windows.Media.Media3D.Size3D(
                    DefaultGeometrySize.X, DefaultGeometrySize.Y * 2.5, DefaultGeometrySize.Z));
        }
    }
}
