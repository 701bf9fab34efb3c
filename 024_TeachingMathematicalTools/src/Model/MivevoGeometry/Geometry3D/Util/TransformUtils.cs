/*
 * Projects 3D visuals and models through a 3D-to-2D transform to get screen-space data: a bounding
 * rectangle, an outline path, or the direction between the first two vertices. It also computes a
 * 3D face normal without projecting. Each model method puts the model's own Transform in front of
 * the matrix passed in and handles a GeometryModel3D holding a MeshGeometry3D directly. For a
 * Model3DGroup it recurses with the composed matrix, so nested transforms accumulate. The
 * visual-level bounds walk a ModelVisual3D's content and child visuals and carry each child's
 * transform down the tree.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using JalleRen.Core.Extensions;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Util
{
    /// <summary>
    /// 对三维空间图像进行一定的工具类操作
    /// </summary>
    public class TransformUtils
    {

        public static Rect CalculateBounds(GeneralTransform3DTo2D transform, Visual3D visual, bool ignoreRootTransform = false)
        {
            // Rect.Empty is the identity for Union, so a visual with nothing to measure yields
            // Empty.
            var rect = Rect.Empty;

            var modelVisual3D = visual as ModelVisual3D;
            if (modelVisual3D == null)
            {
                // Visuals other than ModelVisual3D fall back to their descendant bounds box, which
                // is projected as a whole.
                rect.Union(transform.TransformBounds(VisualTreeHelper.GetDescendantBounds(visual)));
                return rect;
            }

            if (modelVisual3D.Content != null)
            {
                // ignoreRootTransform lets a caller measure the content in the visual's local
                // space.
                var rootMatrix = ignoreRootTransform ? Matrix3D.Identity : modelVisual3D.Transform.Value;
                rect.Union(CalculateBounds(transform, modelVisual3D.Content, rootMatrix));
            }

            // Child visuals start from the identity matrix, so the root visual's transform is not
            // composed into their bounds. Rect is a struct and Union changes it in place; the
            // lambda captures the local rect, so every child's union accumulates.
            modelVisual3D.Children?.ForEach(item => rect.Union(CalculateChildBounds(transform, item, Matrix3D.Identity)));
            return rect;
        }

        /// <summary>
        /// Bounds of a child visual, its own transform composed with those of the visuals above it.
        /// </summary>
        private static Rect CalculateChildBounds(GeneralTransform3DTo2D transform, Visual3D visual, Matrix3D parentMatrix)
        {
            var rect = Rect.Empty;

            var modelVisual3D = visual as ModelVisual3D;
            if (modelVisual3D == null)
            {
                // The descendant box is first carried through the ancestors' matrix as a 3D box
                // and only then projected.
                rect.Union(transform.TransformBounds(new MatrixTransform3D(parentMatrix).TransformBounds(VisualTreeHelper.GetDescendantBounds(visual))));
                return rect;
            }

            var mtx = parentMatrix;
            // Prepend places the child's transform before the parent's, so a point is transformed
            // by the child first and then by each ancestor.
            mtx.Prepend(modelVisual3D.Transform.Value);
            if (modelVisual3D.Content != null)
                rect.Union(CalculateBounds(transform, modelVisual3D.Content, mtx));

            modelVisual3D.Children?.ForEach(item => rect.Union(CalculateChildBounds(transform, item, mtx)));
            return rect;
        }


        public static Rect CalculateBounds(GeneralTransform3DTo2D transform, Model3D model, Matrix3D rootMatrix)
        {
            var rect = Rect.Empty;
            var mtx = Matrix3D.Identity;
            // The result applies model.Transform and then rootMatrix. Example: a model translated
            // by (1,0,0) under a root scaled by 2 puts a vertex at the origin at (2,0,0).
            mtx.Prepend(rootMatrix);
            if (model.Transform != null)
                mtx.Prepend(model.Transform.Value);

            var model3D = model as GeometryModel3D;
            if (model3D != null)
            {
                var geometry3D = model3D.Geometry as MeshGeometry3D;
                // Non-mesh geometry contributes nothing and returns Empty.
                if (geometry3D == null) return rect;

                var matrixTransform3D = new MatrixTransform3D(mtx);
                // Every vertex is projected on its own rather than as a projected box, so the
                // rectangle fits the projected shape.
                geometry3D.Positions?.ForEach(item => rect.Union(transform.Transform(matrixTransform3D.Transform(item))));

                return rect;
            }

            var model3DGroup = model as Model3DGroup;
            if (model3DGroup != null)
            {
                foreach (var item in model3DGroup.Children)
                {
                    rect.Union(CalculateBounds(transform, item, mtx));
                }
            }

            // Model3D types that are neither a GeometryModel3D nor a group, such as lights, leave
            // the rect Empty.
            return rect;
        }


        public static PathGeometry CalculateBoundsGeometry(GeneralTransform3DTo2D transform, Model3D model, Matrix3D rootMatrix)
        {
            var pathGeometry = new PathGeometry();
            var mtx = Matrix3D.Identity;
            mtx.Prepend(rootMatrix);
            if (model.Transform != null)
                mtx.Prepend(model.Transform.Value);

            var model3D = model as GeometryModel3D;
            if (model3D != null)
            {
                var geometry3D = model3D.Geometry as MeshGeometry3D;
                if (geometry3D != null)
                {
                    var matrixTransform3D = new MatrixTransform3D(mtx);
                    var list = new System.Collections.Generic.List<Point>();
                    foreach (var item in geometry3D.Positions)
                    {
                        list.Add(transform.Transform(matrixTransform3D.Transform(item)));
                    }
                    // The figure joins the projected vertices in their stored order and closes
                    // back to the first. It traces the vertex sequence, not a hull.
                    pathGeometry.Figures.Add(new PathFigure(list.First(), new System.Collections.Generic.List<PathSegment>
                    {
                         new PolyLineSegment(list, true)
                    }, true));
                }

                return pathGeometry;
            }

            var model3DGroup = model as Model3DGroup;
            if (model3DGroup != null)
                foreach (var item in model3DGroup.Children)
                {
                    // Each group child adds its own figures, so the result is a collection of
                    // figures rather than one merged outline.
                    pathGeometry.AddGeometry(CalculateBoundsGeometry(transform, item, mtx)); //得到模型的形状(几何体)
                }

            return pathGeometry;
        }


        public static Vector CalculateDirection(GeneralTransform3DTo2D transform, Model3D model, Matrix3D rootMatrix)
        {
            Vector vec = default(Vector);
            var mtx = Matrix3D.Identity;
            mtx.Prepend(rootMatrix);
            if (model.Transform != null)
                mtx.Prepend(model.Transform.Value);

            MeshGeometry3D geometry3D;
            var model3D = model as GeometryModel3D;
            if (model3D != null)
            {
                geometry3D = model3D.Geometry as MeshGeometry3D; //获得模型的源图像(划分为了若干个三角形)
            }
            else
            {
                var model3DGroup = model as Model3DGroup;
                if (model3DGroup != null)
                {
                    foreach (var item in model3DGroup.Children)
                    {
                        vec = CalculateDirection(transform, item, mtx);
                        // The first child whose projected vector is non-zero wins, and later
                        // children are not visited.
                        if (vec != default(Vector))
                            break;
                    }
                    return vec;
                }
                return vec;
            }

            if (geometry3D != null)
            {
                var matrixTransform3D = new MatrixTransform3D(mtx);
                var last = transform.Transform(matrixTransform3D.Transform(geometry3D.Positions[0]));
                // Only positions 0 and 1 are used. Example: vertex 0 projecting to (100,50) and
                // vertex 1 to (160,50) gives (60,0).
                vec = transform.Transform(matrixTransform3D.Transform(geometry3D.Positions[1])) - last;//得到模型左右端的像素点
            }

            return vec;
        }


        public static Vector3D CalculateNormal(Model3D model, Matrix3D rootMatrix)
        {
            Vector3D vec = default(Vector3D);
            var mtx = Matrix3D.Identity;
            mtx.Prepend(rootMatrix);
            if (model.Transform != null)
                mtx.Prepend(model.Transform.Value);

            // No 2D projection is involved here; the normal stays in 3D after mtx.
            var matrixTransform3D = new MatrixTransform3D(mtx);

            var model3D = model as GeometryModel3D;
            if (model3D != null)
            {
                var geometry3D = model3D.Geometry as MeshGeometry3D;
                if (geometry3D != null)
                {
                    var point0 = matrixTransform3D.Transform(geometry3D.Positions[0]); //得到图像网格化之后的某个三角形(面) 的三个坐标点
                    var point1 = matrixTransform3D.Transform(geometry3D.Positions[1]);
                    var point2 = matrixTransform3D.Transform(geometry3D.Positions[2]);
                    var direction1 = point0 - point1;   //边矢量1
                    // Example: p0=(1,0,0), p1=(0,0,0), p2=(0,1,0) gives (0,1,0)×(1,0,0) =
                    // (0,0,-1). The result is not normalized: its length is twice the triangle's
                    // area.
                    vec = Vector3D.CrossProduct(point2 - point1, direction1);//根据右手定则计算出该三角形问题的法线(即平面的法矢量)
                }
                return vec;
            }

            var model3DGroup = model as Model3DGroup;
            if (model3DGroup != null)
                foreach (var item in model3DGroup.Children)
                {
                    // A group returns the first non-zero normal among its children, with mtx
                    // passed down.
                    vec = CalculateNormal(item, mtx);
                    if (vec != default(Vector3D))
                        break;
                }

            return vec;
        }
    }
}
