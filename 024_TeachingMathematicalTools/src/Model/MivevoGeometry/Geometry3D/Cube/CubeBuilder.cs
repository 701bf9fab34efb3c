/*
 * Builds box geometry for the cube visual: eight corners sized by Size and centred on Center, and
 * six quad faces each split into two triangles. From those positions and face indexes it derives
 * the screen-space face projections with their outward directions and the twelve edge projections.
 * It also derives a 2D outline made of one closed polygon per face. A visibility pass, run after
 * the base pass, reveals one of two hidden corners, whichever is nearer the camera. Constructors
 * chain down to the full one, which sets Size before InitData so anything computed there sees the
 * size.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using JalleRen.Core.Extensions;
using Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder;
using Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Helper;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Cube
{
    public class CubeBuilder : GeometryBuilder
    {
        #region Fields

        #endregion

        #region Properties

        private Size3D Size { get; set; }

        #endregion

        #region Constructions

        public CubeBuilder(Visual3D owner)
            : this(owner, DefaultSize)
        {
        }

        public CubeBuilder(Visual3D owner, Size3D size)
            : this(owner, size, DefaultCenter)
        {
        }

        public CubeBuilder(Visual3D owner, Size3D size, Point3D center)
            : base(owner, center)
        {
            Size = size;

            InitData();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Corners 0-3 form the top face (y = +Y/2) in the order (-x,+z), (+x,+z), (+x,-z),
        /// (-x,-z), and corners 4-7 repeat that order on the bottom. Size (2,2,2) puts every
        /// coordinate at ±1. The index lists below depend on this order.
        /// </summary>
        protected override IList<Point3D> CalculatePositions()
        {
            var positions = new List<Point3D>
                            {
                                new Point3D(-Size.X*MathHelper.Half, Size.Y*MathHelper.Half, Size.Z*MathHelper.Half),
                                new Point3D(Size.X*MathHelper.Half, Size.Y*MathHelper.Half, Size.Z*MathHelper.Half),
                                new Point3D(Size.X*MathHelper.Half, Size.Y*MathHelper.Half, -Size.Z*MathHelper.Half),
                                new Point3D(-Size.X*MathHelper.Half, Size.Y*MathHelper.Half, -Size.Z*MathHelper.Half),
                                new Point3D(-Size.X*MathHelper.Half, -Size.Y*MathHelper.Half, Size.Z*MathHelper.Half),
                                new Point3D(Size.X*MathHelper.Half, -Size.Y*MathHelper.Half, Size.Z*MathHelper.Half),
                                new Point3D(Size.X*MathHelper.Half, -Size.Y*MathHelper.Half, -Size.Z*MathHelper.Half),
                                new Point3D(-Size.X*MathHelper.Half, -Size.Y*MathHelper.Half, -Size.Z*MathHelper.Half),
                            };

            // Shifted by Center only when it is not the origin, since adding the origin would
            // change nothing.
            if (Center != default(Point3D))
            {
                positions = positions.Select(point3D => point3D + (Vector3D)Center).ToList();
            }

            return positions;
        }

        /// <summary>
        /// Each face is a quad a,b,c,d stored as triangles [a,b,c, a,c,d]: top, bottom, then the
        /// four sides. Deduplicating a list returns a,b,c,d in order, and list positions 0,1,2,5
        /// hold the same four corners.
        /// </summary>
        protected override IList<List<int>> CalculateIndexes()
        {
            return new List<List<int>>
                   {
                       new List<int> {0, 1, 2, 0, 2, 3},
                       new List<int> {4, 7, 6, 4, 6, 5},
                       new List<int> {0, 3, 7, 0, 7, 4},
                       new List<int> {1, 5, 6, 1, 6, 2},
                       new List<int> {0, 4, 5, 0, 5, 1},
                       new List<int> {3, 2, 6, 3, 6, 7},
                   };
        }

        /// <summary>
        /// For each face, the centre is the midpoint of diagonal a–c. rx is diagonal c − a and ry
        /// is diagonal d − b, and their cross product is the face normal. For the top face of a
        /// 2-unit cube, rx = (2,0,−2) and ry = (−2,0,−2) give (0,8,0), pointing outward and
        /// unnormalised. dir is that normal projected to screen, measured from the projected
        /// Center.
        /// </summary>
        public override IList<Plane3DProjection> BuildPlanes()
        {
            var planes = new List<Plane3DProjection>();
            var indexes = Indexes.Select(x => x.Distinct()).ToArray();
            foreach (var index in indexes)
            {
                var array = index.ToArray();
                var p3Ds = array.Select(x => Positions[x]).ToArray();
                // Skips any face whose index list does not yield four distinct corners, because
                // the diagonals need four.
                if (p3Ds.Length < 4)
                {
                    continue;
                }
                var position = p3Ds[0].Center(p3Ds[2]);
                var p2D = TransformToScreen(position);
                var rx = Positions[array[2]] - Positions[array[0]];
                var ry = Positions[array[3]] - Positions[array[1]];
                var normal = Vector3D.CrossProduct(rx, ry);
                var dir = TransformToScreen(Center + normal) - TransformToScreen(Center);
                var points2D = p3Ds.Select(TransformToScreen);
                var planeProjection = new Plane3DProjection(rx, dir, position, p2D, points2D);
                planes.Add(planeProjection);
            }

            return planes;
        }

        /// <summary>
        /// Pass i = 0 adds the four top-ring edges, with 3 wrapping to 0, and after each one the
        /// vertical edge j → j+4. Pass i = 1 adds only the bottom ring. IDs 1–12 follow insertion
        /// order: top edge 0-1 is 1, vertical 0-4 is 2, and the bottom ring gets 9–12.
        /// </summary>
        public override IList<Line3DProjection> BuildLines()
        {
            var lines = new List<Line3DProjection>();
            var lineID = 0;
            for (var i = 0; i < 2; i++)
            {
                for (var j = 0; j < 4; j++)
                {
                    lines.Add(CreateLine3DProjection(i * 4 + j, i * 4 + (j < 3 ? j + 1 : 0), ++lineID));
                    if (i == 0)
                    {
                        var index = (i + 1) * 4 + j;
                        lines.Add(CreateLine3DProjection(i * 4 + j, index, ++lineID));
                    }
                }
            }

            return lines;
        }

        /// <summary>
        /// Corners are projected into viewport 2D coordinates, and each face becomes a closed
        /// polygon through a,b,c,d (list positions 0,1,2,5). With no transform or no positions the
        /// geometry is empty.
        /// </summary>
        public override Geometry BuildGeometryBounds()
        {
            var pathGeometry = new PathGeometry();
            var transform = Owner.TransformToAncestor(Viewport);

            if (transform == null || !Positions.Any()) return pathGeometry;

            var array = Positions.Select(x => transform.Transform(x)).ToArray();
            Indexes?.ForEach(list =>
                             {
                                 pathGeometry.AddGeometry(new PathGeometry(new[]
                                                                           {
                                                                               new PathFigure(array[list[0]],
                                                                                              new[]
                                                                                              {
                                                                                                  new PolyLineSegment(
                                                                                                      new List<Point>
                                                                                                      {
                                                                                                          array[list[1]],
                                                                                                          array[list[2]],
                                                                                                          array[list[5]]
                                                                                                      },
                                                                                                      true)
                                                                                              },
                                                                                              true)
                                                                           }));
                             });
            return pathGeometry;
        }

        protected override void UpdatePositionVisibles()
        {
            base.UpdatePositionVisibles();
            var stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();

            // Acts only when exactly two corners are hidden. Of those two, the one nearer the
            // camera position becomes visible, so one hidden corner remains. Without a perspective
            // camera, distances are measured from the origin.
            if (Visibiles.Count(x => x == false) == 2)
            {
                var firstIndex = Visibiles.FirstIndex(x => !x);
                var lastIndex = Visibiles.LastIndex(x => !x);
                var visual3DToCameraTransform = Visual3DHelper.GetVisualToCameraTransform(Owner,
                    Visual3DHelper.GetViewport3DVisual(Owner));
                var cameraPos = default(Point3D);
                var camera = Visual3DHelper.GetViewport3D(Owner).Camera as PerspectiveCamera;
                if (camera != null) cameraPos = camera.Position;
                var p1 = visual3DToCameraTransform.Transform(Positions[firstIndex]);
                var p2 = visual3DToCameraTransform.Transform(Positions[lastIndex]);
                if ((p1 - cameraPos).Length < (p2 - cameraPos).Length)
                {
                    Visibiles[firstIndex] = true;
                }
                else
                {
                    Visibiles[lastIndex] = true;
                }
            }
        }

        #endregion
    }
}
