/*
 * Builds a box from eight corners around Center: corners 0–3 form the +Y face and corners 4–7 the
 * -Y face, with each corner i directly above corner i+4. Each of the six faces is listed as two
 * triangles over these corners. On top of the base GeometryBuilder, the class projects faces and
 * the twelve edges to the screen, builds an outline path for bounds, and adjusts corner
 * visibility.
 */
using JalleRen.Core.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder;
using JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Helper;

namespace JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Cube
{
    public class CubeBuilder : GeometryBuilder
    {
        /// <summary>
        /// Full edge lengths along X, Y and Z; each corner sits at plus or minus Size scaled by
        /// MathHelper.Half on each axis.
        /// </summary>
        private Size3D Size { get; set; }

        /// <summary>
        /// The shorter constructors chain into the three-argument one, filling in DefaultSize and
        /// DefaultCenter.
        /// </summary>
        public CubeBuilder(Visual3D owner) : this(owner, DefaultSize) { }

        public CubeBuilder(Visual3D owner, Size3D size) : this(owner, size, DefaultCenter) { }

        public CubeBuilder(Visual3D owner, Size3D size, Point3D center) : base(owner, center)
        {
            Size = size;
            InitData();
        }

        protected override IList<Point3D> CalculatePositions()
        {
            Size3D size = Size;
            List<Point3D> points = new List<Point3D>
            {
                new Point3D(-size.X * MathHelper.Half, size.Y * MathHelper.Half, size.Z * MathHelper.Half),
                new Point3D(size.X * MathHelper.Half, size.Y * MathHelper.Half, size.Z * MathHelper.Half),
                new Point3D(size.X * MathHelper.Half, size.Y * MathHelper.Half, -size.Z * MathHelper.Half),
                new Point3D(-size.X * MathHelper.Half, size.Y * MathHelper.Half, -size.Z * MathHelper.Half),
                new Point3D(-size.X * MathHelper.Half, -size.Y * MathHelper.Half, size.Z * MathHelper.Half),
                new Point3D(size.X * MathHelper.Half, -size.Y * MathHelper.Half, size.Z * MathHelper.Half),
                new Point3D(size.X * MathHelper.Half, -size.Y * MathHelper.Half, -size.Z * MathHelper.Half),
                new Point3D(-size.X * MathHelper.Half, -size.Y * MathHelper.Half, -size.Z * MathHelper.Half)
            };
            // The offset is skipped when Center is the origin, where adding it would change
            // nothing.
            if(Center != default(Point3D))
                for (int i = 0; i < points.Count; i++)
                    points[i] = new Point3D(points[i].X + Center.X, points[i].Y + Center.Y, points[i].Z + Center.Z);
            return points;
        }

        protected override IList<List<int>> CalculateIndexes()
        {
            // Each inner list is one face made of two triangles that share the face's first
            // corner. The faces come in this order: +Y, -Y, -X, +X, +Z, -Z.
            List<List<int>> indexes = new List<List<int>>
            {
                new List<int> {0, 1, 2, 0, 2, 3},
                new List<int> {4, 7, 6, 4, 6, 5},
                new List<int> {0, 3, 7, 0, 7, 4},
                new List<int> {1, 5, 6, 1, 6, 2},
                new List<int> {0, 4, 5, 0, 5, 1},
                new List<int> {3, 2, 6, 3, 6, 7}
            };
            return indexes;
        }

        public override IList<Plane3DProjection> BuildPlanes()
        {
            List<Plane3DProjection> projections = new List<Plane3DProjection>();
            // Distinct reduces each face's six indexes to its four corners in first-seen order, so
            // {0,1,2,0,2,3} becomes {0,1,2,3}. This makes corners 0 and 2 of the result one
            // diagonal, and corners 1 and 3 the other.
            foreach (IEnumerable<int> list in Indexes.Select(x => x.Distinct()).ToArray())
            {
                int[] intList = list.ToArray();
                Point3D[] point3Ds = intList.Select(x => Positions[x]).ToArray();

                // A face with fewer than four distinct corners is skipped; with this cube's index
                // lists, no face is.
                if (point3Ds.Length < 4)
                {
                    continue;
                }

                Point3D center = MathHelper.Center(point3Ds[0], point3Ds[2]);
                Point positionBase = TransformToScreen(center);

                // v and h are the two face diagonals, and their cross product n is normal to the
                // face. vh is the screen displacement from moving from the cube's Center along n.
                Vector3D v = Positions[intList[2]] - Positions[intList[0]];
                Vector3D h = Positions[intList[3]] - Positions[intList[1]];
                Vector3D n = Vector3D.CrossProduct(v, h);

                Vector vh = TransformToScreen(Center + n) - TransformToScreen(Center);

                IEnumerable<Point> points2D = point3Ds.Select(TransformToScreen);

                Plane3DProjection projection = new Plane3DProjection(v, vh, center, positionBase, points2D);
                projections.Add(projection);
            }

            return projections;
        }

        public override IList<Line3DProjection> BuildLines()
        {
            List<Line3DProjection> projections = new List<Line3DProjection>();
            // The first pass adds, for each top corner, a ring edge (i to i+1, wrapping 3 to 0)
            // and a vertical edge to i+4. The second pass adds only the bottom ring. This gives 12
            // edges with ids 1 to 12; for example, edge 3→0 gets id 7 and edge 3→7 gets id 8.
            int index = 0;
            for (int n = 0; n < 2; n++)
            {
                for (int i = 0; i < 4; i++)
                {
                    projections.Add(CreateLine3DProjection(n * 4 + i, n * 4 + (i < 3 ? i + 1 : 0), ++index));
                    if (n == 0)
                    {
                        int startIndex = (n + 1) * 4 + i;
                        projections.Add(CreateLine3DProjection(n * 4 + i, startIndex, ++index));
                    }
                }
            }

            return projections;
        }

        /// <summary>
        /// Projects each corner into viewport coordinates and adds one closed figure per face
        /// through list[0], [1], [2] and [5]. With the two-triangle layout these are the face's
        /// four corners in order, for example 0,1,2,3 for the +Y face and 4,7,6,5 for the -Y face.
        /// </summary>
        public override Geometry BuildGeometryBounds()
        {
            PathGeometry pathGeometry = new PathGeometry();
            var transform = Owner.TransformToAncestor(Viewport);
            // The path stays empty when the transform is null or there are no positions.
            if (transform != null && Positions.Any())
            {
                Point[] point2Ds = Positions.Select(x => transform.Transform(x)).ToArray();

                Indexes?.ForEach(list =>
                {
                    pathGeometry.AddGeometry(new PathGeometry(new []
                    {
                        new PathFigure(point2Ds[list[0]], new[]
                        {
                            new PolyLineSegment( new List<Point>(){point2Ds[list[1]], point2Ds[list[2]], point2Ds[list[5]]}, true)
                        }, true)
                    }));
                });
            }

            return pathGeometry;
        }

        /// <summary>
        /// After the base pass marks corner visibility, if exactly two corners are hidden, the one
        /// nearer the camera is made visible again.
        /// </summary>
        protected override void UpdatePositionVisibles()
        {
            base.UpdatePositionVisibles();

            if (Visibiles.Count(x => !x) == 2)
            {
                int selectFirstIndex = Visibiles.FirstIndex(x => !x);
                int selectLastIndex = Visibiles.LastIndex(x => !x);

                Matrix3D visual3DToCameraTransform = Visual3DHelper.GetVisualToCameraTransform(Owner, Visual3DHelper.GetViewport3DVisual(Owner));
                // Without a PerspectiveCamera, distances are measured from the origin of camera
                // space.
                Point3D point3DCamera = new Point3D();
                PerspectiveCamera perspectiveCamera = Visual3DHelper.GetViewport3D(Owner).Camera as PerspectiveCamera;
                if (perspectiveCamera != null)
                {
                    point3DCamera = perspectiveCamera.Position;
                }

                Point3D s1 = visual3DToCameraTransform.Transform(Positions[selectFirstIndex]);
                Point3D s2 = visual3DToCameraTransform.Transform(Positions[selectLastIndex]);
                double va = (s1 - point3DCamera).Length;
                double vb = (s2 - point3DCamera).Length;
                // On a tie, the later-indexed hidden corner is the one shown.
                if (va < vb)
                {
                    Visibiles[selectFirstIndex] = true;
                }
                else
                {
                    Visibiles[selectLastIndex] = true;
                }
            }
        }
    }
}
