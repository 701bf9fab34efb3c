/*
 * Models a cone visual whose Radius and Height dependency properties drive its mesh. Any change to
 * either one replaces the ConeBuilder, which produces the surfaces and the bottom-rim points that
 * texturing reads. GeometrySize turns the pair into a bounding box and back, so generic size
 * editing works on cones. Texture coordinates map the bottom disc as a circle and unroll the side
 * as a fan from the apex.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using JalleRen.Core.Extensions;
using Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Cone
{
    public class ConeVisual3D : GeometryVisual3D
    {
        #region Fields

        /// <summary>
        /// Defaults to 1. A change rebuilds the geometry builder so that the next surfaces and
        /// texture coordinates use the new radius.
        /// </summary>
        public static readonly DependencyProperty RadiusProperty = DependencyProperty.Register("Radius", typeof(double),
            typeof(ConeVisual3D), new PropertyMetadata(1.0, (o, args) =>
                                                            {
                                                                var cone = (ConeVisual3D) o;
                                                                cone.UpdateGeometryBuilder();
                                                            }));

        /// <summary>
        /// Defaults to 2, with the same rebuild-on-change rule as Radius.
        /// </summary>
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(double),
            typeof(ConeVisual3D), new PropertyMetadata(2.0, (o, args) =>
                                                            {
                                                                var cone = (ConeVisual3D) o;
                                                                cone.UpdateGeometryBuilder();
                                                            }));

        #endregion

        #region Properties

        public double Radius
        {
            get { return (double) GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        public double Height
        {
            get { return (double) GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        /// <summary>
        /// The bounding box is a square footprint of side 2 × radius by the height; for example,
        /// radius 1.5 and height 2 give (3, 2, 3).
        /// </summary>
        public override Size3D GeometrySize
        {
            get
            {
                var width = Radius;
                var length = width * 2;
                var height = Height;
                var depth = width * 2;

                return new Size3D(length, height, depth);
            }

            set
            {
                // Only X and Y are read, and Z is dropped. Each assignment fires its own property
                // callback, so setting a size rebuilds the builder twice.
                Radius = value.X / 2;
                Height = value.Y;
            }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Property callbacks fire only on change, so the builder for the default radius 1 and
        /// height 2 must be created here.
        /// </summary>
        public ConeVisual3D()
        {
            UpdateGeometryBuilder();
        }

        #endregion

        #region Methods

        protected override Model3DGroup GetSurfaces()
        {
            return GeometryBuilder.BuildSurfaces();
        }

        /// <summary>
        /// Only Radius and Height are copied; the new instance builds its own ConeBuilder from
        /// them.
        /// </summary>
        protected override GeometryVisual3D InnerDeepClone()
        {
            return new ConeVisual3D
                   {
                       Radius = Radius,
                       Height = Height,
                   };
        }

        /// <summary>
        /// Surface 1 is the bottom disc and surface 0 is the side. isBack does not change either
        /// mapping. Without a ConeBuilder, or for any other id, the base mapping is used.
        /// </summary>
        protected override System.Windows.Media.PointCollection CalculateTextureCoordinates(int surfaceId, bool isBack)
        {
            var cone = GeometryBuilder as ConeBuilder;
            if (cone == null)
            {
                return base.CalculateTextureCoordinates(surfaceId, isBack);
            }
            switch (surfaceId)
            {
                case 1:
                    return GetCircleTextureCoordinates(cone.BottomPoints, Radius);
                case 0:
                    return GetSideCollapseTextureCoordinates(0, false);
                default:
                    return base.CalculateTextureCoordinates(surfaceId, isBack);
            }
        }

        /// <summary>
        /// Maps a single triangle: the apex sits at the top centre of the texture and the base runs
        /// along the bottom edge.
        /// </summary>
        private PointCollection GetSideTextureCoordinates()
        {
            return new PointCollection
                   {
                       new Point(0.5, 0),
                       new Point(0, 1),
                       new Point(1, 1),
                   };
        }

        /// <summary>
        /// The apex goes at (0.5, 0), then one point per bottom-rim point spaced evenly along v =
        /// 1. For example, 5 rim points give steps 4 and texStep 0.25, so u runs 0, 0.25, 0.5,
        /// 0.75, 1. All points are then rotated by angle degrees about the texture centre.
        /// Reversing flips the whole list, which moves the apex to the end. Without a ConeBuilder
        /// the result is empty.
        /// </summary>
        private PointCollection GetSideCollapseTextureCoordinates(double angle, bool bReverse)
        {
            var points = new PointCollection();
            if (GeometryBuilder is ConeBuilder)
            {
                var rotateTransform = new RotateTransform(angle, 0.5, 0.5);
                var texCoords = new List<Point> { new Point(0.5, 0) };
                var discrete = (GeometryBuilder as ConeBuilder).BottomPoints;
                var steps = discrete.Count - 1;
                var texStep = 1.0/steps;
                discrete?.ForEach((e, i) => { texCoords.Add(new Point(i*texStep, 1)); });
                if (bReverse)
                {
                    texCoords.Reverse();
                }

                foreach (var texCoord in texCoords)
                {
                    points.Add(rotateTransform.Transform(texCoord));
                }
            }

            return points;
        }

        /// <summary>
        /// Called from the constructor and from both property callbacks; the builder is replaced,
        /// not updated in place.
        /// </summary>
        private void UpdateGeometryBuilder()
        {
            GeometryBuilder = new ConeBuilder(this, Radius, Height);
        }

        #endregion
    }
}
