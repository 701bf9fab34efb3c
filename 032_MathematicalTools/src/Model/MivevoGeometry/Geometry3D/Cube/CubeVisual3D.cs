/*
 * Draws a box whose Size property, 2 × 2 × 2 by default, replaces its CubeBuilder on every change.
 * GeometrySize is simply Size, cloning copies only Size, and every face uses the same rectangle
 * texture mapping.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder;

namespace MathematicalTools.Model.MivevoGeometry.Geometry3D.Cube
{
    /// <summary>
    ///     立方体
    /// </summary>
    public class CubeVisual3D : GeometryVisual3D
    {
        #region 一：依赖属性

        /// <summary>
        ///     长方体的长宽高
        /// </summary>
        public static readonly DependencyProperty SizeProperty = DependencyProperty.Register("Size", typeof(Size3D),
            typeof(CubeVisual3D),
            new PropertyMetadata(new Size3D(2, 2, 2),
                (o, args) => { ((CubeVisual3D)o).UpdateGeometryBuilder(); }));

        /// <summary>
        ///     长方体的长宽高。
        /// </summary>
        /// <value>The size.</value>
        public Size3D Size
        {
            get => (Size3D)GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        public override Size3D GeometrySize
        {
            get => Size;
            set => Size = value;
        }

        #endregion

        #region 二：构造器

        /// <summary>
        ///     初始化
        /// </summary>
        public CubeVisual3D()
        {
            // The change callback doesn't run for the default value, so the first builder is made
            // here.
            UpdateGeometryBuilder();
        }

        #endregion

        #region 三：方法

        protected override GeometryVisual3D InnerDeepClone()
        {
            return new CubeVisual3D
            {
                Size = Size
            };
        }

        /// <summary>
        /// surfaceId and isBack are ignored, so the front and back of all six faces map alike.
        /// </summary>
        protected override PointCollection CalculateTextureCoordinates(int surfaceId, bool isBack)
        {
            return GetRectTextureCoordinates();
        }

        private void UpdateGeometryBuilder()
        {
            // Uses the two-argument constructor, so the builder's DefaultCenter applies.
            GeometryBuilder = new CubeBuilder(this, Size);
        }

        #endregion
    }
}
