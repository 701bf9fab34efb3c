/*
 * Builds a pipe, a hollow cylinder between an inner and an outer radius, centred on Center with
 * its height split evenly above and below. CalculatePositions makes four rings of Smoothness+1
 * points and appends them as inner-top, outer-top, inner-bottom, outer-bottom. CalculateIndexes
 * relies on that order by cutting Positions into four equal blocks. It returns four triangle
 * groups: the top ring face, the bottom ring face, the inner wall and the outer wall. Lines,
 * planes and the outline are returned empty.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Helper;
using JalleRen.Core.Extensions;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder
{
    public class PipeBuilder : GeometryBuilder
    {
        #region Test Proprerties

        /// <summary>
        /// Filled by CalculatePositions and then merged into Positions.
        /// </summary>
        private IList<Point3D> InnerTopPoints { get; set; }

        private IList<Point3D> OutterTopPoints { get; set; }

        private IList<Point3D> InnerBottomPoints { get; set; }

        private List<Point3D> OutterBottomPoints { get; set; }

        #endregion

        #region Private Properties

        /// <summary>
        /// Set by the constructor before InitData, because CalculatePositions reads them.
        /// </summary>
        private double InnerRadius;

        private double OutterRadius;

        private double Height;

        #endregion

        #region Constructors

        /// <summary>
        /// Defaults: outer radius DefaultRadius, inner radius DefaultRadius*Half/4 and height
        /// DefaultHeight/4.
        /// </summary>
        public PipeBuilder(Visual3D owner) : this(owner, DefaultRadius*MathHelper.Half/4, DefaultRadius, DefaultHeight/4) { }

        public PipeBuilder(Visual3D owner, double innerRadius, double outterRadius, double height) : base(owner)
        {
            InnerRadius = innerRadius;
            OutterRadius = outterRadius;
            Height = height;
            InitData();
        }

        #endregion

        #region Methods

        #region Public

        #endregion

        #region Protected

        protected override IList<Point3D> CalculatePositions()
        {
            var innerR = InnerRadius;
            var outterR = OutterRadius;
            var h = Height;
            // Top and bottom rings sit at plus and minus half the height.
            var up = h * MathHelper.Half;
            var down = -up;
            var empty = new Point3D();
            InnerTopPoints = new List<Point3D>();
            InnerBottomPoints = new List<Point3D>();
            OutterTopPoints = new List<Point3D>();
            OutterBottomPoints = new List<Point3D>();

            // The loop is inclusive, so each ring has Smoothness+1 points and the last one repeats
            // the first angle to close the ring; with Smoothness 72 that is 73 points.
            for (var i = 0; i <= Smoothness; i++)
            {
                InnerTopPoints.Add(GetPointAtCircle(innerR, i, up));
                InnerBottomPoints.Add(GetPointAtCircle(innerR, i, down));
                OutterTopPoints.Add(GetPointAtCircle(outterR, i, up));
                OutterBottomPoints.Add(GetPointAtCircle(outterR, i, down));
            }
            // Point3D is a struct, so each stored point is replaced by its offset copy.
            if (Center != empty)
            {
                // Rings are generated around the origin, so adding Center as a vector moves all
                // four; the step is skipped when Center is the origin.
                var offset = new Vector3D(Center.X, Center.Y, Center.Z);
                for (var i = 0; i < InnerTopPoints.Count; i++)
                {
                    InnerTopPoints[i] = InnerTopPoints[i] + offset;
                    InnerBottomPoints[i] = InnerBottomPoints[i] + offset;
                    OutterTopPoints[i] = OutterTopPoints[i] + offset;
                    OutterBottomPoints[i] = OutterBottomPoints[i] + offset;
                }
            }
            // This block order (inner-top, outer-top, inner-bottom, outer-bottom) is what
            // CalculateIndexes expects.
            var points = new List<Point3D>();
            foreach (var item in InnerTopPoints)
                points.Add(item);
            foreach (var item in OutterTopPoints)
                points.Add(item);
            foreach (var item in InnerBottomPoints)
                points.Add(item);
            foreach (var item in OutterBottomPoints)
                points.Add(item);
            return points;
        }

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
        /// With Smoothness 72, count is 73 and the blocks start at 0, 73, 146 and 219; each group
        /// holds 72 quads, or 144 triangles.
        /// </summary>
        protected override IList<List<int>> CalculateIndexes()
        {

            var count = Positions.Count / 4;
            var x1 = new List<int>();
            // Top face: inner-top point i joined to outer-top points i and i+1.
            for (var i = 0; i < count - 1; i++)
            {
                x1.Add(i);
                x1.Add(count + i);
                x1.Add(count + i + 1);

                x1.Add(i);
                x1.Add(count + i + 1);
                x1.Add(i + 1);
            }
            var x2 = new List<int>();
            // Bottom face: inner-bottom and outer-bottom rings, walked backwards so its triangles
            // wind the other way from the top face.
            for (var i = count - 1; i > 0; i--)
            {
                x2.Add(2 * count + i);
                x2.Add(3 * count + i);
                x2.Add(2 * count + i - 1);

                x2.Add(2 * count + i - 1);
                x2.Add(3 * count + i);
                x2.Add(3 * count + i - 1);
            }
            var y1 = new List<int>();
            // Inner wall: inner-top point i joined to inner-bottom points i and i+1.
            for (int i = 0; i < count - 1; i++)
            {
                y1.Add(i);
                y1.Add(2 * count + i + 1);
                y1.Add(2 * count + i);

                y1.Add(i);
                y1.Add(i + 1);
                y1.Add(2 * count + i + 1);
            }
            var y2 = new List<int>();
            // Outer wall: outer-top point i joined to outer-bottom points i and i+1.
            for (var i = 0; i < count - 1; i++)
            {
                y2.Add(count + i);
                y2.Add(3 * count + i);
                y2.Add(3 * count + i + 1);

                y2.Add(count + i);
                y2.Add(3 * count + i + 1);
                y2.Add(count + i + 1);
            }
            return new List<List<int>>() { x1, x2, y1, y2 };
        }

        #endregion

        #endregion
    }
}
