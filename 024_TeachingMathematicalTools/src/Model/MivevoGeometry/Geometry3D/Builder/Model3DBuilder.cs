/*
 * Builds a latitude-longitude sphere mesh around a centre: 19 rings from +90 to -90 degrees in
 * 10-degree steps, each with 37 points from -180 to 180 degrees, for 703 vertices. Rows of 37
 * points are joined by two triangles per cell, which gives 1296 triangles, with normals and
 * texture coordinates for each vertex.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder
{
    public static class Model3DBuilder
    {
        public static GeometryModel3D BuildSphere(Point3D center, double radius)
        {
            var indices = new Int32Collection();
            var points = new Point3DCollection();
            var normals = new Vector3DCollection();
            var pointsOnTeture = new PointCollection();


            double sgStart = 90;
            double sgEnd = -90;
            for (var sg = 0; sg <= 18; sg++)
            {
                // Latitude in degrees: sg 0 gives 90 (top pole), 9 gives 0 (equator) and 18 gives
                // -90.
                var radius2 = sgStart - sg * (sgStart - sgEnd) / (double)18;
                var radians = Math.PI * radius2 / 180;
                var dy = radius * Math.Sin(radians);
                // Ring radius as a fraction of radius; it is 0 at the poles, so all 37 points of
                // those rings coincide.
                var r = Math.Cos(radians);

                var sltStart = 0;
                var sltEnd = 360;
                var degrees = sltEnd - sltStart;
                // degrees is always 360 here, so the check never changes it.
                if (degrees < 0) degrees += 360;
                // 37 points, because the one at 180 degrees repeats the one at -180; the repeat
                // lets the texture u run from 0 to 1 without wrapping.
                for (var slt = 0; slt <= 36; slt++)
                {
                    radius2 = -180 + slt * degrees / (double)36;
                    radians = Math.PI * radius2 / 180;
                    var dx = radius * r * Math.Sin(radians);
                    var dz = radius * r * Math.Cos(radians);
                    var temp = new Vector3D(dx, dy, dz);

                    points.Add(center + temp);
                    // The normal is the unnormalised offset from the centre, of length radius.
                    normals.Add(temp);
                    pointsOnTeture.Add(new Point((double)slt / (double)36, (double)sg / (double)18));
                }
            }

            //构成三角形所需的三边下标列表
            for (var sg = 0; sg < 18; sg++)
            {
                // Each ring holds 37 points, so ring sg starts at sg*37 and the next ring starts
                // 37 later.
                var topLayer = sg * 37;
                var bottomLayer = topLayer + 36 + 1;
                for (var st = 0; st < 36; st++)
                {
                    // Two triangles per cell between ring sg and ring sg+1: (top, bottom,
                    // bottom+1) and (top, bottom+1, top+1).
                    indices.Add(topLayer + st);
                    indices.Add(bottomLayer + st);
                    indices.Add(bottomLayer + st + 1);

                    indices.Add(topLayer + st);
                    indices.Add(bottomLayer + st + 1);
                    indices.Add(topLayer + st + 1);
                }
            }

            return new GeometryModel3D
            {
                Geometry = new MeshGeometry3D
                {
                    Positions = points,
                    TriangleIndices = indices,
                    Normals = normals,
                    TextureCoordinates = pointsOnTeture
                }
            };
        }
    }
}
