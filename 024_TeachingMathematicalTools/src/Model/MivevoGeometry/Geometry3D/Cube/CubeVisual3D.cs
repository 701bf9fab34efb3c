/*
 * Models a box visual whose Size dependency property drives its geometry. A change in Size
 * replaces the CubeBuilder, and the generic GeometrySize passes straight through to Size.
 */
using System.Windows;
using System.Windows.Media.Media3D;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Cube
{
    public class CubeVisual3D : GeometryVisual3D
    {
        /// <summary>
        /// Defaults to 2 × 2 × 2. A change rebuilds the CubeBuilder so that the new dimensions
        /// reach the mesh.
        /// </summary>
        public static readonly DependencyProperty SizeProperty = DependencyProperty.Register("Size", typeof(Size3D),
            typeof(CubeVisual3D), new PropertyMetadata(new Size3D(2, 2, 2), (o, args) =>
                                                                            {
                                                                                var cubeVisual3D = (CubeVisual3D) o;
                                                                                cubeVisual3D.UpdateGeometryBuilder();
                                                                            }));

        public Size3D Size
        {
            get { return (Size3D) GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }

        public override Size3D GeometrySize
        {
            get
            {
                return Size;
            }

            set
            {
                Size = value;
            }
        }

        /// <summary>
        /// The callback does not fire for the default value, so the first builder is made here.
        /// </summary>
        public CubeVisual3D()
        {
            UpdateGeometryBuilder();
        }

        /// <summary>
        /// Copies only Size; the clone builds its own CubeBuilder from it.
        /// </summary>
        protected override GeometryVisual3D InnerDeepClone()
        {
            return new CubeVisual3D
                   {
                       Size = Size,
                   };
        }

        /// <summary>
        /// Every face, front or back, gets the same rectangle mapping whatever its surface id.
        /// </summary>
        protected override System.Windows.Media.PointCollection CalculateTextureCoordinates(int surfaceId, bool isBack)
        {
            return GetRectTextureCoordinates();
        }

        private void UpdateGeometryBuilder()
        {
            GeometryBuilder = new CubeBuilder(this, Size);
        }
    }
}
