/*
 * Models a cone with two dependency properties, Radius (default 1) and Height (default 2). A
 * change to either replaces GeometryBuilder with a new ConeBuilder, so the builder is rebuilt from
 * the current values. GeometrySize maps to and from these properties: width and depth are the
 * diameter, and height is Height. Surfaces come from the builder, and texture coordinates are
 * handled separately for the base disc and the side.
 */
using JalleRen.Core.Extensions;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder;
using JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Helper;

namespace JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Cone
{
    public class ConeVisual3D : GeometryVisual3D
    {
        public static readonly DependencyProperty RadiusProperty = DependencyProperty.Register("Radius",
            typeof(double), typeof(ConeVisual3D), new PropertyMetadata(1D, (o, args) =>
            {
                ConeVisual3D geometry3DVisual3D = (ConeVisual3D)o;
                geometry3DVisual3D.UpdateGeometryBuilder();
            }));

        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height",
            typeof(double), typeof(ConeVisual3D), new PropertyMetadata(2D, (o, args) =>
            {
                ConeVisual3D geometry3DVisual3D = (ConeVisual3D)o;
                geometry3DVisual3D.UpdateGeometryBuilder();
            }));

        /// <summary>
        /// 半径
        /// </summary>
        public double Radius
        {
            get => (double)GetValue(RadiusProperty);
            set => SetValue(RadiusProperty, value);
        }

        /// <summary>
        /// 高度
        /// </summary>
        public double Height
        {
            get => (double)GetValue(HeightProperty);
            set => SetValue(HeightProperty, value);
        }

        /// <summary>
        /// The bounding size is square in X and Z: for example, Radius 1 and Height 2 give
        /// Size3D(2, 2, 2).
        /// </summary>
        public override Size3D GeometrySize
        {
            get
            {
                double radius = Radius;
                double width = radius * 2;
                double height = Height;
                double length = radius * 2;
                return new Size3D(width, height, length);
            }
            set
            {
                // Only X and Y are read, and any Z is dropped: Size3D(4, 3, 10) sets Radius 2 and
                // Height 3.
                Radius = value.X / 2;
                Height = value.Y;
            }
        }

        /// <summary>
        /// Builds the first ConeBuilder from the default values, because property-changed callbacks
        /// do not run for defaults.
        /// </summary>
        public ConeVisual3D()
        {
            UpdateGeometryBuilder();
        }

        protected override Model3DGroup GetSurfaces()
        {
            return GeometryBuilder.BuildSurfaces();
        }

        protected override GeometryVisual3D InnerDeepClone()
        {
            // Copies only Radius and Height; the clone builds its own ConeBuilder in its
            // constructor.
            return new ConeVisual3D() {Radius = Radius, Height = Height};
        }

        protected override PointCollection CalculateTextureCoordinates(int surfaceId, bool isBack)
        {
            // If the builder is not a ConeBuilder, the bottom points are unavailable, so the base
            // coordinates are used instead.
            if (!(GeometryBuilder is ConeBuilder coneBuilder))
                return base.CalculateTextureCoordinates(surfaceId, isBack);
            switch (surfaceId)
            {
                // Surface 1 is the base disc, mapped from the builder's bottom ring and Radius;
                // surface 0 is the side, always with no rotation and no reversal, whatever isBack
                // is.
                case 1:
                    return GetCircleTextureCoordinates(coneBuilder.BottomPoints, Radius);
                case 0:
                    return GetSideCollapseTextureCoordinates(0, false);
                default:
                    return base.CalculateTextureCoordinates(surfaceId, isBack);
            }
        }

        /// <summary>
        /// Maps the side as a fan: the apex gets (0.5, 0), and bottom point i gets (i/(n-1), 1),
        /// spread across the texture's lower edge. For example, 5 bottom points give u = 0, 0.25,
        /// 0.5, 0.75 and 1. The list is optionally reversed and then rotated.
        /// </summary>
        private PointCollection GetSideCollapseTextureCoordinates(double angle, bool bReverse)
        {
            PointCollection pointCollection = new PointCollection();
            if (GeometryBuilder is ConeBuilder coneBuilder)
            {
                // Rotating by angle degrees about (0.5, 0.5) keeps the coordinates centred in the
                // unit texture square; an angle of 0 leaves them unchanged.
                RotateTransform rotateTransform = new RotateTransform(angle, 0.5d, 0.5d);

                List<Point> textureCoordinates = new List<Point>();
                textureCoordinates.Add(new Point(0.5d, 0));
                Point3DCollection bottomPoint3DCollection = coneBuilder.BottomPoints;
                // Dividing by count minus one puts the last bottom point exactly at u = 1.
                int bottomPoint3DCount = bottomPoint3DCollection.Count - 1;
                double texStep = 1d / bottomPoint3DCount;
                bottomPoint3DCollection?.ForEach((e, i) =>
                {
                    textureCoordinates.Add(new Point(i * texStep, 1d));
                });
                if (bReverse)
                {
                    textureCoordinates.Reverse();
                }
                foreach (Point textureCoordinate in textureCoordinates)
                {
                    pointCollection.Add(rotateTransform.Transform(textureCoordinate));
                }
            }

            return pointCollection;
        }

        private void UpdateGeometryBuilder()
        {
            // The builder is replaced rather than updated, so each Radius or Height change
            // produces fresh geometry.
            GeometryBuilder = new ConeBuilder(this, Radius, Height);
        }
    }
}
