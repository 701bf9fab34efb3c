namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Media3D;
    using Helper;
    using Teaching.MathematicalTools.Windows.Input;

    /// <summary>
    /// Defines interface for a generic 3D UI control.
    /// </summary>
    public abstract class Manipulator : UIElement3D, IManipulator
    {
        /// <summary>
        /// Pointer drag events arrive through this helper; it is created once in the constructor
        /// and lives as long as the manipulator.
        /// </summary>
        private readonly PointerInput3<Manipulator> _pointerInput;

        #region Dependency Properties

        /// <summary>
        /// Identifies the Axis dependency property.
        /// </summary>
        public static readonly DependencyProperty AxisProperty = DependencyProperty.Register("Axis", typeof(Vector3D), typeof(Manipulator), new FrameworkPropertyMetadata(new Vector3D(0, 1, 0), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (o, args) =>
        {
            // Registered for Manipulator, so the sender is always a Manipulator or a subclass and
            // the cast holds.
            var control = (Manipulator)o;
            control.OnAxisChanged();
        }));

        /// <summary>
        /// Identifies the Position dependency property.
        /// </summary>
        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register("Position", typeof(Point3D), typeof(Manipulator), new FrameworkPropertyMetadata(new Point3D(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (s, e) =>
        {
            var visual = (Manipulator)s;
            visual.OnPositionChanged();
        }));

        /// <summary>
        /// Identifies the TargetTransform dependency property
        /// </summary>
        public static readonly DependencyProperty TargetTransformProperty = DependencyProperty.Register("TargetTransform", typeof(Transform3D), typeof(Manipulator), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Identifies the Brush dependency property
        /// </summary>
        public static readonly DependencyProperty BrushProperty = DependencyProperty.Register("Brush", typeof(Brush), typeof(Manipulator), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (s, e) =>
        {
            var visual = (Manipulator)s;
            visual.OnBrushChanged();
        }));

        /// <summary>
        /// Gets or sets the direction of movement
        /// </summary>
        public Vector3D Axis
        {
            get { return (Vector3D)GetValue(AxisProperty); }
            set { SetValue(AxisProperty, value); }
        }

        /// <summary>
        /// Gets or sets the position of the manipulator
        /// </summary>
        public Point3D Position
        {
            get { return (Point3D)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        /// <summary>
        /// Gets or sets a matrix for transforming the target during manipulation
        /// </summary>
        public Transform3D TargetTransform
        {
            get { return (Transform3D)GetValue(TargetTransformProperty); }
            set { SetValue(TargetTransformProperty, value); }
        }

        /// <summary>
        /// Gets or sets the brush color of the object.
        /// </summary>
        /// <value>The brush color of the object.</value>
        public Brush Brush
        {
            get { return (Brush)GetValue(BrushProperty); }
            set { SetValue(BrushProperty, value); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Brush is set first, so its change callback already calls the abstract
        /// UpdateVisual3DModel before any subclass constructor body has run.
        /// </summary>
        protected Manipulator()
        {
            Brush = Brushes.LightSkyBlue;
            _pointerInput = new PointerInput3<Manipulator>(this)
            {
                HandleOrignalArgs = true
            };
            // The three handlers are wired once here; subclasses change drag behaviour by
            // overriding the virtual OnDrag methods, not by adding handlers.
            _pointerInput.AddPointerDragStartedHandler(DragStarted);
            _pointerInput.AddPointerDragDeltaHandler(DragDelta);
            _pointerInput.AddPointerDragCompletedHandler(DragCompleted);
        }

        #endregion

        /// <summary>
        /// Raises ManipulationDelta on every drag move, so an override that calls base after its
        /// own work lets listeners see the updated state.
        /// </summary>
        protected virtual void OnDragDelta(DeviceDragEventArgs e)
        {
            OnManipulationDelta(new Manipulation3DEventArgs());
        }

        protected void OnManipulationDelta(Manipulation3DEventArgs e)
        {
            ManipulationDelta?.Invoke(this, e);
        }

        public event EventHandler<Manipulation3DEventArgs> ManipulationStarted;

        public event EventHandler<Manipulation3DEventArgs> ManipulationCompleted;

        public event EventHandler<Manipulation3DEventArgs> ManipulationDelta;

        #region Properties
        protected Viewport3D ParentViewport { get; set; }

        /// <summary>
        /// Camera
        /// </summary>
        protected ProjectionCamera Camera { get; set; }

        /// <summary>
        /// Hit plane normal
        /// </summary>
        protected Vector3D HitPlaneNormal { get; set; }

        #endregion



        /// <summary>
        /// Transform a point in world space to a point in local space
        /// </summary>
        protected Point3D ToLocal(Point3D worldPoint)
        {
            // GetWorldTransform returns a Matrix3D value; inverting it here changes only this
            // local copy.
            var worldTransform = this.GetWorldTransform();
            // A singular world transform, such as a zero scale, cannot be inverted and the result
            // would not map points back.
            worldTransform.Invert();
            return new MatrixTransform3D(worldTransform).Transform(worldPoint);
        }


        #region Event Handlers

        /// <summary>
        /// Called when the axis value is changed.
        /// </summary>
        private void OnAxisChanged()
        {
            UpdateVisual3DModel();
        }

        /// <summary>
        /// Called when the position of this control is changed.
        /// </summary>
        private void OnPositionChanged()
        {
            // Position is applied only as a translation of this element; a Transform set elsewhere
            // is overwritten on the next Position change.
            Transform = new TranslateTransform3D(Position.X, Position.Y, Position.Z);
        }

        /// <summary>
        /// Called when the color is changed.
        /// </summary>
        private void OnBrushChanged()
        {
            UpdateVisual3DModel();
        }

        #endregion

        protected abstract void UpdateVisual3DModel();

        protected virtual void OnDragStarted(DeviceDragEventArgs e)
        {
            // The viewport and camera are looked up again at each drag start, so moving the
            // element to another viewport between drags is picked up.
            ParentViewport = this.GetViewport3D();
            Camera = ParentViewport?.Camera as ProjectionCamera;

            // With no projection camera HitPlaneNormal keeps its last value, or the zero vector if
            // no drag has found a camera yet.
            if (Camera != null)
            {
                // Project the hits to a plane to translate in this plane only
                HitPlaneNormal = Camera.LookDirection;
            }
            OnManipulationStarted(new Manipulation3DEventArgs());
        }

        protected void OnManipulationStarted(Manipulation3DEventArgs e)
        {
            ManipulationStarted?.Invoke(this, e);
        }

        private void DragStarted(object sender, DeviceDragEventArgs e)
        {
            OnDragStarted(e);
        }

        private void DragDelta(object sender, DeviceDragEventArgs e)
        {
            OnDragDelta(e);
        }

        private void DragCompleted(object sender, DeviceDragEventArgs e)
        {
            OnDragCompleted(e);
        }
        protected virtual void OnDragCompleted(DeviceDragEventArgs e)
        {
            OnManipulationCompleted(new Manipulation3DEventArgs());
        }

        protected void OnManipulationCompleted(Manipulation3DEventArgs e)
        {
            ManipulationCompleted?.Invoke(this, e);
        }

        protected Point? Project(Point3D point)
        {
            // ParentViewport is set only in OnDragStarted; calling this before a drag has started
            // passes null as the ancestor.
            var generalTransform3DTo2D = TransformToAncestor(ParentViewport);
            // The 3D-to-2D transform can be null, and Transform can return null when the point
            // does not project, so callers must check HasValue.
            return generalTransform3DTo2D?.Transform(point);
        }
    }
}
