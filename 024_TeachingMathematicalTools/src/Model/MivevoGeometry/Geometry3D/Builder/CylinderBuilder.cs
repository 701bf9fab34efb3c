/*
 * Builds a cylinder mesh and its screen projections for a WPF 3D viewport. CalculatePositions lays
 * points out as top center, top ring, bottom ring in reverse, and bottom center, and records both
 * ring index lists. The triangle lists, side slices, lines, planes and GetCorrespondingIndex all
 * depend on that order and on both rings having Smoothness + 1 points. GetTurningIndexes finds the
 * ring points where the side silhouette runs. BuildGeometryBounds and BuildLines pair each of
 * those points with its partner on the other ring through GetCorrespondingIndex.
 */
namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Media3D;
    using Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Helper;
    using Point = System.Windows.Point;

    /// <summary>
    /// 三维图形 圆柱
    /// </summary>
    public class CylinderBuilder : GeometryBuilder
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
        /// 顶部点集合
        /// </summary>
        public IList<Point3D> TopPoints { get; set; }
        /// <summary>
        /// 底部点集合
        /// </summary>
        public IList<Point3D> BottomPoints { get; set; }
        /// <summary>
        /// 圆柱顶部中心点
        /// </summary>
        public Point3D TopCenter { get; set; }
        /// <summary>
        /// 圆柱底部最后一个点
        /// </summary>
        public Point3D BottomCenter { get; set; }
        /// <summary>
        /// 顶部点坐标的下标
        /// </summary>
        private IList<int> TopPointIndexes { get; set; }
        /// <summary>
        /// 底部点坐标的下标
        /// </summary>
        private IList<int> BottomPointIndexes { get; set; }

        #region 构造
        /// <summary>
        /// 创建三维圆柱
        /// </summary>
        /// <param name="owner">归属</param>
        public CylinderBuilder(Visual3D owner)
            : this(owner, DefaultRadius, DefaultHeight)
        { }

        /// <summary>
        /// 创建三维圆柱
        /// </summary>
        /// <param name="owner">归属</param>
        /// <param name="smoothness">平滑度</param>
        public CylinderBuilder(Visual3D owner, int smoothness)
            : this(owner, DefaultRadius, DefaultHeight, smoothness)
        { }

        /// <summary>
        /// 创建三维圆柱
        /// </summary>
        /// <param name="owner">归属</param>
        /// <param name="radius">半径</param>
        /// <param name="height">高度</param>
        public CylinderBuilder(Visual3D owner, double radius, double height)
            : this(owner, radius, height, DefaultSmoothness)
        { }

        /// <summary>
        /// 创建三维圆柱
        /// </summary>
        /// <param name="owner">归属</param>
        /// <param name="radius">半径</param>
        /// <param name="height">高度</param>
        /// <param name="smoothness">平滑度</param>
        public CylinderBuilder(Visual3D owner, double radius, double height, int smoothness)
            : base(owner, smoothness)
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
            // Refreshes both centers and both rings from Radius, Height, Smoothness and Center.
            CaculatePoints();

            TopPointIndexes = new List<int>();
            BottomPointIndexes = new List<int>();
            // For Smoothness S, the layout is: 0 top center, 1..S+1 top ring, S+2..2S+2 bottom
            // ring reversed, and 2S+3 bottom center; S = 4 gives 12 positions.
            var list = new List<Point3D> { TopCenter };
            foreach (var point in TopPoints)
            {
                list.Add(point);
                TopPointIndexes.Add(list.Count - 1);
            }
            // Reversing puts BottomPoints[k] at index 2S+2-k while TopPoints[k] sits at k+1, so a
            // top index and its bottom partner always sum to 2S+3; the side triangles and
            // GetCorrespondingIndex rely on this.
            foreach (var point in BottomPoints.Reverse())
            {
                list.Add(point);
                BottomPointIndexes.Add(list.Count - 1);
            }
            list.Add(BottomCenter);

            return list;
        }
        #endregion

        #region 三角面点坐标集合
        /// <summary>
        /// 计算三角面点坐标集合
        /// </summary>
        /// <returns></returns>
        protected override IList<List<int>> CalculateIndexes()
        {
            // Returns three lists: the top disc fan, the bottom disc fan, and the side quads split
            // into triangles.
            IList<List<int>> indexes = new List<List<int>>();

            // last is the count, so last - 1 is the bottom center, and middle = S + 2 is the first
            // bottom ring index.
            int last = Positions.Count, middle = Positions.Count / 2;

            var listTop = new List<int>();
            // i runs over top ring indexes 1..S, and each (0, i, i + 1) is a slice of the top
            // disc.
            for (var i = 1; i < middle - 1; i++)
            {
                listTop.Add(0);
                listTop.Add(i);
                listTop.Add(i + 1);
            }
            indexes.Add(listTop);

            var listBottom = new List<int>();
            // Fans around the bottom center (last - 1) over consecutive indexes, starting at the
            // first bottom ring point.
            for (var i = middle; i < last - 1; i++)
            {
                listBottom.Add(last - 1);
                listBottom.Add(i);
                listBottom.Add(i + 1);
            }
            indexes.Add(listBottom);

            var listSlip = new List<int>();
            // last - i - 1 is the bottom partner of top index i and last - i - 2 that of i + 1, so
            // the two triangles cover one side quad; S = 4 with i = 1 gives (1,10,9) and (1,9,2).
            for (var i = 1; i < middle - 1; i++)
            {
                listSlip.Add(i);
                listSlip.Add(last - i - 1);
                listSlip.Add(last - i - 2);

                listSlip.Add(i);
                listSlip.Add(last - i - 2);
                listSlip.Add(i + 1);
            }
            indexes.Add(listSlip);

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
            // Puts both ring outlines and, when two turning indexes are found, the side silhouette
            // quadrilateral into one screen-space path.
            var path = new PathGeometry();
            var transform = Owner.TransformToAncestor(Viewport);
            // When no 3D-to-2D transform is available, an empty path is returned.
            if (transform == null)
                return path;

            var transformTopPoints = TopPoints.Select(x => transform.Transform(x));
            var polyLineSegmentTop = new PolyLineSegment { Points = new PointCollection(transformTopPoints) };

            var transformBottomPoints = BottomPoints.Select(x => transform.Transform(x));
            var polyLineSegmentBottom = new PolyLineSegment { Points = new PointCollection(transformBottomPoints) };

            // Each ring becomes its own figure, starting at its first projected point.
            path.AddGeometry(new PathGeometry
            {
                Figures = new PathFigureCollection
                {
                    new PathFigure
                    {
                        StartPoint = polyLineSegmentTop.Points[0],
                        Segments = new PathSegmentCollection
                        {
                            polyLineSegmentTop
                        }
                    },
                    new PathFigure
                    {
                        StartPoint = polyLineSegmentBottom.Points[0],
                        Segments = new PathSegmentCollection
                        {
                            polyLineSegmentBottom
                        }
                    }
                }
            });

            var items = GetTurningIndexes();
            var index1 = items.Item1;
            var index2 = items.Item2;
            // Without a first turning index only the rings are drawn; with only one index, nothing
            // more is added either.
            if (index1 == null) return path;

            if (index2 != null)
            {
                // The figure runs from index1 to its partner, then to index2's partner, then to
                // index2, so its two long sides are the silhouette lines.
                var point1 = transform.Transform(Positions[index1.Value]);
                var point2 = transform.Transform(Positions[GetCorrespondingIndex(index1.Value)]);
                var point3 = transform.Transform(Positions[index2.Value]);
                var point4 = transform.Transform(Positions[GetCorrespondingIndex(index2.Value)]);
                path.AddGeometry(new PathGeometry
                {
                    Figures = new PathFigureCollection
                    {
                        new PathFigure
                        {
                            StartPoint = point1,
                            Segments = new PathSegmentCollection
                            {
                                new PolyLineSegment(new []{point2,point4,point3},true)
                            }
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
            // Group 1 holds top ring edges, group 2 bottom ring edges, and groups 3 and 4 the two
            // side silhouette lines.
            var lines = new List<Line3DProjection>();

            // Walks consecutive recorded indexes, so the S + 1 ring points give S edges.
            for (var i = 0; i < TopPointIndexes.Count - 1; i++)
            {
                lines.Add(CreateLine3DProjection(TopPointIndexes[i], TopPointIndexes[i + 1], 1));
            }

            for (var i = 0; i < BottomPointIndexes.Count - 1; i++)
            {
                lines.Add(CreateLine3DProjection(BottomPointIndexes[i], BottomPointIndexes[i + 1], 2));
            }

            var items = GetTurningIndexes();
            var index1 = items.Item1;
            var index2 = items.Item2;
            // Silhouette lines are added only when both turning indexes exist, each joining a ring
            // point to its partner on the other ring.
            if (index1 != null && index2 != null)
            {
                lines.Add(CreateLine3DProjection(index1.Value, GetCorrespondingIndex(index1.Value), 3, true));
                lines.Add(CreateLine3DProjection(index2.Value, GetCorrespondingIndex(index2.Value), 4, true));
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
            // Builds one plane per disc, top then bottom, each with a normal taken from two chords
            // of its ring.
            var planes = new List<Plane3DProjection>();

            var middleIndex = Smoothness / 2;
            var quarterIndex = Smoothness / 4;
            // Uses integer division: S = 36 gives chords from recorded position 0 to 18 and from 9
            // to 27.
            var threeQuartersIndex = Smoothness / 4 * 3;
            var v1 = Positions[TopPointIndexes[middleIndex]] - Positions[TopPointIndexes[0]];
            var v2 = Positions[TopPointIndexes[threeQuartersIndex]] - Positions[TopPointIndexes[quarterIndex]];
            // Both chords lie in the top disc, so the cross product is normal to it; its screen
            // direction is the projected difference between TopCenter and TopCenter + cross.
            var cross = Vector3D.CrossProduct(v1, v2);
            var vector = TransformToScreen(TopCenter + cross) - TransformToScreen(TopCenter);
            var origin = TransformToScreen(TopCenter);
            var points = TopPoints.Select(TransformToScreen);
            planes.Add(new Plane3DProjection(cross, vector, TopCenter, origin, points));

            middleIndex = Smoothness / 2;
            quarterIndex = Smoothness / 4;
            threeQuartersIndex = Smoothness / 4 * 3;
            // Because BottomPointIndexes runs in reverse, S = 36 makes v1 run from
            // BottomPoints[36] to BottomPoints[18] and v2 from BottomPoints[27] to
            // BottomPoints[9], the opposite order to the top's TopPoints[9] to TopPoints[27].
            v1 = Positions[BottomPointIndexes[middleIndex]] - Positions[BottomPointIndexes[0]];
            v2 = Positions[BottomPointIndexes[threeQuartersIndex]] - Positions[BottomPointIndexes[quarterIndex]];
            cross = Vector3D.CrossProduct(v1, v2);
            vector = TransformToScreen(BottomCenter + cross) - TransformToScreen(BottomCenter);
            origin = TransformToScreen(BottomCenter);
            points = BottomPoints.Select(TransformToScreen);
            planes.Add(new Plane3DProjection(cross, vector, BottomCenter, origin, points));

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
            // Adds the same two triangles per side quad as the side list in CalculateIndexes;
            // neither disc is added.
            var geometries = base.ToSideSlices();

            int last = Positions.Count, middle = Positions.Count / 2;
            for (var i = 1; i < middle - 1; i++)
            {
                geometries.Children.Add(SurfaceModel3DBuilder.CreateSurface(Positions, new List<int>
                    {
                        i,last-i-1,last-i-2,
                        i, last-i-2, i+1
                    }));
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

            // Runs the ring correction on each ring separately, after the base class pass.
            CorrectVisibiliesOnCircle(TopPointIndexes);
            CorrectVisibiliesOnCircle(BottomPointIndexes);
        }

        /// <summary>
        /// 计算圆柱点
        /// </summary>
        private void CaculatePoints()
        {
            var radius = Radius;
            var tempHeight = Height;
            // Puts the top ring at +Height/2 and the bottom at -Height/2, centering the cylinder
            // vertically on the origin.
            var height = tempHeight * MathHelper.Half;
            var y = -tempHeight * MathHelper.Half;

            TopCenter = new Point3D(0, height, 0);
            BottomCenter = new Point3D(0, y, 0);
            TopPoints = new List<Point3D>();
            BottomPoints = new List<Point3D>();

            int i;
            // Both rings get Smoothness + 1 points built from the same radius and step i, with
            // only the y argument differing, which makes TopPoints[k] and BottomPoints[k]
            // partners.
            for (i = 0; i <= Smoothness; i++)
            {
                TopPoints.Add(GetPointAtCircle(radius, i, height));
                BottomPoints.Add(GetPointAtCircle(radius, i, y));
            }

            // A default Center is the origin, where the offset would change nothing.
            if (Center == default(Point3D))
                return;

            {
                // Translates both centers and every ring point by Center.
                var offset = (Vector3D)Center;
                TopCenter = TopCenter + offset;
                BottomCenter = BottomCenter + offset;
                for (var j = 0; j < TopPoints.Count; j++)
                {
                    TopPoints[j] = TopPoints[j] + offset;
                }
                for (var j = 0; j < BottomPoints.Count; j++)
                {
                    BottomPoints[j] = BottomPoints[j] + offset;
                }
            }
        }
        #endregion

        #region 边框点
        /// <summary>
        /// 创建边框点
        /// </summary>
        /// <returns></returns>
        private Tuple<int?, int?> GetTurningIndexes()
        {
            int? index1 = null;
            int? index2 = null;

            // Searches the bottom ring first; if either index is still missing, the top ring is
            // searched, with whatever the bottom pass found passed in again through the ref
            // arguments.
            CalculateCircleTurnings(BottomPointIndexes, BottomCenter, ref index1, ref index2);
            if (index1 == null)
            {
                CalculateCircleTurnings(TopPointIndexes, TopCenter, ref index1, ref index2);
            }
            else if (index2 == null)
            {
                CalculateCircleTurnings(TopPointIndexes, TopCenter, ref index1, ref index2);
            }

            return new Tuple<int?, int?>(index1, index2);
        }

        /// <summary>
        /// Maps a position index to its partner on the other ring; both branches give 2S + 3 -
        /// index, so with S = 4, 1 maps to 10, 5 maps to 6, and the centers 0 and 11 map to each
        /// other.
        /// </summary>
        private int GetCorrespondingIndex(int index)
        {
            // Indexes below the first bottom ring index are the top center or the top ring.
            if (index < BottomPointIndexes.First())
            {
                return BottomPointIndexes.First() + (TopPointIndexes.Last() - index);
            }
            return TopPointIndexes.Last() - (index - BottomPointIndexes.First());
        }
        #endregion
    }
}
