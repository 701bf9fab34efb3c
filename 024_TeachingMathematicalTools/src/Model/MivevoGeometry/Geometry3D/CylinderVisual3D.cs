/*
 * Defines a cylinder visual whose Radius and Height are dependency properties. Any change to
 * either replaces its CylinderBuilder, which then supplies the surfaces and the top point chain
 * used for texture coordinates. GeometrySize converts to and from these two values.
 * CalculateTextureCoordinates chooses a disc or side mapping by surface id.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using JalleRen.Core.Extensions;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;
using Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder;
using Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Framework;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    public class CylinderVisual3D : GeometryVisual3D
    {
        #region Dependency Properties

        /// <summary>
        /// The default is 1.0, and each change rebuilds the builder so the surfaces follow the new
        /// radius.
        /// </summary>
        public static readonly DependencyProperty RadiusProperty =
            DependencyProperty.Register("Radius", typeof (double),
                typeof (CylinderVisual3D), new PropertyMetadata(1.0,
                    (o, args) => { (o as CylinderVisual3D).UpdateGeometryBuilder(); }));

        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.Register("Height", typeof(double),
                typeof(CylinderVisual3D), new PropertyMetadata(2.0,
                    (o, args) => { (o as CylinderVisual3D).UpdateGeometryBuilder(); }));

        #endregion Dependency Properties


        #region Public Properties

        public double Radius
        {
            get { return (double) GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        /// <summary>
        /// 圆柱高度
        /// </summary>
        public double Height
        {
            get { return (double) GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        #endregion

        /// <summary>
        /// X and Z are the diameter and Y is the height, so Radius 1 and Height 2 give (2, 2, 2).
        /// The setter reads only X and Y, so setting (4, 3, 5) yields Radius 2 and Height 3 and
        /// drops the 5.
        /// </summary>
        public override Size3D GeometrySize
        {
            get
            {
                return new Size3D(2 * Radius, Height, 2*Radius);

            }
            set
            {
                this.Radius = value.X / 2;
                this.Height = value.Y;
            }
        }
        

        public CylinderVisual3D()
        {
            // WPF does not call change callbacks for default values, so without this call no
            // builder would exist until Radius or Height was first set.
            UpdateGeometryBuilder();
        }

        
        protected override Model3DGroup GetSurfaces()
        {
            return GeometryBuilder.BuildSurfaces();
        }

        protected override GeometryVisual3D InnerDeepClone()
        {
            // The copy carries only Radius and Height, and the new instance builds its own
            // builder.
            return new CylinderVisual3D()
            {
                Radius = Radius,
                Height = Height
            };
        }


        protected override PointCollection CalculateTextureCoordinates(int surfaceId, bool isBack)
        {
            CylinderBuilder cylinderBuilder = GeometryBuilder as CylinderBuilder;
            if (cylinderBuilder == null)
            {
                return base.CalculateTextureCoordinates(surfaceId, isBack);
            }


            var pointChain = cylinderBuilder.TopPoints;
            // Both discs, ids 0 and 1, are mapped from the top point chain, and id 2 is the side.
            // Any other id, or a builder that is not a CylinderBuilder, falls back to the base
            // mapping.
            switch (surfaceId)
            {
                case 0:
                case 1:
                    return GetCircleTextureCoordinates(pointChain, Radius);
                case 2:
                    return GetSideTextureCoordinates();
            }
            return base.CalculateTextureCoordinates(surfaceId, isBack);
        }

        private PointCollection GetSideTextureCoordinates()
        {
            PointCollection points = new PointCollection();
            var pointChain = (GeometryBuilder as CylinderBuilder).TopPoints;

            // Points are spaced evenly in u from 0 to 1 as u = i * texStep; with 5 points the step
            // is 0.25, so i = 2 sits at u = 0.5.
            var texStep = 1.0/(pointChain.Count - 1);
            
            if (pointChain != null)
            {
                pointChain.ForEach((e, i) =>
                {
                    // The body returns on its first pass, so for i > 0 this acts as a branch. From
                    // i = Smoothness - 1 on, the pair is (u, 0) then (u, 1), and below that it is
                    // (u, 1) then (u, 0). For i = 0 the lines after the loop emit (0, 0) then (0,
                    // 1).
                    while (i > 0)
                    {
                        var less = Smoothness - 1;
                        if (i >= less)
                        {
                            points.Add(new Point(i*texStep, 0));
                            points.Add(new Point(i*texStep, 1));
                        }
                        else
                        {
                            points.Add(new Point(i*texStep, 1));
                            points.Add(new Point(i*texStep, 0));
                        }
                        return;
                    }
                    points.Add(new Point(i * texStep, 0));
                    points.Add(new Point(i * texStep, 1));
                });
            }

            return points;
        }

        #region Helpers

        private void UpdateGeometryBuilder()
        {
            GeometryBuilder = new CylinderBuilder(this, Radius, Height);
        }

        #endregion Helpers
    }
}
