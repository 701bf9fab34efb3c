/*
 * Builds transparent WPF surface models from point lists in three ways: from an explicit triangle
 * index list, as a fan over one outline, or as a band joining two outlines of equal length. Each
 * overload returns a GeometryModel3D with a new MeshGeometry3D whose position and index
 * collections are frozen and then set last. Unusable input gives an empty mesh, except an
 * out-of-range index, which throws.
 */
using JalleRen.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder
{
    public static class SurfaceModel3DBuilder
    {

        /// <summary>
        /// Copies each point the index list refers to once, in first-use order, and rewrites the
        /// indices to that compact list; indices 5, 2, 5 give positions p5, p2 and triangle indices
        /// 0, 1, 0. A null index list leaves the mesh empty.
        /// </summary>
        public static GeometryModel3D CreateSurface(IList<Point3D> points, IList<int> indices)
        {
            MeshGeometry3D geometry = new MeshGeometry3D();

            // The front material is a transparent diffuse brush; with BackMaterial null, WPF draws
            // no back faces.
            GeometryModel3D geometryModel = new GeometryModel3D
            {
                Geometry = geometry,
                Material = new DiffuseMaterial(Brushes.Transparent),
                BackMaterial = null
            };


            // Holds the source indices already copied; an entry's position in this list is its
            // slot in the new position list, so FindIndex returns that slot.
            List<int> circularCenters = new List<int>();

            var pointCollection = new Point3DCollection();
            var indexCollection = new Int32Collection();
            if (indices != null)
            {
                indices.ForEach(item =>
                {
                    int index = circularCenters.FindIndex(x => x == item);
                    if (index >= 0)
                    {
                        indexCollection.Add(index);
                        return;
                    }

                    // An index past the end of points aborts the whole build with an exception.
                    if (item >= points.Count)
                    {
                        throw new ArgumentOutOfRangeException("indice");
                    }

                    pointCollection.Add(new Point3D(points[item].X, points[item].Y, points[item].Z));
                    indexCollection.Add(circularCenters.Count);
                    circularCenters.Add(item);
                });
            }

            pointCollection.Freeze();
            indexCollection.Freeze();

            geometry.Positions = pointCollection;
            geometry.TriangleIndices = indexCollection;

            return geometryModel;
        }


        /// <summary>
        /// Triangulates one outline as a fan around its first point, giving Count minus 2
        /// triangles; four points yield (0,1,2) and (0,2,3). A null list or fewer than three points
        /// leaves the mesh empty.
        /// </summary>
        public static GeometryModel3D CreateSurface(IList<Point3D> points)
        {
            MeshGeometry3D geometry = new MeshGeometry3D();

            GeometryModel3D geometryModel = new GeometryModel3D
            {
                Geometry = geometry,
                Material = new DiffuseMaterial(Brushes.Transparent),
                BackMaterial = null
            };

            if (points != null && points.Count >= 3)
            {
                var pointCollection = new Point3DCollection();
                foreach (Point3D p in points)
                {
                    pointCollection.Add(p);
                }


                var indexCollection = new Int32Collection();
                //triangulate circle
                for (int i = 1; i < points.Count - 1; i++)
                {
                    indexCollection.Add(0);
                    indexCollection.Add(i);
                    indexCollection.Add(i + 1);
                }

                pointCollection.Freeze();
                indexCollection.Freeze();

                geometry.Positions = pointCollection;
                geometry.TriangleIndices = indexCollection;
            }

            return geometryModel;

        }


        /// <summary>
        /// Joins two equal-length outlines into a closed band: points are interleaved as a0, b0,
        /// a1, b1, and the first pair is appended again so the last quad wraps to the start. Each
        /// quad i to i+3 becomes triangles (i, i+1, i+3) and (i, i+3, i+2); three points per
        /// outline give 8 positions and quads at i = 0, 2, 4. Null lists, unequal counts or fewer
        /// than two points leave the mesh empty.
        /// </summary>
        public static GeometryModel3D CreateSurface(IList<Point3D> points1, IList<Point3D> points2)
        {
            MeshGeometry3D geometry = new MeshGeometry3D();

            GeometryModel3D geometryModel = new GeometryModel3D
            {
                Geometry = geometry,
                Material = new DiffuseMaterial(Brushes.Transparent),
                BackMaterial = null
            };

            if (points1 != null && points2 != null)
            {
                var count1 = points1.Count;
                var count2 = points2.Count;

                if (count1 == count2)
                {
                    if (count1 >= 2)
                    {
                        var pointCollection = new Point3DCollection();

                        for (int i = 0; i < count1; i++)
                        {
                            pointCollection.Add(points1[i]);
                            pointCollection.Add(points2[i]);
                        }

                        pointCollection.Add(points1.First());
                        pointCollection.Add(points2.First());

                        var indexCollection = new Int32Collection();
                        for (int i = 0; i < pointCollection.Count - 2; i += 2)
                        {
                            indexCollection.Add(i);
                            indexCollection.Add(i + 1);
                            indexCollection.Add(i + 3);
                            indexCollection.Add(i);
                            indexCollection.Add(i + 3);
                            indexCollection.Add(i + 2);
                        }

                        pointCollection.Freeze();
                        indexCollection.Freeze();

                        geometry.Positions = pointCollection;
                        geometry.TriangleIndices = indexCollection;
                    }
                }
            }

            return geometryModel;

        }
    }
}
