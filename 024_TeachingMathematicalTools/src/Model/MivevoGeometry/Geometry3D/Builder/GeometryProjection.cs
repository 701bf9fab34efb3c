/*
 * Declares what a solid builder supplies: its vertices, its face index lists, its projected lines
 * and planes, and its 2D outline. GeometryBuilder calls CalculatePositions and then
 * CalculateIndexes from InitData, and calls BuildGeometryBounds after each accepted viewport
 * change.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder
{
    public abstract class GeometryProjection
    {
        #region Protected Methods

        /// <summary>
        ///     构造Face并返回顶点列表
        /// </summary>
        protected abstract IList<Point3D> CalculatePositions();

        /// <summary>
        ///     计算Face的绘制顺序
        /// </summary>
        protected abstract IList<List<int>> CalculateIndexes();

        /// <summary>
        /// BuildLines
        /// </summary>
        public abstract IList<Line3DProjection> BuildLines();

        /// <summary>
        /// BuildPlanes
        /// </summary>
        public abstract IList<Plane3DProjection> BuildPlanes();

        /// <summary>
        /// BuildGeometryBounds
        /// </summary>
        public abstract Geometry BuildGeometryBounds(); 
        #endregion
    }
}
