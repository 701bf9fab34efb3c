/*
 * Builds a cone mesh and its screen projections for a WPF 3D viewport. CalculatePositions lays the
 * points out as apex, base ring, then base center, and records where the ring landed in
 * BottomPointIndexes. CalculateIndexes, BuildLines, BuildPlanes and ToSideSlices all index
 * Positions by that layout, and BuildPlanes and UpdatePositionVisibles also read
 * BottomPointIndexes, which only CalculatePositions sets. GetOutlines finds the two apex-to-base
 * silhouette lines as seen on screen. BuildGeometryBounds and BuildLines turn those lines and the
 * base ring into outline geometry and line projections.
 */
namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Media3D;
    using Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Helper;
    using JalleRen.Core.Extensions;
    using Point = System.Windows.Point;

    /// <summary>
    /// 三维图形 圆锥
    /// </summary>
    public class ConeBuilder : GeometryBuilder
    {
        /// <summary>
        /// 半径
        /// </summary>
        private double Radius;
        /// <summary>
        /// 高度
        /// </summary>
        private double Height;

        /// <summary>
        /// 圆锥顶点
        /// </summary>
        public Point3D TopPoint { get; set; }
        /// <summary>
        /// 圆锥底部最后一个点
        /// </summary>
        public Point3D BottomCenter { get; set; }

        /// <summary>
        /// 底面点集合
        /// </summary>
        public Point3DCollection BottomPoints { get; set; }
        /// <summary>
        /// 底面点坐标的下标
        /// </summary>
        private IList<int> BottomPointIndexes { get; set; }

        #region 构造
        /// <summary>
        /// ConeBuilder
        /// </summary>
        /// <param name="owner">归属</param>
        public ConeBuilder(Visual3D owner)
            : this(owner, DefaultRadius, DefaultHeight)
        { }

        /// <summary>
        /// ConeBuilder
        /// </summary>
        /// <param name="owner">归属</param>
        /// <param name="radius">半径</param>
        /// <param name="height">高度</param>
        public ConeBuilder(Visual3D owner, double radius, double height)
            : base(owner)
        {
            Radius = radius;
            Height = height;
            InitData();
        }
        #endregion

        #region 点集合
        /// <summary>
        /// 计算点集合
        /// </summary>
        /// <returns></returns>
        protected override IList<Point3D> CalculatePositions()
        {
            // Refreshes TopPoint, BottomCenter and BottomPoints from Radius, Height, Smoothness
            // and Center before they are copied below.
            CaculatePoints();

            // Layout is apex at index 0, then the base ring, then BottomCenter last; with
            // Smoothness 4 that is apex 0, ring 1 to 5 (5 being the 360° point), and center 6.
            var positions = new List<Point3D>() { TopPoint };

            // Rebuilt on every call so the recorded ring indexes always match the list returned
            // here.
            BottomPointIndexes = new List<int>();
            BottomPoints?.ForEach(item =>
            {
                positions.Add(item);
                // Records the index the point just received, running from 1 up to Smoothness + 1.
                BottomPointIndexes.Add(positions.Count - 1);
            });
            positions.Add(BottomCenter);

            return positions;
        }
        #endregion

        #region 三角面点坐标集合
        /// <summary>
        /// 计算三角面点坐标集合
        /// </summary>
        /// <returns></returns>
        protected override IList<List<int>> CalculateIndexes()
        {
            // Returns two triangle lists: the lateral fan around the apex, then the base fan
            // around BottomCenter.
            var indexes = new List<List<int>>();

            var listTop = new List<int>();
            var i = 1;
            // Count - 2 is the last ring index, so i runs over ring indexes 1..Smoothness and each
            // (0, i, i + 1) joins the apex to one ring edge; Smoothness 4 gives (0,1,2) through
            // (0,4,5).
            for (; i < Positions.Count - 2; i++)
            {
                listTop.Add(0);
                listTop.Add(i);
                listTop.Add(i + 1);
            }
            indexes.Add(listTop);

            var listBottom = new List<int>();
            var iLast = Positions.Count - 1;
            // Walks the ring backwards so base triangles wind the opposite way from the lateral
            // ones; Smoothness 4 gives (6,5,4), (6,4,3), (6,3,2), (6,2,1).
            i = Positions.Count - 2;
            for (; i > 1; i--)
            {
                listBottom.Add(iLast);
                listBottom.Add(i);
                listBottom.Add(i - 1);
            }
            indexes.Add(listBottom);

            return indexes;
        }
        #endregion

        #region 获取几何边框
        /// <summary>
        /// 获取几何边框
        /// </summary>
        /// <returns></returns>
        public override Geometry BuildGeometryBounds()
        {
            // Collects the projected base ring and the silhouette lines into one screen-space
            // path.
            var path = new PathGeometry();
            var transform = Owner.TransformToAncestor(Viewport);
            // When no 3D-to-2D transform is available, an empty path is returned.
            if (transform == null)
                return path;

            // Projects every base ring point, including the 360° point as well as the 0° one, and
            // starts the figure at the first.
            var polyLineSegment = new PolyLineSegment { Points = new PointCollection(BottomPoints.Select(x => transform.Transform(x))) };
            path.AddGeometry(new PathGeometry
            {
                Figures = new PathFigureCollection
                {
                    new PathFigure
                    {
                        StartPoint = polyLineSegment.Points[0],
                        Segments = new PathSegmentCollection
                        {
                            polyLineSegment
                        }
                    }
                }
            });

            // Holds the outline pairs flattened as apex, base point, apex, base point; it stays
            // empty when GetOutlines returns nothing.
            var points = new List<Point>();
            var items = GetOutlines();
            items?.ForEach(item =>
            {
                points.Add(transform.Transform(item.Item1));
                points.Add(transform.Transform(item.Item2));
            });

            if (points.Any())
            {
                path.AddGeometry(new PathGeometry
                {
                    Figures = new PathFigureCollection
                    {
                        new PathFigure
                        {
                            // The polyline starts at the apex and passes through each pair in
                            // turn, so both silhouette lines meet there.
                            StartPoint = points[0],
                            Segments = new PathSegmentCollection(new[]
                            {
                                new PolyLineSegment(points, true)
                            })
                        }
                    }
                });
            }

            return path;
        }
        #endregion

        #region 创建线段
        /// <summary>
        /// 创建线段
        /// </summary>
        /// <returns></returns>
        public override IList<Line3DProjection> BuildLines()
        {
            // Group numbers tell the projections apart: 1 for every base ring edge, then 2 and 3
            // for the silhouette lines.
            var lines = new List<Line3DProjection>();
            var group = 1;

            // Joins ring indexes i and i + 1, skipping the apex at 0 and BottomCenter at Count -
            // 1.
            for (var i = 1; i < Positions.Count - 2; i++)
            {
                lines.Add(CreateLine3DProjection(i, i + 1, group));
            }

            var items = GetOutlines();
            foreach (var item in items)
            {
                var point1 = TransformToScreen(item.Item1);
                var point2 = TransformToScreen(item.Item2);
                // Each silhouette line keeps its 3D ends and their screen projections, and it is
                // built with the final flag true, unlike the ring edges.
                lines.Add(new Line3DProjection(item.Item1, item.Item2, point1, point2, ++group, true));
            }

            return lines;
        }
        #endregion

        #region 创建平面
        /// <summary>
        /// 创建平面
        /// </summary>
        /// <returns></returns>
        public override IList<Plane3DProjection> BuildPlanes()
        {
            // Builds a single plane for the base; the lateral surface gets none.
            var planes = new List<Plane3DProjection>();

            // The four ring positions split the circle into quarters with integer division:
            // Smoothness 36 gives 18, 9 and 27, while 10 gives 5, 2 and 6.
            var middleIndex = Smoothness / 2;
            var quarterIndex = Smoothness / 4;
            var threeQuartersIndex = Smoothness / 4 * 3;
            // Both chords lie in the base plane, so their cross product is normal to it.
            var v1 = Positions[BottomPointIndexes[middleIndex]] - Positions[BottomPointIndexes[0]];
            var v2 = Positions[BottomPointIndexes[threeQuartersIndex]] - Positions[BottomPointIndexes[quarterIndex]];
            var cross = Vector3D.CrossProduct(v1, v2);
            // Projects the normal by mapping BottomCenter and BottomCenter + cross to screen and
            // taking the difference.
            var vector = TransformToScreen(BottomCenter + cross) - TransformToScreen(BottomCenter);
            var origin = TransformToScreen(BottomCenter);
            var points = BottomPoints.Select(TransformToScreen);
            var plane = new Plane3DProjection(cross, vector, BottomCenter, origin, points);
            planes.Add(plane);

            return planes;
        }
        #endregion

        #region 创建一边薄片
        /// <summary>
        /// 加载一边薄片
        /// </summary>
        /// <returns></returns>
        public override Model3DGroup ToSideSlices()
        {
            // Adds one surface per lateral triangle (0, i, i + 1) to the group from the base
            // class; the base disc is not added here.
            var geometries = base.ToSideSlices();

            for (var i = 1; i < Positions.Count - 2; i++)
            {
                geometries.Children.Add(SurfaceModel3DBuilder.CreateSurface(Positions, new List<int> { 0, i, i + 1 }));
            }

            return geometries;
        }
        #endregion

        #region 方法
        /// <summary>
        /// 更新三角形平面朝向
        /// </summary>
        protected override void UpdatePositionVisibles()
        {
            base.UpdatePositionVisibles();

            // Runs the ring correction on the base ring after the base class pass.
            CorrectVisibiliesOnCircle(BottomPointIndexes);
        }

        /// <summary>
        /// 计算圆锥点
        /// </summary>
        private void CaculatePoints()
        {
            var tempHeight = Height;
            var tempRadius = Radius;
            // Centers the cone vertically on the origin, with the apex at +Height/2 and the base
            // at -Height/2; Height 4 gives y = 2 and y = -2.
            var height = tempHeight * MathHelper.Half;
            var y = -tempHeight * MathHelper.Half;

            TopPoint = new Point3D(0, height, 0);
            BottomCenter = new Point3D(0, y, 0);
            BottomPoints = new Point3DCollection();

            int i;
            // The inclusive bound makes Smoothness + 1 points: Smoothness 4 gives angles 0, 90,
            // 180, 270 and 360, the last at the same angle as the first.
            for (i = 0; i <= Smoothness; i++)
            {
                BottomPoints.Add(MathHelper.GetPointAtCircle(tempRadius, i * 360d / Smoothness, y));
            }

            // A default Center is the origin, where the offset would add nothing.
            if (Center == default(Point3D))
                return;

            {
                // Moves every computed point by Center so that the cone sits there.
                var offset = new Vector3D(Center.X, Center.Y, Center.Z);
                TopPoint += offset;
                BottomCenter += offset;
                for (i = 0; i < BottomPoints.Count; i++)
                {
                    BottomPoints[i] += offset;
                }
            }
        }
        #endregion

        #region 边框点
        /// <summary>
        /// 获取边框点集合
        /// </summary>
        /// <returns></returns>
        private IEnumerable<Tuple<Point3D, Point3D>> GetOutlines()
        {
            // Returns the apex-to-base silhouette pairs, or none when the apex projects inside the
            // base outline.
            var outlines = new List<Tuple<Point3D, Point3D>>();
            int? index1 = null, index2 = null;
            var p1 = TransformToScreen(TopPoint);
            {
                // Builds the projected base polygon as a GDI+ region to test whether the apex
                // falls inside it, as when looking along the axis, where the side shows no
                // silhouette lines.
                var points = new List<PointF>();
                BottomPoints.ForEach(point3D1 =>
                {
                    var point2 = TransformToScreen(point3D1);
                    var point3 = new PointF((float)point2.X, (float)point2.Y);
                    points.Add(point3);
                });
                using (var path = new GraphicsPath())
                {
                    path.AddLines(points.ToArray());
                    using (var region = new Region(path))
                    {
                        if (region.IsVisible(new PointF((float)p1.X, (float)p1.Y)))
                        {
                            return outlines;
                        }
                    }
                }
            }

            // Asks the shared ring routine for two base ring indexes; when it yields both, they
            // become the silhouette ends.
            CalculateCircleTurnings(BottomPointIndexes, BottomCenter, ref index1, ref index2);

            if (index1 == null || index2 == null)
            {
                // Fallback: the dictionary drops repeated ring points and maps each point to the
                // signed screen angle between apex-to-center and apex-to-point.
                var dic = new Dictionary<Point3D, double>();
                var p2 = TransformToScreen(TopPoint);
                var p3 = TransformToScreen(BottomCenter);
                BottomPoints?.ForEach(point3D =>
                {
                    if (!dic.ContainsKey(point3D))
                    {
                        var p4 = TransformToScreen(point3D);
                        var angle = Vector.AngleBetween(p3 - p2, p4 - p2);
                        dic.Add(point3D, angle);
                    }
                });
                // The point with the largest angle becomes one silhouette end; the other comes
                // from MathHelper.MirrorPoint on its projection against the apex and center
                // projections, mapped back to a 3D position by TransformToVisual.
                var indices = dic.OrderByDescending(x => x.Value).ToArray();
                if (indices.Length >= 1)
                {
                    outlines.Add(new Tuple<Point3D, Point3D>(TopPoint, indices[0].Key));
                    var point2 = MathHelper.MirrorPoint(TransformToScreen(indices[0].Key), p2, p3);
                    outlines.Add(new Tuple<Point3D, Point3D>(TopPoint, TransformToVisual(point2)));
                }
                return outlines;
            }

            outlines.Add(new Tuple<Point3D, Point3D>(TopPoint, Positions[index1.Value]));
            outlines.Add(new Tuple<Point3D, Point3D>(TopPoint, Positions[index2.Value]));

            return outlines;
        }

        /// <summary>
        /// Maps a screen point back to the Positions entry whose projection is nearest, with ties
        /// going to the lowest index; without a viewport it only lifts the point to z = 0.
        /// </summary>
        private Point3D TransformToVisual(Point point)
        {
            var index = 0;
            if (Viewport == null)
                return new Point3D(point.X, point.Y, 0);

            var ps = Positions.Select(x =>
            {
                var v = new Vector();
                v = TransformToScreen(x) - point;
                return v.Length;
            }).ToList();
            index = ps.IndexOf(ps.Min());

            return Positions[index];
        }
        #endregion
    }
}
