/*
 * Represents a box with a single Size dependency property, defaulting to 2×2×2. Each change
 * replaces GeometryBuilder with a new CubeBuilder, and GeometrySize reads and writes Size
 * directly.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder;
using JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Helper;

namespace JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Cube
{
    public class CubeVisual3D : GeometryVisual3D
    {
        public static readonly DependencyProperty SizeProperty = DependencyProperty.Register("Size",
            typeof(Size3D), typeof(CubeVisual3D), new PropertyMetadata(new Size3D(2, 2, 2),
                (o, args) =>
                {
                    CubeVisual3D geometry3DVisual3D = (CubeVisual3D)o;
                    geometry3DVisual3D.UpdateGeometryBuilder();
                }));
        /// <summary>
        /// 大小
        /// </summary>
        public Size3D Size
        {
            get => (Size3D) GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        public override Size3D GeometrySize
        {
            get => Size;
            set => Size = value;
        }

        /// <summary>
        /// Builds the first CubeBuilder from the default size, because the change callback does not
        /// run for defaults.
        /// </summary>
        public CubeVisual3D()
        {
            UpdateGeometryBuilder();
        }

        protected override GeometryVisual3D InnerDeepClone()
        {
            // Copies only Size; the clone builds its own CubeBuilder in its constructor.
            return new CubeVisual3D() {Size = Size};
        }

        /// <summary>
        /// Every surface, front or back, gets the same rectangle texture coordinates.
        /// </summary>
        protected override PointCollection CalculateTextureCoordinates(int surfaceId, bool isBack)
        {
            return GetRectTextureCoordinates();
        }

        private void UpdateGeometryBuilder()
        {
            GeometryBuilder = new CubeBuilder(this, Size);
        }
    }
}
