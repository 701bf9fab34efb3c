/*
 * Draggable resize handle: a cylinder capped with spheres along Axis, whose Length follows the
 * pointer. At drag start the handle's base and tip are projected to 2D viewport coordinates; each
 * drag step measures pointer motion along that projected axis and scales the starting length by
 * the resulting ratio. A new Length rebuilds the model and raises LengthChanged with old and new
 * values.
 */
namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Media3D;
    using Builder;
    using Teaching.MathematicalTools.Windows;
    using Teaching.MathematicalTools.Windows.Input;

    public class ResizingManipulator : Manipulator
    {
        #region DependencyProperty

        /// <summary>
        /// Changing Radius or Thickness rebuilds the whole model immediately.
        /// </summary>
        public static readonly DependencyProperty RadiusProperty = DependencyProperty.Register("Radius", typeof(double), typeof(ResizingManipulator),
            new PropertyMetadata(0.07d, (o, args) => ((ResizingManipulator)o).UpdateVisual3DModel()));

        public static readonly DependencyProperty ThicknessProperty = DependencyProperty.Register("Thickness", typeof(double), typeof(ResizingManipulator),
            new PropertyMetadata(0.015, (o, args) => ((ResizingManipulator)o).UpdateVisual3DModel()));

        /// <summary>
        /// Changes go through OnLengthChanged, which rebuilds the model and then raises
        /// LengthChanged.
        /// </summary>
        public static readonly DependencyProperty LengthProperty = DependencyProperty.Register("Length", typeof(double), typeof(ResizingManipulator),
            new PropertyMetadata(2d, OnLengthChanged));

        #endregion

        #region Properties

        /// <summary>
        /// MinRatio is the smallest scale factor allowed relative to the length at drag start;
        /// MinPixelLength is the smallest on-screen length, in viewport units, that a new Length
        /// may have.
        /// </summary>
        public double MinRatio { get; set; }
        public double MinPixelLength { get; set; }

        public double Radius
        {
            get
            {
                return (double)GetValue(RadiusProperty);
            }
            set
            {
                SetValue(RadiusProperty, value);
            }
        }

        public double Thickness
        {
            get
            {
                return (double)GetValue(ThicknessProperty);
            }
            set
            {
                SetValue(ThicknessProperty, value);
            }
        }

        public double Length
        {
            get => (double)GetValue(LengthProperty);
            set => SetValue(LengthProperty, value);
        }
        #endregion
        #region Events
        public event EventHandler<ValueChangeEventArgs<double>> LengthChanged;
        #endregion

        #region Private Fields

        /// <summary>
        /// Captured once in OnDragStarted and never updated during the drag, so every delta is
        /// computed from the drag's start, not from the previous step.
        /// </summary>
        private double _previousLength;

        private double _previousDistance;
        private Point? _startPoint;
        private Point? _endPoint;
        private Point _previousPoint;
        #endregion



        protected override void OnDragStarted(DeviceDragEventArgs e)
        {
            // The base call must come first: it sets ParentViewport, which GetPosition and Project
            // below depend on.
            base.OnDragStarted(e);
            _previousLength = Length;
            _previousPoint = e.GetPosition(ParentViewport);
            // The model's own transform (translation then rotation toward Axis, built in
            // UpdateVisual3DModel) places the local points before they are projected to the
            // screen.
            var matrix = Visual3DModel.Transform.Value;
            var localTop = new Point3D(Position.X, Position.Y + Length, Position.Z);
            // The Y handle measures its tip at half the length, the others at the full length.
            if (Axis == new Vector3D(0, 1, 0))
            {
                localTop = new Point3D(Position.X, Position.Y + Length / 2, Position.Z);
            }

            _startPoint = Project(matrix.Transform(Position));
            _endPoint = Project(matrix.Transform(localTop));
            // If either projection fails, both points stay unusable and OnDragDelta ignores the
            // drag.
            if (_startPoint.HasValue && _endPoint.HasValue)
            {
                _previousDistance = (_endPoint.Value - _startPoint.Value).Length;
            }
        }

        protected override void OnDragDelta(DeviceDragEventArgs e)
        {
            // Length is recomputed only while this handle holds pointer capture and both projected
            // end points exist.
            if (PointerInput.IsDeviceCaptured(this) && _startPoint.HasValue && _endPoint.HasValue)
            {
                var currentPoint = e.GetPosition(ParentViewport);
                var handMoveLength = (currentPoint - _previousPoint).Length;
                var axis = _endPoint.Value - _startPoint.Value;
                var motion = currentPoint - _previousPoint;
                // Normalizing a zero vector gives NaN components; for example, when the pointer is
                // back at its start point the motion is zero, the ratio below becomes NaN and the
                // step is skipped.
                axis.Normalize();
                motion.Normalize();
                // Vector times vector is the dot product, so this is the signed distance the
                // pointer moved along the projected axis. Example: projected axis 100 px, pointer
                // moved 30 px along it, ratio 1.3, so Length 2 becomes 2.6; 150 px against it
                // gives -0.5, clamped to MinRatio 0.02, so 0.04.
                var projectLength = axis * motion * handMoveLength;
                double actualRatio = 1 + projectLength / _previousDistance;
                if (double.IsNaN(actualRatio))
                    return;
                if (actualRatio < MinRatio)
                    actualRatio = MinRatio;
                var actualLength = actualRatio * _previousLength;
                var matrix = Visual3DModel.Transform.Value;
                var projectPosition = Project(matrix.Transform(Position));
                // The candidate tip is offset along local Y; the model transform rotates that onto
                // Axis before projection.
                var projectTop = Project(matrix.Transform(Position + new Vector3D(0, actualLength, 0)));
                if (projectPosition.HasValue && projectTop.HasValue)
                {
                    // A length is committed only if it stays longer than MinPixelLength on screen;
                    // otherwise Length keeps its last accepted value.
                    if ((projectPosition.Value - projectTop.Value).Length > MinPixelLength)
                    {
                        Length = actualLength;
                    }
                }

            }
            // Raises ManipulationDelta for every step that reaches here, whether or not Length
            // changed.
            base.OnDragDelta(e);
        }

        protected override void UpdateVisual3DModel()
        {
            // 创建圆柱体
            var cylinder = new CylinderBuilder(this, Thickness, Length).BuildSurface();
            // 创建上部球体
            var ball = Model3DBuilder.BuildSphere(new Point3D(0, Length / 2, 0), Radius);
            // The larger sphere shares the tip centre and is drawn with a transparent brush,
            // adding geometry around the tip without being visible.
            var bigBall = Model3DBuilder.BuildSphere(new Point3D(0, Length / 2, 0), 2 * Radius);
            cylinder.Material = new DiffuseMaterial(Brush);
            cylinder.BackMaterial = null;
            ball.Material = new DiffuseMaterial(Brush);
            ball.BackMaterial = null;
            bigBall.Material = new DiffuseMaterial(Brushes.Transparent);
            bigBall.BackMaterial = null;

            var group = new Model3DGroup()
            {
                Children = new Model3DCollection { cylinder, ball, bigBall }
            };

            // Rotates the Y-aligned model onto Axis about the cross product. AngleBetween returns
            // degrees, as AxisAngleRotation3D expects. Example: Axis (1,0,0) gives rotation axis
            // (0,0,-1) and 90 degrees, turning +Y into +X; for Axis (0,1,0) the angle is 0.
            var yAxis = new Vector3D(0, 1, 0);
            var rotateAxis = Vector3D.CrossProduct(yAxis, Axis);
            var sin = Vector3D.AngleBetween(yAxis, Axis);
            // Group children apply in order, so the translation happens first and is then rotated
            // about the origin together with the model.
            group.Transform = new Transform3DGroup
            {
                Children = new Transform3DCollection
                {
                    new TranslateTransform3D(new Vector3D(Position.X, Position.Y + Length / 2, Position.Z)),
                    new RotateTransform3D(new AxisAngleRotation3D(rotateAxis, sin))
                }
            };
            Visual3DModel = group;
        }

        #region Event Handlers

        private static void OnLengthChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            // Rebuilds before raising the event, so handlers see the new geometry in place.
            if (obj is ResizingManipulator control)
            {
                control.UpdateVisual3DModel();
                control.LengthChanged?.Invoke(control, new ValueChangeEventArgs<double>((double)arg.OldValue, (double)arg.NewValue));
            }
        }

        #endregion

        public ResizingManipulator()
        {
            // Any drag can shrink the handle to no less than 2 percent of its start length and no
            // shorter than 15 viewport units on screen.
            MinRatio = 0.02;
            MinPixelLength = 15;
        }
    }
}
