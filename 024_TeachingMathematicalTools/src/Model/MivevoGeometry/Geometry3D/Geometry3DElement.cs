/*
 * Provides the base for elements that host a 3D geometry. The non-generic class declares edge,
 * size and manipulation dependency properties plus abstract fill, clone and hit-test members, and
 * the generic class implements them for a concrete GeometryVisual3D. The generic constructor
 * creates the geometry, wraps it in a GeometryViewport3D child, and two-way binds the element's
 * size, edge and manipulator flags to that viewport or geometry, so changes flow in both
 * directions. When a manipulation starts, its center is recorded in slide coordinates; when it
 * ends, Location is recomputed from that center before Manipulation3DCompleted is raised.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using JalleRen.Core.Core.Exceptions;
using Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Framework;
using Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Helper;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    public abstract class Geometry3DElement : Element
    {
        #region Dependency Properties
        /// <summary>
        /// This is the fallback used by the Geometry3DSize setter; the property's own registered
        /// default is default(Size3D), which is all zeros.
        /// </summary>
        public static readonly Size3D DefaultGeometry3DSize = new Size3D(2, 2, 2);

        /// <summary>
        /// Changes call the virtual OnGeometrySizeChanged, which does nothing in the base class and
        /// is not overridden by the generic class.
        /// </summary>
        public static readonly DependencyProperty Geometry3DSizeProperty =
            DependencyProperty.Register("Geometry3DSize", typeof (Size3D),
                typeof (Geometry3DElement),
                new PropertyMetadata(default(Size3D),
                    (o, args) =>
                        (o as Geometry3DElement).OnGeometrySizeChanged((Size3D) args.OldValue, (Size3D) args.NewValue)));

        /// <summary>
        /// The default is 2.0, and each change passes the old and new values to OnThicknessChanged
        /// so the element can resize by the difference.
        /// </summary>
        public static readonly DependencyProperty EdgeThicknessProperty =
            DependencyProperty.Register("EdgeThickness",
                typeof (double), typeof (Geometry3DElement),
                new PropertyMetadata(2.0,
                    (o, args) =>
                        (o as Geometry3DElement).OnThicknessChanged((double) args.OldValue, (double) args.NewValue)));

        public static readonly DependencyProperty EdgeBrushProperty =
            DependencyProperty.Register("EdgeBrush",
                typeof (Brush), typeof (Geometry3DElement), new PropertyMetadata(Brushes.Black));

        public static readonly DependencyProperty IsRotationManipulateEnabledProperty =
            DependencyProperty.Register("IsRotationManipulateEnabled", typeof (bool),
                typeof (Geometry3DElement), new PropertyMetadata(false));

        public static readonly DependencyProperty IsResizingManipulationEnabledProperty =
            DependencyProperty.Register("IsResizingManipulationEnabled", typeof (bool),
                typeof (Geometry3DElement), new PropertyMetadata(false));

        #endregion

        #region Public Properties

       

        /// <summary>
        /// 获取几何对象
        /// </summary>
        public abstract GeometryVisual3D Geometry { get; }

        public Size3D Geometry3DSize
        {
            get { return (Size3D) GetValue(Geometry3DSizeProperty); }
            // NaN or infinite sizes become DefaultGeometry3DSize. This guard runs only through
            // this setter, since bindings and direct SetValue calls write the property without it.
            set
            {
                if (MathHelper.IsNaN(value) || MathHelper.IsInfinity(value))
                {
                    value = DefaultGeometry3DSize;
                }

                SetValue(Geometry3DSizeProperty, value);
            }
        }

        public double EdgeThickness
        {
            get { return (double) GetValue(EdgeThicknessProperty); }
            set { SetValue(EdgeThicknessProperty, value); }
        }

        public Brush EdgeBrush
        {
            get { return (Brush) GetValue(EdgeBrushProperty); }
            set { SetValue(EdgeBrushProperty, value); }
        }

        public bool IsRotationManipulateEnabled
        {
            get { return (bool) GetValue(IsRotationManipulateEnabledProperty); }
            set { SetValue(IsRotationManipulateEnabledProperty, value); }
        }

        public bool IsResizingManipulationEnabled
        {
            get { return (bool) GetValue(IsResizingManipulationEnabledProperty); }
            set { SetValue(IsResizingManipulationEnabledProperty, value); }
        }

        public GeometryViewport3D Viewport3D { get; protected set; }

        #endregion Public Properties

        #region Public Methods

        

        /// <summary>
        /// 填充指定位置的几何对象曲面
        /// </summary>
        public abstract bool FillSurface(Brush brush, Point point);

        public abstract bool FillSurface(Brush brush, Model3D surface);

        public abstract bool FillSurface(SurfaceInfo surfaceInfo, Model3D surface);

        public abstract bool FillLine(Brush brush, Point point);

        public abstract bool FillLine(Brush brush,Line3DProjection line);

        public abstract Geometry3DElement Clone(object geometry);

        public abstract HitTestResult HitTesting(PointHitTestParameters hitTestParameters);

        public abstract GeometryHitTestResult HitTesting(GeometryHitTestParameters hitTestParameters);

        #endregion Public Methods

        #region Events

        public event EventHandler<Manipulation3DEventArgs> Manipulation3DStarted;
        public event EventHandler<Manipulation3DEventArgs> Manipulation3DCompleted;

        #endregion Events

        #region Event Invokers

        protected void OnManipulation3DStarted()
        {
            Manipulation3DStarted?.Invoke(this, new Manipulation3DEventArgs());
        }

        protected void OnManipulation3DCompleted()
        {
            Manipulation3DCompleted?.Invoke(this, new Manipulation3DEventArgs());
        }

        protected virtual void OnGeometrySizeChanged(Size3D oldSize, Size3D newSize)
        {
            
        }
        

        protected virtual void OnThicknessChanged(double oldThickness, double newThickness)
        {
        }

        #endregion Event Invokers

        #region Constructor

        protected Geometry3DElement()
        {
        }

        #endregion Constructor

        /// <summary>
        /// Returning null turns off clipping to the layout slot, so the hosted content can draw
        /// beyond the element's bounds.
        /// </summary>
        protected override Geometry GetLayoutClip(Size layoutSlotSize)
        {
            return null;
        }
    }

    public abstract class Geometry3DElement<TGeometry> : Geometry3DElement
        where TGeometry : GeometryVisual3D, new()
    {
        #region Constructor

        protected Geometry3DElement() : base()
        {
            // The geometry is created first because the viewport is constructed around it and
            // every binding below uses one or the other as its source.
            Geometry3D = new TGeometry();
          
            Viewport3D = new GeometryViewport3D(Geometry3D);
            Children.Add(Viewport3D);

            // These are two-way, so sizing the element resizes the viewport, and size changes made
            // on the viewport appear on the element.
            SetBinding(WidthProperty, new Binding("Width") {Source = Viewport3D, Mode = BindingMode.TwoWay});
            SetBinding(HeightProperty, new Binding("Height") {Source = Viewport3D, Mode = BindingMode.TwoWay});

            // Edge brush and thickness are stored on the geometry's line properties, so a
            // thickness change from either side also reaches OnThicknessChanged.
            SetBinding(EdgeBrushProperty,
                new Binding("LineBrush") {Source = Geometry3D, Mode = BindingMode.TwoWay});
            SetBinding(EdgeThicknessProperty,
                new Binding("LineThickness") {Source = Geometry3D, Mode = BindingMode.TwoWay});
          
            // The enable flags are bound to the viewport's manipulator-visible properties.
            SetBinding(IsRotationManipulateEnabledProperty, new Binding("IsRotationManipulatorVisible")
            {
                Source = Viewport3D,
                Mode = BindingMode.TwoWay
            });
            SetBinding(IsResizingManipulationEnabledProperty, new Binding("IsResizingManipulatorVisible")
            {
                Source = Viewport3D,
                Mode = BindingMode.TwoWay
            });

            // These handlers bracket each manipulation: the start handler records the manipulator
            // center in slide coordinates, and the completion handler uses it to reposition the
            // element.
            Viewport3D.ManipulationStarted += OnManipulationStarted;
            Viewport3D.ManipulationCompleted += OnManipulationCompleted;

            //NOTE: 解决视图转出来之后再次拖拽会自动滚动的问题
            Loaded += OnGeometry3DElementLoaded;
        }

        #endregion Constructor

        #region Dependency Propertiies

        public TGeometry Geometry3D { get; set; }

        #endregion Dependency Propertiies

        public override GeometryVisual3D Geometry
        {
            get { return Geometry3D; }
        }

        protected override void OnThicknessChanged(double oldThickness, double newThickness)
        {
            // Both sides grow by the full difference, and Location moves back by half of it so the
            // center stays fixed. Going from 2 to 4 adds 2 to Width and Height and shifts Location
            // by -1 in X and Y.
            double delta = newThickness - oldThickness;
            Width = Width + delta;
            Height = Height + delta;
            Location = new Point(Location.X - delta/2, Location.Y - delta/2);
        }

        public override HitTestResult HitTesting(PointHitTestParameters hitTestParameters)
        {

            // While _isSelected is set, any point counts as a hit on the element itself. Otherwise
            // the point is converted into viewport coordinates and the viewport's visual tree
            // decides.
            if (_isSelected)
            {
                return new PointHitTestResult(this, hitTestParameters.HitPoint);
            }

            return VisualTreeHelper.HitTest(Viewport3D, TranslatePoint(hitTestParameters.HitPoint, Viewport3D));
        }
        public override GeometryHitTestResult HitTesting(GeometryHitTestParameters hitTestParameters)
        {

            // Hit geometries no larger than HitGeometryMinSize in both width and height (6 by 6 or
            // less) produce no result. A 10 by 4 area still goes on, because only one side is
            // small.
            if (hitTestParameters.HitGeometry.Bounds.Width <= HitGeometryMinSize.Width &&
                hitTestParameters.HitGeometry.Bounds.Height <= HitGeometryMinSize.Height)
            {
                return null;
            }

            #region Section A
            Geometry clone = Viewport3D.Content.GeometryBuilder.GeometryBounds;
            // The builder's 2D bounds are rotated by the element's Rotation about its center so
            // the test matches the drawn orientation.
            clone.Transform = new RotateTransform()
            {
                CenterX = ActualWidth/2,
                CenterY = ActualHeight/2,
                Angle = Rotation

            };

            //只有填充才有意义.
            IntersectionDetail intersectionDetail = hitTestParameters.HitGeometry.FillContainsWithDetail(clone);

            GeometryHitTestResult hitTestResult = null;

            // In IntersectionDetail, the values above 1 are FullyInside, FullyContains and
            // Intersects, so any overlap counts as a hit, while NotCalculated and Empty leave the
            // result null.
            if ((int) intersectionDetail > 1)
            {
                hitTestResult = new GeometryHitTestResult(this, intersectionDetail);
            }

            return hitTestResult;
            #endregion Section A
        }

        /// <summary>
        /// 填充指定位置的几何对象曲面
        /// </summary>
        public override bool FillSurface(Brush brush, Point point)
        {
            return Geometry3D.FillSurface(brush, point);
        }

        public override bool FillSurface(Brush brush, Model3D surface)
        {
            return Geometry3D.FillSurface(brush, surface);
        }

        public override bool FillSurface(SurfaceInfo surfaceInfo, Model3D surface)
        {
            return Geometry3D.FillSurface(surfaceInfo, surface);
        }

        public override bool FillLine(Brush brush, Point point)
        {
            // A fixed 15f is passed as the third argument to the geometry's FillLine; the other
            // fill overloads forward their arguments unchanged.
            return Geometry3D.FillLine(brush, point, 15f);
        }

        public override bool FillLine(Brush brush, Line3DProjection line)
        {
            return Geometry3D.FillLine(brush, line);
        }

        public override Geometry3DElement Clone(object geometry)
        {
            // A new default element of this element's own kind; the geometry passed in is not used.
            return (Geometry3DElement)Activator.CreateInstance(GetType());
        }

        private void OnGeometry3DElementLoaded(object sender, RoutedEventArgs e)
        {
            Geometry3D.ForceToUpdate();
        }

        private void OnManipulationStarted(object sender, System.EventArgs e)
        {
            // The manipulator center is converted to slide coordinates and stored before listeners
            // learn that manipulation started.
            _manipulationCenterInSlide = ViewportPointToSlide(Viewport3D.ManipulatorCenter);
            OnManipulation3DStarted();
        }
        private void OnManipulationCompleted(object sender, System.EventArgs e)
        {
            // The element is repositioned before Manipulation3DCompleted is raised, so listeners
            // see the final Location.
            KeepCenterInSlide(_manipulationCenterInSlide, Viewport3D.ManipulatorCenter);
            OnManipulation3DCompleted();
        }
        #region helpers
        /// <summary>
        /// Adds Location to the point and rotates it by Rotation about centerInViewport, or about
        /// Bounds.Center() when none is given. The Offset call changes only the local copy, because
        /// Point is a struct.
        /// </summary>
        private Point ViewportPointToSlide(Point pointInViewport, Point? centerInViewport = null)
        {
            pointInViewport.Offset(Location.X, Location.Y);

            if (centerInViewport == null)
            {
                centerInViewport = Bounds.Center();
            }

            return new RotateTransform(Rotation, centerInViewport.Value.X, centerInViewport.Value.Y).
                Transform(pointInViewport);
        }

        private void KeepCenterInSlide(Point oldCenterInSlide, Point newCenterInViewport)
        {
            // The negated new manipulator center, rotated by -Rotation, is added to the stored
            // slide center. The element's negated half-size, rotated the same way, is then
            // subtracted. A final shift by half of Width and Height turns that point into
            // Location.
            Vector oldCenterOffset = (new Point() - newCenterInViewport).Rotate(-Rotation);
            Point newCenterInSlide = oldCenterInSlide + oldCenterOffset;

            Vector newCenterOffset = (new Point() - new Point(Width / 2, Height / 2)).Rotate(-Rotation);

            Point newLocation = newCenterInSlide - newCenterOffset;
            Location = new Point(newLocation.X - Width / 2, newLocation.Y - Height / 2);


        }

        private void HoldCurrentPosition(Vector oldOffsetInViewport, Point oldCenterInSlide)
        {
            // The change in the viewport's visual offset is mapped into slide coordinates about
            // oldCenterInSlide to give the new top-left point.
            Vector offset = oldOffsetInViewport - Viewport3D.GetVisualOffset();

            //计算平移前的左顶点坐标，附带平移信息
            Point newLeftTopPointInSlide = ViewportPointToSlide(new Point() + offset,
                oldCenterInSlide);

            //逆运动矩阵叠加平移信息 求得平移前的左顶点坐标
            double radiusRotation = MathHelper.DegreesToRadians(Rotation);
            double sin = Math.Sin(radiusRotation), cos = Math.Cos(radiusRotation);
            // This matrix rotates by Rotation and then translates to that top-left point, so
            // transforming the element center (Width/2, Height/2) gives where the rotated center
            // lies in the slide.
            var rotateMatrixTransfrom = new MatrixTransform(cos,sin,-sin,cos, newLeftTopPointInSlide.X, newLeftTopPointInSlide.Y);
            Point centerBeforeRotation = new Point(Width/2, Height/2);
            Point centerAfterRotation = rotateMatrixTransfrom.Transform(centerBeforeRotation);

            RotateTransform reverseTransform = new RotateTransform(-Rotation, centerAfterRotation.X, centerAfterRotation.Y);


            // Rotating the top-left point back by -Rotation about that center gives the unrotated
            // Location.
            Location = reverseTransform.Transform(newLeftTopPointInSlide);
        }

        #endregion helpers

        #region Fields

        /// <summary>
        /// This is set when a manipulation starts and read when it completes.
        /// </summary>
        private Point _manipulationCenterInSlide;
        private bool _isSelected;

        #endregion Fields

        #region 默认钻石形、细长形鼠标的、最小命中区域

        private static readonly Size HitGeometryMinSize = new Size(6, 6);

        #endregion 默认钻石形、细长形鼠标的、最小命中区域


        #region ButtonBase

        protected override Geometry GetLayoutClip(Size layoutSlotSize)
        {
            return null;
        }
        

        #endregion ButtonBase
    }
}
