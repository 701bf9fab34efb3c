/*
 * Draws a cone whose shape is held in a ConeBuilder that is rebuilt whenever Radius or Height
 * changes, so the builder always matches the current dimensions. GeometrySize presents the cone as
 * its bounding box and writes edits back into radius and height. Surfaces come from the builder.
 * Texture coordinates are chosen per surface: surface 1 maps the builder's bottom points as a
 * circle, and surface 0 gets a fan from a single apex point.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using BaseCore.Extensions;
using MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder;

namespace MathematicalTools.Model.MivevoGeometry.Geometry3D.Cone
{
    /// <summary>
    ///     圆锥体
    /// </summary>
    public class ConeVisual3D : GeometryVisual3D
    {
        #region 一：依赖属性

        /// <summary>
        ///     圆锥的底面半径
        /// </summary>
        public static readonly DependencyProperty RadiusProperty = DependencyProperty.Register("Radius", typeof(double),
            typeof(ConeVisual3D), new PropertyMetadata(1.0,
                (o, args) => { ((ConeVisual3D)o).UpdateGeometryBuilder(); }));

        /// <summary>
        ///     圆锥的高
        /// </summary>
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height",
            typeof(double), typeof(ConeVisual3D), new PropertyMetadata(2.0,
                (o, args) => { ((ConeVisual3D)o).UpdateGeometryBuilder(); }));

        /// <summary>
        ///     圆锥的底面半径。
        /// </summary>
        /// <value>The radius.</value>
        public double Radius
        {
            get => (double)GetValue(RadiusProperty);
            set => SetValue(RadiusProperty, value);
        }

        /// <summary>
        ///     圆锥的高。
        /// </summary>
        /// <value>The height.</value>
        public double Height
        {
            get => (double)GetValue(HeightProperty);
            set => SetValue(HeightProperty, value);
        }

        /// <summary>
        /// The bounding box is diameter by height by diameter, so Radius 1 and Height 2 give (2, 2,
        /// 2).
        /// </summary>
        public override Size3D GeometrySize
        {
            get
            {
                var radius = Radius;
                var x = radius * 2;
                var y = Height;
                var z = radius * 2;
                return new Size3D(x, y, z);
            }
            // Only X and Y are read, so setting (4, 3, 9) gives Radius 2 and Height 3 and ignores
            // Z.
            set
            {
                Radius = value.X / 2;
                Height = value.Y;
            }
        }

        #endregion

        #region 二：构造器

        /// <summary>
        ///     初始化
        /// </summary>
        public ConeVisual3D()
        {
            // Property-changed callbacks don't fire for default values, so the first builder, for
            // radius 1 and height 2, is created here.
            UpdateGeometryBuilder();
        }

        #endregion

        #region 三：方法

        protected override Model3DGroup GetSurfaces()
        {
            return GeometryBuilder.BuildSurfaces();
        }

        protected override GeometryVisual3D InnerDeepClone()
        {
            return new ConeVisual3D
            {
                Radius = Radius,
                Height = Height
            };
        }

        protected override PointCollection CalculateTextureCoordinates(int surfaceId, bool isBack)
        {
            // Without a ConeBuilder there are no bottom points, so every surface falls back to the
            // base mapping.
            if (!(GeometryBuilder is ConeBuilder builder)) return base.CalculateTextureCoordinates(surfaceId, isBack);

            switch (surfaceId)
            {
                case 1:
                    return GetCircleTextureCoordinates(builder.BottomPoints, Radius);
                case 0:
                    return GetSideCollapseTextureCoordinates(0, false);
                default:
                    return base.CalculateTextureCoordinates(surfaceId, isBack);
            }
        }

        private PointCollection GetSideTextureCoordinates()
        {
            return new PointCollection
            {
                new Point(0.5, 0.0),
                new Point(0, 1),
                new Point(1, 1)
            };
        }

        /// <summary>
        /// Builds the side fan. It starts with the apex at (0.5, 0), adds one point per bottom
        /// point spread evenly along v = 1, optionally reverses the list, then rotates it by angle
        /// degrees about the texture center. With 5 bottom points the step is 0.25, giving u = 0,
        /// 0.25, 0.5, 0.75 and 1.
        /// </summary>
        private PointCollection GetSideCollapseTextureCoordinates(double angle, bool bReverse)
        {
            var coordinates = new PointCollection();
            // If the builder isn't a ConeBuilder, the returned collection stays empty.
            if (GeometryBuilder is ConeBuilder builder)
            {
                var rotate = new RotateTransform(angle, 0.5, 0.5);
                var textureCoordinates = new List<Point> { new Point(0.5, 0) };

                var pt3Ds = builder.BottomPoints;
                var count = pt3Ds.Count - 1;
                var texStep = 1.0 / count;
                pt3Ds?.ForEach((e, i) => textureCoordinates.Add(new Point(i * texStep, 1)));

                // Reversing moves the apex to the end of the list.
                if (bReverse) textureCoordinates.Reverse();

                foreach (var pt in textureCoordinates) coordinates.Add(rotate.Transform(pt));
            }

            return coordinates;
        }

        private void UpdateGeometryBuilder()
        {
            // A new builder replaces the old one instead of being updated, and it is made from
            // both current values.
            GeometryBuilder = new ConeBuilder(this, Radius, Height);
        }

        #endregion
    }
}
