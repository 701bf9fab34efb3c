/*
 * Builds a box's geometry and its screen projections. CalculatePositions turns Size into eight
 * corners centered on the origin and shifted by Center, and CalculateIndexes lists six faces as
 * pairs of triangles. From those Positions and Indexes, BuildPlanes projects each face, BuildLines
 * projects the twelve edges, BuildGeometryBounds outlines the faces in viewport coordinates, and
 * UpdatePositionVisibles adjusts the hidden-corner flags. CubeElement binds its generic size
 * straight to the visual's Size.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using BaseCore.Extensions;
using MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder;
using MathematicalTools.Model.MivevoGeometry.Geometry3D.Helper;

namespace MathematicalTools.Model.MivevoGeometry.Geometry3D.Cube
{
    /// <summary>
    ///     立方体的几何构建器
    /// </summary>
    public class CubeBuilder : GeometryBuilder
    {
        #region 一：属性

        /// <summary>
        /// 获取或设置 长方体的长宽高。
        /// </summary>
        /// <value>The size.</value>
        private Size3D Size { get; set; }

        #endregion

        #region 一：构造器

        /// <summary>
        ///     初始化
        /// </summary>
        /// <param name="owner">绘制元素</param>
        public CubeBuilder(Visual3D owner)
            : this(owner, DefaultSize)
        {
        }

        /// <summary>
        ///     初始化
        /// </summary>
        /// <param name="owner">绘制元素</param>
        /// <param name="size">长方体的长宽高。</param>
        public CubeBuilder(Visual3D owner, Size3D size)
            : this(owner, size, DefaultCenter)
        {
        }

        /// <summary>
        ///     初始化
        /// </summary>
        /// <param name="owner">绘制元素</param>
        /// <param name="size">长方体的长宽高。</param>
        /// <param name="center">中心点。由于模型进行缩放操作时，以物体的中心点为基准进行缩放。所以中心点控制着物体缩放之后的偏移。<seealso cref="Point3D.Offset" /></param>
        public CubeBuilder(Visual3D owner, Size3D size, Point3D center)
            : base(owner, center)
        {
            Size = size;
            InitData();
        }

        #endregion

        #region 二：方法

        /// <summary>
        ///     计算所有点
        /// </summary>
        protected override IList<Point3D> CalculatePositions()
        {
            var size = Size;
            // Indices 0–3 are the corners at +Y/2 and 4–7 are those at −Y/2. Each set runs
            // left-front, right-front, right-back, left-back, so corner i sits directly above
            // corner i + 4. For a 2×2×2 box, corner 0 is (-1, 1, 1) and corner 6 is (1, -1, -1).
            var points = new List<Point3D>
            {
                //正面的左上
                new Point3D(-size.X * MathHelper.Half, size.Y * MathHelper.Half, size.Z * MathHelper.Half),
                //正面的右上
                new Point3D(size.X * MathHelper.Half, size.Y * MathHelper.Half, size.Z * MathHelper.Half),
                //背面的右上
                new Point3D(size.X * MathHelper.Half, size.Y * MathHelper.Half, -size.Z * MathHelper.Half),
                //背面的左上
                new Point3D(-size.X * MathHelper.Half, size.Y * MathHelper.Half, -size.Z * MathHelper.Half),
                //正面的左下
                new Point3D(-size.X * MathHelper.Half, -size.Y * MathHelper.Half, size.Z * MathHelper.Half),
                //正面的右下
                new Point3D(size.X * MathHelper.Half, -size.Y * MathHelper.Half, size.Z * MathHelper.Half),
                //背面的右下
                new Point3D(size.X * MathHelper.Half, -size.Y * MathHelper.Half, -size.Z * MathHelper.Half),
                //背面的左下
                new Point3D(-size.X * MathHelper.Half, -size.Y * MathHelper.Half, -size.Z * MathHelper.Half)
            };

            // With the default center (0, 0, 0) the points are kept as they are; otherwise every
            // corner is moved by the center's coordinates.
            if (Center != default) points = points.Select(point3D => point3D + new Vector3D(Center.X, Center.Y, Center.Z)).ToList();

            return points;
        }

        /// <summary>
        ///     计算索引
        /// </summary>
        protected override IList<List<int>> CalculateIndexes()
        {
            // Each list holds two triangles, (a, b, c) and (a, c, d), that share their first
            // corner. So index 5 is always the fourth corner d, and the distinct values give the
            // face's corners in outline order. BuildPlanes and BuildGeometryBounds rely on that
            // layout.
            var indexes = new List<List<int>>
            {
                //正面：
                new List<int> {0, 1, 2, 0, 2, 3},
                //背面：
                new List<int> {4, 7, 6, 4, 6, 5},
                //左面：
                new List<int> {0, 3, 7, 0, 7, 4},
                //右面：
                new List<int> {1, 5, 6, 1, 6, 2},
                //上面：
                new List<int> {0, 4, 5, 0, 5, 1},
                //下面：
                new List<int> {3, 2, 6, 3, 6, 7}
            };

            return indexes;
        }

        /// <summary>
        ///     构建投影面
        /// </summary>
        public override IList<Plane3DProjection> BuildPlanes()
        {
            var planes = new List<Plane3DProjection>();
            // Distinct turns {0, 1, 2, 0, 2, 3} into 0, 1, 2, 3, the face's corners in outline
            // order.
            var offsets = Indexes.Select(x => x.Distinct())
                .ToArray();
            foreach (var offset in offsets)
            {
                var indexes = offset.ToArray();
                var pts = indexes.Select(x => Positions[x]).ToArray();

                // Faces with fewer than four distinct corners are skipped; every face listed here
                // has four.
                if (pts.Length < 4) continue;
                // pts[0] and pts[2] are opposite corners, so their midpoint is the face center.
                var center = MathHelper.Center(pts[0], pts[2]);
                var centerOnScreen = TransformToScreen(center);
                // Both vectors are face diagonals, a to c and b to d. Their cross product is
                // perpendicular to the face, and its sign depends on the corner order.
                var heightVector = Positions[indexes[2]] - Positions[indexes[0]];
                var widthVector = Positions[indexes[3]] - Positions[indexes[1]];
                var normal3D = Vector3D.CrossProduct(heightVector, widthVector);
                // Projecting Center and Center plus the normal, then subtracting, gives the
                // normal's direction on screen.
                var normal = TransformToScreen(Center + normal3D) - TransformToScreen(Center);
                var points = pts.Select(TransformToScreen);
                var plane = new Plane3DProjection(heightVector, normal, center, centerOnScreen, points);
                planes.Add(plane);
            }

            return planes;
        }

        /// <summary>
        ///     构建投影线
        /// </summary>
        /// <returns></returns>
        public override IList<Line3DProjection> BuildLines()
        {
            var lines = new List<Line3DProjection>();
            //正面与侧面的轮廓线
            var uniqueKey = 0;

            // Element 0 walks the top ring 0–3 and element 1 walks the bottom ring 4–7. Each ring
            // edge joins i to i + 1, wrapping 3 back to 0, and only the top pass adds the vertical
            // edge i to i + 4. That gives 12 edges with keys 1 to 12; for example, key 7 is edge
            // 3–0 and key 8 is edge 3–7.
            for (var element = 0; element < 2; element++)
            for (var indexOfFace = 0; indexOfFace < 4; indexOfFace++)
            {
                lines.Add(CreateLine3DProjection(
                    element * 4 + indexOfFace,
                    element * 4 + (indexOfFace < 3 ? indexOfFace + 1 : 0),
                    ++uniqueKey));
                if (element == 0)
                {
                    var backIndex = (element + 1) * 4 + indexOfFace;
                    lines.Add(CreateLine3DProjection(
                        element * 4 + indexOfFace,
                        backIndex,
                        ++uniqueKey));
                }
            }

            return lines;
        }

        /// <summary>
        ///     构造几何边界
        /// </summary>
        /// <returns>Geometry.</returns>
        public override Geometry BuildGeometryBounds()
        {
            var geometry = new PathGeometry();
            //该变换可以用于将Visual3D对象的局部坐标转换为二维坐标系中的坐标，以便进行后续的计算或渲染
            var transform = Owner.TransformToAncestor(Viewport);
            // When there is no transform to the viewport or there are no positions, the empty
            // geometry is returned.
            if (transform != null && Positions.Any())
            {
                //转换成屏幕投影坐标
                var positions = Positions.Select(x => transform.Transform(x)).ToArray();

                // Each face becomes a closed figure through list[0], list[1], list[2] and list[5],
                // which are its four corners a, b, c and d.
                Indexes?.ForEach(list =>
                {
                    geometry.AddGeometry(new PathGeometry(new[]
                    {
                        new PathFigure(positions[list[0]],
                            new[]
                            {
                                new PolyLineSegment(new List<Point>
                                {
                                    positions[list[1]],
                                    positions[list[2]],
                                    positions[list[5]]
                                }, true)
                            }, true)
                    }));
                });
            }

            return geometry;
        }

        /// <summary>
        /// 更新顶点的可见系列
        /// </summary>
        protected override void UpdatePositionVisibles()
        {
            // The base pass fills Visibiles first, and this method only adjusts that result.
            base.UpdatePositionVisibles();

            //对边的某一个点不可见： 这是一个标准正方体，只有XOY平面 XOZ平面或者 YOZ与观察点是平行的，才会出现这种情况。
            if (Visibiles.Count(x => !x) == 2)
            {
                // The two hidden corners are transformed with the visual-to-camera matrix and
                // compared by distance to the camera point. The nearer one is made visible again,
                // and on a tie the later index is.
                var firstIndex = Visibiles.FirstIndex(x => !x);
                var lastIndex = Visibiles.LastIndex(x => !x);
                var matrix =
                    Visual3DHelper.GetVisualToCameraTransform(Owner,
                        Visual3DHelper.GetViewport3DVisual(Owner));
                var cameraPoint = new Point3D();
                // For any camera other than a PerspectiveCamera, the comparison point stays at the
                // origin.
                if (Visual3DHelper.GetViewport3D(Owner).Camera is PerspectiveCamera cameraEx) cameraPoint = cameraEx.Position;

                var pointFirst = matrix.Transform(Positions[firstIndex]);
                var pointLast = matrix.Transform(Positions[lastIndex]);
                if ((pointFirst - cameraPoint).Length < (pointLast - cameraPoint).Length)
                    Visibiles[firstIndex] = true;
                else
                    Visibiles[lastIndex] = true;
            }
        }

        #endregion
    }

    /// <summary>
    ///     立方体
    /// </summary>
    public class CubeElement : Geometry3DElement<CubeVisual3D>
    {
        #region 二：构造器

        /// <summary>
        ///     初始化
        /// </summary>
        public CubeElement()
        {
            // Box size and geometry size are the same value, so no converter is needed, unlike the
            // cone's radius-height pair.
            SetBinding(Geometry3DSizeProperty, new Binding("Size")
            {
                Source = Geometry3D,
                Mode = BindingMode.TwoWay
            });
        }

        #endregion
    }
}
