/*
 * Generates a sphere mesh as a WPF GeometryModel3D. It lays out a latitude/longitude grid of
 * vertices with normals and texture coordinates, then adds two triangles per grid cell.
 */
using JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Primitive;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder
{
    public static class Model3DBuilder
    {
        public static GeometryModel3D BuildSphere(Point3D center, double radius)
        {
            var triangleIndices = new Int32Collection();

            var positions = new Point3DCollection();
            var normals = new Vector3DCollection();
            var textureCoordinates = new PointCollection();

            // These evaluate to 90 and -90. Latitude then steps from 90 down to -90 in 10-degree
            // rows, exactly, because 180 / 18 divides evenly in integer arithmetic.
            var latitudeMax = Math.Max(90, -90);
            var latitudeMin = Math.Min(90, -90);

            var sliceCount = 18;

            var stackCount = 36;

            // Because of <=, there are 19 rows of 37 vertices, 703 in all. The first and last
            // column share a position but get texture u values 0 and 1.
            for (var i = 0; i <= sliceCount; i++)
            {
                var latitude = (latitudeMax - (i * (latitudeMax - latitudeMin) / sliceCount));
                var theta = Math.PI * latitude / 180;
                var stackRadius = radius * Math.Sin(theta);
                var cosTheta = Math.Cos(theta);
                for (var j = 0; j <= stackCount; j++)
                {
                    // The span is always 360, so j yields angles from -180 to 180 in 10-degree
                    // steps; latitude is reused to hold that angle.
                    var longitude = 180 - (-180);
                    if (longitude < 0)
                    {
                        longitude += 360;
                    }

                    latitude = (-180 + (j * longitude / stackCount));
                    theta = (Math.PI * latitude / 180);
                    // The latitude's sine gives the height and its cosine scales the horizontal
                    // circle. The normal is the unnormalized offset from the center, with length
                    // radius.
                    var stackX = radius * cosTheta * Math.Sin(theta);
                    var stackZ = radius * cosTheta * Math.Cos(theta);
                    var point = new Vector3D(stackX, stackRadius, stackZ);
                    positions.Add(center + point);
                    normals.Add(point);
                    textureCoordinates.Add(new Point(j / (double) stackCount, i / (double) sliceCount));
                }
            }

            // Row i starts at i * 37, and each cell becomes triangles (a, below, below+1) and (a,
            // below+1, a+1), giving 18 * 36 * 2 = 1296 triangles.
            for (var i = 0; i < sliceCount; i++)
            {
                var slicelocation = i * (stackCount + 1);
                var nextSliceLocation = slicelocation + stackCount + 1;
                for (var j = 0; j < stackCount; j++)
                {
                    triangleIndices.Add(slicelocation + j);
                    triangleIndices.Add(nextSliceLocation + j);
                    triangleIndices.Add(nextSliceLocation + j + 1);
                    triangleIndices.Add(slicelocation + j);
                    triangleIndices.Add(nextSliceLocation + j + 1);
                    triangleIndices.Add(slicelocation + j + 1);
                }
            }

            return new GeometryModel3D
            {
                Geometry = new MeshGeometry3D
                {
                    Positions = positions,
                    TriangleIndices = triangleIndices,
                    Normals = normals,
                    TextureCoordinates = textureCoordinates
                }
            };
        }
    }
}
