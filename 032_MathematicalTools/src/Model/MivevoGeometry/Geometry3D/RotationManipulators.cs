/*
 * Builds a rotation gizmo from three ring-shaped RotationManipulator handles, one per world axis,
 * plus a UniversalManipulator sphere, all grouped by RotationManipulators. Each ring turns a drag
 * into an angle about its Axis. It does this by comparing the previous and current pointer
 * positions, both unprojected into 3D and flattened onto the plane across the axis. It then
 * rotates TargetTransform about the target's own origin and raises a rotation delta. The container
 * binds each child's Transform and TargetTransform to the target's Transform and derives every
 * ring's radii from its own Radius, so the rings sit slightly apart; it rebinds whenever the
 * target changes.
 */
namespace MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media.Media3D;
    using MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder;
    using MathematicalTools.Model.MivevoGeometry.Geometry3D.Helper;
    using MathematicalTools.Windows.Input;
    using JalleRenControlLibrary.Converter;

    #region RotationManipulator
    /// <summary>
    /// A single pipe-shaped ring handle around Axis. Its mesh is rebuilt whenever InnerRadius,
    /// OutterRadius or Height changes, while Center only feeds the drag math and never triggers a
    /// rebuild.
    /// </summary>
    public class RotationManipulator : Manipulator
    {
        #region Constant Fields
        public static readonly DependencyProperty CenterProperty;
        public static readonly DependencyProperty InnerRadiusProperty;
        public static readonly DependencyProperty OutterRadiusProperty;
        public static readonly DependencyProperty HeightProperty;
        /// <summary>
        /// Multiplier between the angle the pointer sweeps around Center and the angle applied to
        /// the target; being static readonly, every ring uses the same value.
        /// </summary>
        public static readonly double Sensitivity = 30.0;

        #endregion
        #region Data Members

        /// <summary>
        /// Viewport position from the last processed drag event. OnDragStarted seeds it and every
        /// completed OnDragDelta replaces it, so each delta measures only the motion since the
        /// previous event.
        /// </summary>
        Point _previousViewportPoint;
        #endregion
        #region Life Cycle

        #region Constructors
        /// <summary>
        /// The defaults give a ring 0.05 thick radially (1.95 to 2.0) and 0.2 tall. The three size
        /// properties share OnSizeChanged so a change to any one rebuilds the mesh; Center has no
        /// callback.
        /// </summary>
        static RotationManipulator()
        {
            CenterProperty = DependencyProperty.Register("Center",
                typeof(Point3D), typeof(RotationManipulator), new PropertyMetadata(new Point3D()));
            InnerRadiusProperty = DependencyProperty.Register("InnerRadius",
                typeof(double), typeof(RotationManipulator), new PropertyMetadata(1.95, OnSizeChanged));
            OutterRadiusProperty = DependencyProperty.Register("OutterRadius",
                typeof(double), typeof(RotationManipulator), new PropertyMetadata(2.0, OnSizeChanged));
            HeightProperty = DependencyProperty.Register("Height",
                typeof(double), typeof(RotationManipulator), new PropertyMetadata(0.2, OnSizeChanged));
        }
        public RotationManipulator()
        {
        }
        #endregion
        #endregion
        #region Public Interface

        #region Public Properties
        public Point3D Center
        {
            get { return (Point3D)GetValue(CenterProperty); }
            set { SetValue(CenterProperty, value); }
        }
        public double InnerRadius
        {
            get { return (double)GetValue(InnerRadiusProperty); }
            set { SetValue(InnerRadiusProperty, value); }
        }
        public double OutterRadius
        {
            get { return (double)GetValue(OutterRadiusProperty); }
            set { SetValue(OutterRadiusProperty, value); }
        }
        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }
        #endregion

        #endregion
        #region Service Methods

        #region OnDragStarted
        protected override void OnDragStarted(DeviceDragEventArgs e)
        {
            base.OnDragStarted(e);

            _previousViewportPoint = e.GetPosition(ParentViewport);
        }
        #endregion
        #region OnDragDelta
        protected override void OnDragDelta(DeviceDragEventArgs e)
        {
            // Moves that arrive while this ring does not hold the pointer capture change nothing,
            // not even _previousViewportPoint.
            if (!PointerInput.IsDeviceCaptured(this))
            {
                return;
            }

            Point position = e.GetPosition(ParentViewport);
            Point3D currentPosition;
	        Point3D nearPosition;
            // Only the first out value is kept from each call; nearPosition is discarded and
            // simply overwritten by the second call.
            Viewport3DHelper.Point2DtoPoint3D(ParentViewport, position, out currentPosition, out nearPosition);
            // ToLocal puts the points into the frame they are compared in against Center and Axis
            // below.
            currentPosition = ToLocal(currentPosition);

	        Point3D prevPosition;
            Viewport3DHelper.Point2DtoPoint3D(ParentViewport, _previousViewportPoint, out prevPosition, out nearPosition);
	        prevPosition = ToLocal(prevPosition);

	        // Zeroing the coordinate for each non-zero Axis component flattens both points onto
	        // the plane across the axis, which is a projection for the axis-aligned Axis values
	        // the container assigns. Example: Axis (0,0,1) turns (0.3,1.2,0.8) into (0.3,1.2,0).
	        if (!this.Axis.X.Equals(0))
	        {
                currentPosition.X = 0;
                prevPosition.X = 0;
	        }
            if (!this.Axis.Y.Equals(0))
            {
                currentPosition.Y = 0;
                prevPosition.Y = 0;
            }
            if (!this.Axis.Z.Equals(0))
            {
                currentPosition.Z = 0;
                prevPosition.Z = 0;
            }

	        // Both points are taken relative to Center, so the angle measured is the sweep around
	        // Center rather than around the local origin.
	        var v1 = prevPosition - Center;
	        var v2 = currentPosition - Center;

	        // AngleBetween is unsigned and in degrees (0 to 180), so the direction of the turn has
	        // to come from the cross product below.
	        var angle = Vector3D.AngleBetween(v1, v2);

	        var vp = Vector3D.CrossProduct(v1, v2);

	        // The component along Axis flips the sign and scales by Sensitivity once, so an angle
	        // of 0.5 becomes 15 or -15 degrees.
	        var turn = Vector3D.DotProduct(vp, Axis);
	        // When turn is zero, for example with v1 and v2 parallel, the angle keeps its raw
	        // unsigned value and is not multiplied by Sensitivity.
	        if (!turn.Equals(0))
	        {
	            angle *= -Sensitivity*turn/Math.Abs(turn);
	        }

            // With no TargetTransform nothing is rotated here, but the delta event below is still
            // raised.
            if (TargetTransform != null)
            {
                // The translation is stripped, the rotation is applied and the translation is
                // restored, so the target spins about its own origin instead of the world origin.
                // Axis*matrix maps the ring's axis through the target's linear part, because
                // multiplying a vector by a Matrix3D ignores the offset. Quaternion takes the
                // angle in degrees.
                Matrix3D matrix = TargetTransform.Value;
                var offset = new Vector3D(matrix.OffsetX, matrix.OffsetY, matrix.OffsetZ);
                matrix.Translate(-offset);
                matrix.Rotate(new Quaternion(Axis*matrix, angle));
                matrix.Translate(offset);
                TargetTransform = new MatrixTransform3D(matrix);
            }

            // Delta carries the signed, scaled angle in degrees, together with this ring's Axis
            // and Center. The RotationManipulators container subscribes to this event.
            OnManipulationDelta(new Manipulation3DEventArgs
            {
                Type = BaseCore.Enums.Manipulation3DType.Rotation,
                Axis = this.Axis,
                Delta = angle,
	            Center = Center
            });

            _previousViewportPoint = position;
        }
        #endregion
        #region UpdateVisual3DModel
        /// <summary>
        /// The mesh from PipeBuilder is turned so that the Y direction lands on Axis: the turn axis
        /// is Y × Axis and the turn angle is the angle between them. Example: Axis (1,0,0) gives
        /// axis (0,0,-1) and 90 degrees, which carries (0,1,0) onto (1,0,0). For Axis (0,1,0) the
        /// angle is 0, so no turn is applied.
        /// </summary>
        protected override void UpdateVisual3DModel()
        {
            PipeBuilder builder = new PipeBuilder(this, InnerRadius, OutterRadius, Height);
            GeometryModel3D model = builder.BuildSurface();
            model.Material = new DiffuseMaterial(Brush);
            double x = 0;
            double y = 1;
            var axis = Vector3D.CrossProduct(new Vector3D(x, y, 0), Axis);
            double angle = Vector3D.AngleBetween(new Vector3D(x, y, 0), Axis);
            model.Transform = new RotateTransform3D(new AxisAngleRotation3D(axis, angle));
            Visual3DModel = model;
        }
        #endregion

        /// <summary>
        /// Shared change callback for the three size properties; it rebuilds the whole mesh rather
        /// than rescaling the existing one.
        /// </summary>
        static void OnSizeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            RotationManipulator manipulator = (RotationManipulator)obj;
            manipulator.UpdateVisual3DModel();
        }

        #endregion
    }
    #endregion
    #region RotationManipulators
    /// <summary>
    /// Container holding one sphere and three rings. It owns their event wiring and bindings, so
    /// callers set Target, Radius and Height on it rather than on the children.
    /// </summary>
    public class RotationManipulators : Manipulators
    {
        #region Constant Fields
        public static readonly DependencyProperty RadiusProperty;
        public static readonly DependencyProperty HeightProperty;

        #endregion
        #region Data Members

        /// <summary>
        /// Created once in the constructor and never replaced, so the bindings and event handlers
        /// attached to them stay valid for the container's whole life.
        /// </summary>
        readonly UniversalManipulator _universal;
        readonly RotationManipulator _rotationX;
        readonly RotationManipulator _rotationY;
        readonly RotationManipulator _rotationZ;
        #endregion
        #region Life Cycle

        #region Constructors

        static RotationManipulators()
        {
            RadiusProperty = DependencyProperty.Register("Radius", 
                typeof(double), typeof(RotationManipulators), new PropertyMetadata(2.0));
            HeightProperty = DependencyProperty.Register("Height", 
                typeof(double), typeof(RotationManipulators), new PropertyMetadata(0.3));
        }
        public RotationManipulators()
        {
            // These must be set before BindManipulatorsToRadius runs, because each converter
            // parameter is computed once when its Binding is created. Changing either property
            // later does not move the existing rings.
            OutterInnerDelta = 0.05;
            RadiusDifference = 0.007;

            _universal = new UniversalManipulator
            {
                Brush = DefaultBrushUniversal,
            };
            // Each ring gets a fixed world-aligned Axis, which RotationManipulator's
            // coordinate-zeroing step depends on.
            _rotationX = new RotationManipulator
            {
                Axis = new Vector3D(1, 0, 0),
                Brush = DefaultBrushX,
            };
            _rotationY = new RotationManipulator
            {
                Axis = new Vector3D(0, 1, 0),
                Brush = DefaultBrushY,
            };
            _rotationZ = new RotationManipulator
            {
                Axis = new Vector3D(0, 0, 1),
                Brush = DefaultBrushZ,
            };


            // The started, delta and completed events of all four children are routed to the same
            // three handlers on this container.
            _universal.ManipulationStarted += OnManipulationStarted;
            _universal.ManipulationCompleted += OnManipulationCompleted;
            _universal.ManipulationDelta += OnManipulationDelta;
            _rotationX.ManipulationStarted += OnManipulationStarted;
            _rotationY.ManipulationStarted += OnManipulationStarted;
            _rotationZ.ManipulationStarted += OnManipulationStarted;
            _rotationX.ManipulationCompleted += OnManipulationCompleted;
            _rotationY.ManipulationCompleted += OnManipulationCompleted;
            _rotationZ.ManipulationCompleted += OnManipulationCompleted;
            _rotationX.ManipulationDelta += OnManipulationDelta;
            _rotationY.ManipulationDelta += OnManipulationDelta;
            _rotationZ.ManipulationDelta += OnManipulationDelta;

            Children.Add(_universal);
            Children.Add(_rotationX);
            Children.Add(_rotationY);
            Children.Add(_rotationZ);

            BindManipulatorsToTarget();
            BindManipulatorsToRadius();
            BindManipulatorsToHeight();
        }
        #endregion
        #endregion
        #region Public Interface

        #region Public Properties
        public double OutterInnerDelta { get; set; }
        public double RadiusDifference { get; set; }
        public double Radius
        {
            get { return (double)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }
        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }
        #endregion

        #endregion
        #region Service Methods

        #region Data bonds
        /// <summary>
        /// Each Binding captured the old Target as its Source when it was created, so a new target
        /// needs new bindings. SetBinding on the same property replaces the previous one.
        /// </summary>
        protected override void OnTargetChanged(ModelVisual3D oldTarget, ModelVisual3D newTarget)
        {
            BindManipulatorsToTarget();
        }
        /// <summary>
        /// Transform makes each child follow the target's placement. TargetTransform gives each
        /// child the matrix it rotates in its drag handler. Both come from the target's Transform.
        /// </summary>
        private void BindManipulatorsToTarget()
        {
            BindingOperations.SetBinding(_universal, TransformProperty,
                new Binding("Transform") { Source = Target });
            BindingOperations.SetBinding(_rotationX, TransformProperty,
                new Binding("Transform") { Source = Target } );
            BindingOperations.SetBinding(_rotationY, TransformProperty,
                new Binding("Transform") { Source = Target } );
            BindingOperations.SetBinding(_rotationZ, TransformProperty,
                new Binding("Transform") { Source = Target } );

            BindingOperations.SetBinding(_universal, TargetTransformProperty,
                new Binding("Transform") { Source = Target });
            BindingOperations.SetBinding(_rotationX, TargetTransformProperty,
                new Binding("Transform") { Source = Target });
            BindingOperations.SetBinding(_rotationY, TargetTransformProperty,
                new Binding("Transform") { Source = Target });
            BindingOperations.SetBinding(_rotationZ, TargetTransformProperty,
                new Binding("Transform") { Source = Target });
        }

        /// <summary>
        /// Offsets the shared Radius per handle through AddNumberConverter parameters. With the
        /// constructor values the parameters are -0.014 for the sphere. The outer radii get -0.007
        /// (X), none (Y) and +0.007 (Z). The inner radii get -0.057 (X), -0.05 (Y) and -0.043 (Z).
        /// Within each ring the outer and inner parameters differ by exactly OutterInnerDelta.
        /// </summary>
        private void BindManipulatorsToRadius()
        {
            BindingOperations.SetBinding(_universal, UniversalManipulator.RadiusProperty,
                new Binding() { Path = new PropertyPath("Radius"), Source = this, Converter = new AddNumberConverter(), ConverterParameter = -2 * RadiusDifference});
            BindingOperations.SetBinding(_rotationX, RotationManipulator.OutterRadiusProperty,
                new Binding() { Path = new PropertyPath("Radius"), Source = this, Converter = new AddNumberConverter(), ConverterParameter = -RadiusDifference });
            BindingOperations.SetBinding(_rotationY, RotationManipulator.OutterRadiusProperty,
                new Binding() { Path = new PropertyPath("Radius"), Source = this });
            BindingOperations.SetBinding(_rotationZ, RotationManipulator.OutterRadiusProperty,
                new Binding() { Path = new PropertyPath("Radius"), Source = this, Converter = new AddNumberConverter(), ConverterParameter = RadiusDifference });
            BindingOperations.SetBinding(_rotationX, RotationManipulator.InnerRadiusProperty,
                new Binding() { Path = new PropertyPath("Radius"), Source = this, Converter = new AddNumberConverter(), ConverterParameter = -OutterInnerDelta - RadiusDifference});
            BindingOperations.SetBinding(_rotationY, RotationManipulator.InnerRadiusProperty,
                new Binding() { Path = new PropertyPath("Radius"), Source = this, Converter = new AddNumberConverter(), ConverterParameter = -OutterInnerDelta });
            BindingOperations.SetBinding(_rotationZ, RotationManipulator.InnerRadiusProperty,
                new Binding() { Path = new PropertyPath("Radius"), Source = this, Converter = new AddNumberConverter(), ConverterParameter = -OutterInnerDelta + RadiusDifference});
        }

        /// <summary>
        /// Only the three rings are bound to Height; the sphere is not bound to it and is sized by
        /// Radius alone.
        /// </summary>
        private void BindManipulatorsToHeight()
        {
            BindingOperations.SetBinding(_rotationX, RotationManipulator.HeightProperty,
                new Binding("Height") { Source = this });
            BindingOperations.SetBinding(_rotationY, RotationManipulator.HeightProperty,
                new Binding("Height") { Source = this });
            BindingOperations.SetBinding(_rotationZ, RotationManipulator.HeightProperty,
                new Binding("Height") { Source = this });
        }

        #endregion

        #endregion
    }
    #endregion
}
