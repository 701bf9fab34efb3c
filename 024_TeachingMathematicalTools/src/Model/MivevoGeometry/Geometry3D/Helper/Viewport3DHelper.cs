using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Helper
{
    /// <summary>
    /// Projection between a viewport's 3D scene and its 2D space, built from the camera the same
    /// way WPF renders it: view matrix, projection matrix, then the Viewport rectangle.
    /// </summary>
    public static class Viewport3DHelper
    {
        /// <summary>
        /// The Viewport3DVisual that holds viewport.Children. It is looked up among the visual
        /// children because a subclass may reorder them (GeometryViewport3D puts its own visuals
        /// first).
        /// </summary>
        public static Viewport3DVisual GetViewport3DVisual(Viewport3D viewport)
        {
            if (viewport == null)
                return null;
            var count = VisualTreeHelper.GetChildrenCount(viewport);
            for (int i = 0; i < count; i++)
            {
                var visual = VisualTreeHelper.GetChild(viewport, i) as Viewport3DVisual;
                if (visual != null && ReferenceEquals(visual.Children, viewport.Children))
                    return visual;
            }
            return null;
        }

        /// <summary>
        /// The ray under a point of the viewport: point3D is where it leaves the near plane and
        /// direction is its unit direction into the scene, both in world space. Returns false when
        /// the viewport cannot project.
        /// </summary>
        public static bool Point2DtoPoint3D(Viewport3D viewport, Point point, out Point3D point3D, out Vector3D direction)
        {
            point3D = new Point3D();
            direction = new Vector3D();
            var viewport3DVisual = GetViewport3DVisual(viewport);
            if (viewport3DVisual == null)
                return false;
            // The point is in the viewport's coordinates; the Viewport3DVisual may be offset in it.
            var transform = viewport3DVisual.Transform;
            if (transform != null && transform.Inverse != null)
                point = transform.Inverse.Transform(point);
            var screenToWorld = GetWorldToScreenTransform(viewport3DVisual);
            if (!screenToWorld.HasInverse)
                return false;
            screenToWorld.Invert();
            // Depth 0 is the near plane for every camera; 0.5 is further along the same ray.
            point3D = screenToWorld.Transform(new Point3D(point.X, point.Y, 0));
            direction = screenToWorld.Transform(new Point3D(point.X, point.Y, 0.5)) - point3D;
            direction.Normalize();
            return true;
        }

        /// <summary>
        /// Whether a vertex of a surface is seen: transform takes it from its visual's coordinates
        /// to the 2D space of viewport3DVisual. The scene is hit-tested under that point; the
        /// vertex is hidden when the nearest surface hit lies in front of it, and visible when the
        /// nearest hit is the vertex itself, lies behind it, or nothing is hit.
        /// </summary>
        public static bool IsVertexVisible(Viewport3DVisual viewport3DVisual, Point3D vertex, Transform3D transform)
        {
            var worldToScreen = GetWorldToScreenTransform(viewport3DVisual);
            if (!worldToScreen.HasInverse)
                return true;
            var vertexOnScreen = transform.Transform(vertex);
            RayHitTestResult nearest = null;
            VisualTreeHelper.HitTest(viewport3DVisual, null, result =>
                {
                    nearest = result as RayHitTestResult;
                    return nearest == null ? HitTestResultBehavior.Continue : HitTestResultBehavior.Stop;
                },
                new PointHitTestParameters(new Point(vertexOnScreen.X, vertexOnScreen.Y)));
            if (nearest == null)
                return true;

            // PointHit is in the coordinates of the visual hit; both points are compared in world
            // space, and in projected depth for which one is nearer.
            var hitInWorld = nearest.VisualHit.GetWorldTransform().Transform(nearest.PointHit);
            var hitOnScreen = worldToScreen.Transform(hitInWorld);
            var screenToWorld = worldToScreen;
            screenToWorld.Invert();
            var vertexInWorld = screenToWorld.Transform(vertexOnScreen);
            var tolerance = 1e-6 * Math.Max(1, ((Vector3D)vertexInWorld).Length);
            return (vertexInWorld - hitInWorld).Length <= tolerance || hitOnScreen.Z >= vertexOnScreen.Z;
        }

        /// <summary>
        /// From world space to the 2D space of the Viewport3DVisual (X, Y, as rendered) with the
        /// projected depth in Z, growing away from the camera. The zero matrix when there is no
        /// camera or the Viewport rectangle has no area.
        /// </summary>
        internal static Matrix3D GetWorldToScreenTransform(Viewport3DVisual viewport3DVisual)
        {
            var camera = viewport3DVisual?.Camera;
            var viewport = viewport3DVisual?.Viewport ?? Rect.Empty;
            if (camera == null || viewport.IsEmpty || viewport.Width <= 0 || viewport.Height <= 0)
                return MathHelper.ZeroMatrix;
            var aspectRatio = viewport.Width / viewport.Height;

            Matrix3D matrix;
            var projectionCamera = camera as ProjectionCamera;
            var matrixCamera = camera as MatrixCamera;
            if (projectionCamera != null)
                matrix = GetViewMatrix(projectionCamera) * GetProjectionMatrix(projectionCamera, aspectRatio);
            else if (matrixCamera != null)
                matrix = matrixCamera.ViewMatrix * matrixCamera.ProjectionMatrix;
            else
                return MathHelper.ZeroMatrix;

            // The camera's own Transform moves the camera, so the scene moves by its inverse.
            if (camera.Transform != null && !camera.Transform.Value.IsIdentity)
            {
                var inverse = camera.Transform.Value;
                if (!inverse.HasInverse)
                    return MathHelper.ZeroMatrix;
                inverse.Invert();
                matrix = inverse * matrix;
            }

            // Normalised (-1..1, Y up) to the Viewport rectangle (Y down).
            matrix.Append(new Matrix3D(viewport.Width * MathHelper.Half, 0, 0, 0,
                0, -viewport.Height * MathHelper.Half, 0, 0,
                0, 0, 1, 0,
                viewport.X + viewport.Width * MathHelper.Half, viewport.Y + viewport.Height * MathHelper.Half, 0, 1));
            return matrix;
        }

        /// <summary>
        /// World to camera space: the camera at the origin looking down -Z with its up along +Y.
        /// </summary>
        private static Matrix3D GetViewMatrix(ProjectionCamera camera)
        {
            var zAxis = -camera.LookDirection;
            zAxis.Normalize();
            var xAxis = Vector3D.CrossProduct(camera.UpDirection, zAxis);
            xAxis.Normalize();
            var yAxis = Vector3D.CrossProduct(zAxis, xAxis);
            var position = (Vector3D)camera.Position;
            return new Matrix3D(xAxis.X, yAxis.X, zAxis.X, 0,
                xAxis.Y, yAxis.Y, zAxis.Y, 0,
                xAxis.Z, yAxis.Z, zAxis.Z, 0,
                -Vector3D.DotProduct(xAxis, position), -Vector3D.DotProduct(yAxis, position),
                -Vector3D.DotProduct(zAxis, position), 1);
        }

        /// <summary>
        /// Camera space to normalised space; the field of view and Width are horizontal. Depth is 0
        /// on the near plane and 1 on the far plane. With an infinite far plane an orthographic
        /// camera has no depth scale, so its depth is the distance beyond the near plane.
        /// </summary>
        private static Matrix3D GetProjectionMatrix(ProjectionCamera camera, double aspectRatio)
        {
            var near = camera.NearPlaneDistance;
            var far = camera.FarPlaneDistance;
            var perspective = camera as PerspectiveCamera;
            if (perspective != null)
            {
                var xScale = 1 / Math.Tan(MathHelper.DegreesToRadians(perspective.FieldOfView) * MathHelper.Half);
                var zScale = double.IsPositiveInfinity(far) ? -1 : far / (near - far);
                return new Matrix3D(xScale, 0, 0, 0,
                    0, xScale * aspectRatio, 0, 0,
                    0, 0, zScale, -1,
                    0, 0, near * zScale, 0);
            }

            var width = ((OrthographicCamera)camera).Width;
            var depthScale = double.IsPositiveInfinity(far) ? -1 : 1 / (near - far);
            return new Matrix3D(2 / width, 0, 0, 0,
                0, 2 * aspectRatio / width, 0, 0,
                0, 0, depthScale, 0,
                0, 0, near * depthScale, 1);
        }
    }
}
