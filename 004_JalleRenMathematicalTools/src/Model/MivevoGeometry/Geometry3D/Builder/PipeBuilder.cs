/*
 * Builds a pipe (a hollow cylinder) as four rings of Smoothness + 1 vertices, at the inner and
 * outer radius and at y = ±Height * MathHelper.Half, shifted by Center. CalculatePositions
 * concatenates the rings as inner top, outer top, inner bottom, outer bottom. CalculateIndexes
 * relies on that order to stitch four triangle strips: the top and bottom annuli and the inner and
 * outer walls. It supplies no lines, no planes and an empty bounds outline.
 */
using JalleRen.Core.Extensions;
using JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Helper;
using JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Primitive;
using JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Util;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder
{
    public class PipeBuilder : GeometryBuilder
    {
        /// <summary>
        /// The four ring lists are rebuilt by every CalculatePositions call and are used only to
        /// assemble Positions.
        /// </summary>
        private IList<Point3D> InnerTopPoints { get; set; }

        private IList<Point3D> OutterTopPoints { get; set; }

        private IList<Point3D> InnerBottomPoints { get; set; }

        private List<Point3D> OutterBottomPoints { get; set; }

        private double InnerRadius;

        private double OutterRadius;

        private double Height;

        /// <summary>
        /// Inner radius is DefaultRadius * MathHelper.Half / 4, outer radius is DefaultRadius, and
        /// height is a quarter of DefaultHeight.
        /// </summary>
        public PipeBuilder(Visual3D owner) : this(owner, DefaultRadius * MathHelper.Half / 4, DefaultRadius, DefaultHeight / 4)
        {
        }

        /// <summary>
        /// The fields are set before InitData because CalculatePositions reads them. base(owner)
        /// uses the default smoothness and DefaultCenter.
        /// </summary>
        public PipeBuilder(Visual3D owner, double innerRadius, double outterRadius, double height) : base(owner)
        {
            this.InnerRadius = innerRadius;
            this.OutterRadius = outterRadius;
            this.Height = height;
            this.InitData();
        }

        protected override IList<Point3D> CalculatePositions()
        {
            var innerRadius = this.InnerRadius;
            var outterRadius = this.OutterRadius;
            var pipeLength = this.Height;
            var y1 = pipeLength * MathHelper.Half;
            var y2 = -pipeLength * MathHelper.Half;

            this.InnerTopPoints = new List<Point3D>();
            this.InnerBottomPoints = new List<Point3D>();
            this.OutterTopPoints = new List<Point3D>();
            this.OutterBottomPoints = new List<Point3D>();
            // 圆柱四个环的顶点
            for (var i = 0; i <= this.Smoothness; i++)
            {
                this.InnerTopPoints.Add(this.GetPointAtCircle(innerRadius, i, y1));
                this.InnerBottomPoints.Add(this.GetPointAtCircle(innerRadius, i, y2));
                this.OutterTopPoints.Add(this.GetPointAtCircle(outterRadius, i, y1));
                this.OutterBottomPoints.Add(this.GetPointAtCircle(outterRadius, i, y2));
            }

            // Skipped at the default center, where the offset would add nothing.
            if (this.Center != default(Point3D))
            {
                var offset = new Vector3D(this.Center.X, this.Center.Y, this.Center.Z);
                for (var i = 0; i < this.InnerTopPoints.Count; i++)
                {
                    this.InnerTopPoints[i] += offset;
                }

                for (var i = 0; i < this.InnerBottomPoints.Count; i++)
                {
                    this.InnerBottomPoints[i] += offset;
                }

                for (var i = 0; i < this.OutterTopPoints.Count; i++)
                {
                    this.OutterTopPoints[i] += offset;
                }

                for (var i = 0; i < this.OutterBottomPoints.Count; i++)
                {
                    this.OutterBottomPoints[i] += offset;
                }
            }

            // This ring order fixes the index blocks used by CalculateIndexes: inner top starts at
            // 0, outer top at count, inner bottom at 2·count, outer bottom at 3·count.
            var positions = new List<Point3D>();
            foreach (var point in this.InnerTopPoints)
            {
                positions.Add(point);
            }

            foreach (var point in this.OutterTopPoints)
            {
                positions.Add(point);
            }

            foreach (var point in this.InnerBottomPoints)
            {
                positions.Add(point);
            }

            foreach (var point in this.OutterBottomPoints)
            {
                positions.Add(point);
            }

            return positions;
        }

        /// <summary>
        /// Returns an empty outline, just as BuildLines and BuildPlanes return empty lists.
        /// </summary>
        public override Geometry BuildGeometryBounds()
        {
            return new PathGeometry();
        }

        public override IList<Line3DProjection> BuildLines()
        {
            return new List<Line3DProjection>();
        }

        public override IList<Plane3DProjection> BuildPlanes()
        {
            return new List<Plane3DProjection>();
        }

        /// <summary>
        /// count is the ring size, Smoothness + 1 (73 by default), and each strip has count - 1
        /// quads of two triangles.
        /// </summary>
        protected override IList<List<int>> CalculateIndexes()
        {
            var count = this.Positions.Count / 4;
            var topIndices = new List<int>();
            // The top annulus joins inner top vertex i and i+1 to the outer top ring. For i = 0
            // with count 73 the triangles are 0,73,74 and 0,74,1.
            for (var i = 0; i < count - 1; i++)
            {
                topIndices.Add(i);
                topIndices.Add(count + i);
                topIndices.Add(count + i + 1);
                topIndices.Add(i);
                topIndices.Add(count + i + 1);
                topIndices.Add(i + 1);
            }

            var bottomIndices = new List<int>();
            // Walks the bottom annulus backwards with inner and outer swapped relative to the top,
            // so its triangles wind the opposite way.
            for (var i = count - 1; i > 0; i--)
            {
                bottomIndices.Add(2 * count + i);
                bottomIndices.Add(3 * count + i);
                bottomIndices.Add(2 * count + i - 1);
                bottomIndices.Add(2 * count + i - 1);
                bottomIndices.Add(3 * count + i);
                bottomIndices.Add(3 * count + i - 1);
            }

            // Inner wall, joining inner top i to inner bottom 2·count + i.
            var leftIndices = new List<int>();
            for (var i = 0; i < count - 1; i++)
            {
                leftIndices.Add(i);
                leftIndices.Add(2 * count + i + 1);
                leftIndices.Add(2 * count + i);
                leftIndices.Add(i);
                leftIndices.Add(i + 1);
                leftIndices.Add(2 * count + i + 1);
            }

            // Outer wall, joining outer top to outer bottom, with vertex order opposite to the
            // inner wall's.
            var rightIndices = new List<int>();
            for (var i = 0; i < count - 1; i++)
            {
                rightIndices.Add(count + i);
                rightIndices.Add(3 * count + i);
                rightIndices.Add(3 * count + i + 1);
                rightIndices.Add(count + i);
                rightIndices.Add(3 * count + i + 1);
                rightIndices.Add(count + i + 1);
            }

            // Group order, which BuildSurfaces keeps in its children: top, bottom, inner wall,
            // outer wall.
            return new List<List<int>>
            {
                topIndices,
                bottomIndices,
                leftIndices,
                rightIndices
            };
        }
    }
}
