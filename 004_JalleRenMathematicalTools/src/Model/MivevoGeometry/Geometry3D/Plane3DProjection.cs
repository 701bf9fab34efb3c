/*
 * Value type that bundles a plane's 3D normal and centre with their 2D projected counterparts and
 * the projected vertex points. All five values are set only through the constructor. The vertex
 * sequence is stored as the given reference, so later changes to the caller's collection show
 * through it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Media3D;

namespace JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    /// <summary>
    /// 3D投影
    /// </summary>
    public struct Plane3DProjection
    {
        /// <summary>
        /// 3D投影
        /// </summary>
        public Plane3DProjection
        (
            Vector3D normal3D,
            Vector normal,
            Point3D center3D,
            Point center,
            IEnumerable<Point> vertices
        )
        {
            // A struct constructor has to assign every auto-property before it returns, so all
            // five are set here.
            Normal3D = normal3D;
            Normal = normal;
            Center3D = center3D;
            Center = center;
            Vertices = vertices;
        }
        /// <summary>
        /// 法向量
        /// </summary>
        private Vector3D Normal3D { get; set; }
        /// <summary>
        /// 法向量
        /// </summary>
        private Vector Normal { get; set; }
        /// <summary>
        /// 中心位置
        /// </summary>
        private Point3D Center3D { get; set; }
        /// <summary>
        /// 中心位置
        /// </summary>
        private Point Center { get; set; }
        /// <summary>
        /// 顶点
        /// </summary>
        private IEnumerable<Point> Vertices { get; set; }
    }
}
