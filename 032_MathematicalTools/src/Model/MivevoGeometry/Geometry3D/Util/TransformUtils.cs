/*
 * Projects 3D scene content into 2D through a GeneralTransform3DTo2D to give screen-space bounds,
 * outlines and directions, and also computes a normal without projection. Each method walks the
 * model tree recursively, carrying a matrix that starts from the caller's root matrix and has each
 * node's own Transform prepended. A vertex is therefore moved by its innermost transform first,
 * and mesh Positions go through that matrix before projection. Bounds accumulate by unioning into
 * Rect.Empty, so an empty tree yields an empty rectangle. The direction and normal searches stop
 * at the first mesh giving a non-zero result.
 */
namespace MathematicalTools.Model.MivevoGeometry.Geometry3D.Util
{
    using BaseCore.Extensions;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Media3D;

    #region TransformUtils
    public class TransformUtils
    {
        #region CalculateBounds
        public static Rect CalculateBounds(GeneralTransform3DTo2D transform, Visual3D visual, bool ignoreRootTransform = false)
        {
            Rect bounds = Rect.Empty;

            ModelVisual3D modelVisual = visual as ModelVisual3D;
            if (modelVisual == null)
            {
                // Visuals that are not ModelVisual3D are measured by their 3D descendant box, and
                // only that box is projected, not the individual vertices.
                bounds.Union(transform.TransformBounds(VisualTreeHelper.GetDescendantBounds(visual)));
                return bounds;
            }


            if (modelVisual.Content != null)
            {
                // ignoreRootTransform only removes the root's Transform from its own Content; its
                // children start from the identity matrix either way.
                Matrix3D matrix = ignoreRootTransform ? Matrix3D.Identity : modelVisual.Transform.Value;
                bounds.Union(CalculateBounds(transform, modelVisual.Content, matrix));
            }
            
            // The lambda updates the captured local bounds, so each union accumulates in that one
            // variable.
            modelVisual.Children?.ForEach(item => bounds.Union(CalculateChildBounds(transform, item, Matrix3D.Identity)));
            
            return bounds;
        }

        /// <summary>
        /// Recursive helper for child visuals: each ModelVisual3D prepends its own Transform to
        /// parentMatrix, measures its Content with the result and passes the same matrix on to its
        /// children.
        /// </summary>
        private static Rect CalculateChildBounds(GeneralTransform3DTo2D transform, Visual3D visual, Matrix3D parentMatrix)
        {
            Rect bounds = Rect.Empty;

            ModelVisual3D modelVisual = visual as ModelVisual3D;
            if (modelVisual == null)
            {
                // Here the descendant box is first moved by the accumulated parent matrix and only
                // then projected.
                bounds.Union(transform.TransformBounds(new MatrixTransform3D(parentMatrix).TransformBounds(VisualTreeHelper.GetDescendantBounds(visual))));
                return bounds;
            }

            Matrix3D matrix = parentMatrix;
            matrix.Prepend(modelVisual.Transform.Value);
            if (modelVisual.Content != null)
            {
                bounds.Union(CalculateBounds(transform, modelVisual.Content, matrix));
            }

            modelVisual.Children?.ForEach(item => bounds.Union(CalculateChildBounds(transform, item, matrix)));

            return bounds;
        }

        /// <summary>
        /// A mesh contributes every projected vertex. A non-mesh geometry returns Rect.Empty, a
        /// Model3DGroup recurses with the accumulated matrix, and any other Model3D type leaves the
        /// result empty.
        /// </summary>
        public static Rect CalculateBounds(GeneralTransform3DTo2D transform, Model3D model, Matrix3D rootMatrix)
        {
            Rect bounds = Rect.Empty;

            // Prepending to Identity copies rootMatrix, and prepending model.Transform makes it
            // act before the root. Example: a model translation of (1,0,0) under a root scale of 2
            // moves a vertex at the origin to (2,0,0).
            Matrix3D matrix = Matrix3D.Identity;
            matrix.Prepend(rootMatrix);
            if (model.Transform != null)
            {
                matrix.Prepend(model.Transform.Value);
            }

            GeometryModel3D geoModel = model as GeometryModel3D;
            if (geoModel != null)
            {
                MeshGeometry3D geometry = geoModel.Geometry as MeshGeometry3D;
                if (geometry == null)
                {
                    return bounds;
                }

                var matrixTransform = new MatrixTransform3D(matrix);
                geometry.Positions?.ForEach(item => bounds.Union(transform.Transform(matrixTransform.Transform(item))));

                return bounds;
            }

            Model3DGroup groupModel = model as Model3DGroup;
            groupModel?.Children.ForEach(item =>bounds.Union(CalculateBounds(transform, item, matrix)));

            return bounds;
        }

        /// <summary>
        /// Outlines each mesh as one closed polyline through its projected vertices in Positions
        /// order, not as a hull or as triangle edges. A mesh with no positions makes list.First()
        /// throw. Group children are merged into one PathGeometry with AddGeometry.
        /// </summary>
        public static PathGeometry CalculateBoundsGeometry(GeneralTransform3DTo2D transform, Model3D model, Matrix3D rootMatrix)
        {
            var pathGeometry = new PathGeometry();
            Matrix3D matrix = Matrix3D.Identity;
            matrix.Prepend(rootMatrix);
            if (model.Transform != null)
            {
                matrix.Prepend(model.Transform.Value);
            }

            GeometryModel3D geoModel = model as GeometryModel3D;
            if (geoModel != null)
            {
                MeshGeometry3D geometry = geoModel.Geometry as MeshGeometry3D;
                if (geometry != null)
                {
                    var matrixTransform = new MatrixTransform3D(matrix);
                    var list = new System.Collections.Generic.List<Point>();
                    foreach (var point in geometry.Positions)
                    {
                        list.Add(transform.Transform(matrixTransform.Transform(point)));
                    }

                    pathGeometry.Figures.Add(new PathFigure(list.First(), new System.Collections.Generic.List<PathSegment>()
                    {
                        new PolyLineSegment(list, true)

                    }, true));
                }
            }
            else
            {
                var groupModel = model as Model3DGroup;
                if (groupModel != null)
                {
                    foreach (var item in groupModel.Children)
                    {
                        pathGeometry.AddGeometry(CalculateBoundsGeometry(transform, item, matrix));
                    }
                }
            }

            return pathGeometry;
        }

        /// <summary>
        /// Returns the screen-space vector from the projected first vertex to the second of the
        /// first mesh found, so a mesh needs at least two Positions. Example: projected points
        /// (10,20) and (40,60) give (30,40). A group child yielding (0,0) is skipped, and (0,0) is
        /// returned when no mesh gives a non-zero vector.
        /// </summary>
        public static Vector CalculateDirection(GeneralTransform3DTo2D transform, Model3D model, Matrix3D rootMatrix)
        {
            Vector direction = default(Vector);

            Matrix3D matrix = Matrix3D.Identity;
            matrix.Prepend(rootMatrix);
            if (model.Transform != null)
            {
                matrix.Prepend(model.Transform.Value);
            }

            MeshGeometry3D geometry;
            GeometryModel3D geoModel = model as GeometryModel3D;
            if (geoModel != null)
            {
                geometry = geoModel.Geometry as MeshGeometry3D;
            }
            else
            {
                Model3DGroup groupModel = model as Model3DGroup;
                if (groupModel != null)
                {
                    foreach (var item in groupModel.Children)
                    {
                        direction = CalculateDirection(transform, item, matrix);
                        if (direction != default(Vector))
                        {
                            return direction;
                        }
                    }
                }

                return direction;
            }

            if (geometry != null)
            {
                var matrixTransform  = new MatrixTransform3D(matrix);
                Point p1 = transform.Transform(matrixTransform.Transform(geometry.Positions[0]));
                Point p2 = transform.Transform(matrixTransform.Transform(geometry.Positions[1]));
                direction = p2 - p1;
            }

            return direction;
        }

        /// <summary>
        /// Uses only the first three Positions, moved by the accumulated matrix but not projected.
        /// The result is cross(p2 - p1, p0 - p1), unnormalised, with a length of twice the
        /// triangle's area. Example: p0 (1,0,0), p1 (0,0,0) and p2 (0,1,0) give (0,0,-1). Groups
        /// return the first non-zero child normal.
        /// </summary>
        public static Vector3D CalculateNormal(Model3D model, Matrix3D rootMatrix)
        {
            Vector3D normal = default(Vector3D);
            Matrix3D matrix = Matrix3D.Identity;
            matrix.Prepend(rootMatrix);
            if (model.Transform != null)
            {
                matrix.Prepend(model.Transform.Value);
            }

            var matrixTransform = new MatrixTransform3D(matrix);
            GeometryModel3D geoModel = model as GeometryModel3D;
            if (geoModel != null)
            {
                MeshGeometry3D geometry = geoModel.Geometry as MeshGeometry3D;
                if (geometry != null)
                {
                    Point3D p0 = matrixTransform.Transform(geometry.Positions[0]);
                    Point3D p1 = matrixTransform.Transform(geometry.Positions[1]);
                    Point3D p2 = matrixTransform.Transform(geometry.Positions[2]);
                    var v0 = p0 - p1;
                    normal = Vector3D.CrossProduct(p2 - p1, v0);

                    return normal;
                }
            }
            else
            {
                Model3DGroup groupModel = model as Model3DGroup;
                if (groupModel != null)
                {
                    foreach (var item in groupModel.Children)
                    {
                        normal = CalculateNormal(item, matrix);
                        if (normal != default(Vector3D))
                        {
                            return normal;
                        }
                    }
                }
            }

            return normal;
        }
        #endregion
    }

    #endregion
}
