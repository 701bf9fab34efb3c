using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Helper
{
    /// <summary>
    /// Finds the viewport that shows a Visual3D and the transforms from the visual's own
    /// coordinates to the scene and to the viewport's 2D space.
    /// </summary>
    public static class Visual3DHelper
    {
        /// <summary>
        /// The nearest Viewport3D above the visual, or null when it is not shown in one.
        /// </summary>
        public static Viewport3D GetViewport3D(this Visual3D visual)
        {
            return FindAncestor<Viewport3D>(visual);
        }

        /// <summary>
        /// The Viewport3DVisual that holds the visual's scene, or null.
        /// </summary>
        public static Viewport3DVisual GetViewport3DVisual(this Visual3D visual)
        {
            return FindAncestor<Viewport3DVisual>(visual);
        }

        /// <summary>
        /// From the visual's own coordinates to the space the camera of viewport3DVisual is placed
        /// in (the scene's world space, where the camera's Position is given): the visual's
        /// Transform and those of its Visual3D ancestors.
        /// </summary>
        public static Matrix3D GetVisualToCameraTransform(Visual3D visual, Viewport3DVisual viewport3DVisual)
        {
            var matrix = Matrix3D.Identity;
            DependencyObject current = visual;
            while (current != null && current != viewport3DVisual)
            {
                var transform = (current as Visual3D)?.Transform;
                if (transform != null)
                    matrix.Append(transform.Value);
                current = VisualTreeHelper.GetParent(current);
            }
            return matrix;
        }

        /// <summary>
        /// From the visual's own coordinates to its scene's world space.
        /// </summary>
        public static Matrix3D GetWorldTransform(this Visual3D visual)
        {
            return GetVisualToCameraTransform(visual, visual.GetViewport3DVisual());
        }

        /// <summary>
        /// From the visual's own coordinates to the 2D space of its Viewport3DVisual, as
        /// TransformToAncestor maps them (X, Y), with the projected depth in Z. It is the zero
        /// matrix while the visual is in no viewport or the viewport cannot project.
        /// </summary>
        public static Matrix3D GetVisualToScreenTransform(Visual3D visual)
        {
            var viewport3DVisual = visual.GetViewport3DVisual();
            if (viewport3DVisual == null)
                return MathHelper.ZeroMatrix;
            var worldToScreen = Viewport3DHelper.GetWorldToScreenTransform(viewport3DVisual);
            if (!worldToScreen.HasInverse)
                return MathHelper.ZeroMatrix;
            return GetVisualToCameraTransform(visual, viewport3DVisual) * worldToScreen;
        }

        private static T FindAncestor<T>(DependencyObject element) where T : DependencyObject
        {
            var current = element == null ? null : VisualTreeHelper.GetParent(element);
            while (current != null && !(current is T))
            {
                current = VisualTreeHelper.GetParent(current);
            }
            return (T)current;
        }
    }
}
