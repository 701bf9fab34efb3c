/*
 * Declares the steps a shape builder must supply: vertex positions, triangle index groups over
 * them, plane and line projections, and a 2D bounds geometry.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder
{
    public abstract class GeometryProjection
    {
        protected GeometryProjection()
        {
        }

        protected abstract IList<Point3D> CalculatePositions();

        protected abstract IList<List<int>> CalculateIndexes();

        public abstract IList<Plane3DProjection> BuildPlanes();

        public abstract IList<Line3DProjection> BuildLines();

        public abstract Geometry BuildGeometryBounds();
    }
}
