/*
 * Manipulator drawn as a cylinder with a sphere on it; dragging it changes Length. A drag start
 * records the starting Length, the pointer position and the on-screen length of the handle. Each
 * move projects the pointer's total displacement onto that screen direction and turns it into a
 * ratio of the starting screen length. It scales the starting Length by that ratio and commits the
 * result only if the handle stays longer than MinPixelLength on screen. Length, Radius and
 * Thickness changes rebuild the model, and Length changes also raise LengthChanged.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder;
using JalleRen.MathematicalTools.Windows;
using JalleRen.MathematicalTools.Windows.Input;

namespace JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    /// <summary>
    /// 尺寸调整操作器
    /// </summary>
    public class ResizingManipulator : Manipulator
    {

        /// <summary>
        /// 半径值
        /// </summary>
        public static readonly DependencyProperty RadiusProperty = DependencyProperty.Register
        (
            "Radius",
            typeof(double),
            typeof(ResizingManipulator),
            new PropertyMetadata(0.07, (o, args) => ((ResizingManipulator) o).UpdateVisual3DModel())
        );
        /// <summary>
        /// 厚度属性
        /// </summary>
        public static readonly DependencyProperty ThicknessProperty = DependencyProperty.Register
        (
            "Thickness",
            typeof(double),
            typeof(ResizingManipulator),
            new PropertyMetadata(0.015, (o, args) => ((ResizingManipulator) o).UpdateVisual3DModel())
        );
        /// <summary>
        /// 长度属性
        /// </summary>
        public static readonly DependencyProperty LengthProperty = DependencyProperty.Register
        (
            "Length",
            typeof(double),
            typeof(ResizingManipulator),
            new PropertyMetadata(2d, OnLengthChanged)
        );
        /// <summary>
        /// 长度改变事件
        /// </summary>
        public event EventHandler<ValueChangeEventArgs<double>> LengthChanged;
        /// <summary>
        /// 最小比例
        /// </summary>
        public double MinRatio { get; set; }
        /// <summary>
        /// 最小像素长度
        /// </summary>
        public double MinPixelLength { get; set; }

        /// <summary>
        /// 半径值
        /// </summary>
        public double Radius
        {
            get => (double) GetValue(RadiusProperty);
            set => SetValue(RadiusProperty, value);
        }

        /// <summary>
        /// 厚度属性
        /// </summary>
        public double Thickness
        {
            get => (double) GetValue(ThicknessProperty);
            set => SetValue(ThicknessProperty, value);
        }
        /// <summary>
        /// 长度
        /// </summary>
        public double Length
        {
            get => (double) GetValue(LengthProperty);
            set => SetValue(LengthProperty, value);
        }

        /// <summary>
        /// 当鼠标拖放开始时，触发
        /// </summary>
        protected override void OnDragStarted(DeviceDragEventArgs e)
        {
            base.OnDragStarted(e);

            // The starting length and pointer position stay fixed for the whole drag, so every
            // move is measured from the drag start, not from the previous move.
            _previousLength = Length;
            _previousPoint = e.GetPosition(ParentViewport);
            // This is the model transform built in UpdateVisual3DModel (translation, then
            // rotation), which places the handle's points before projection.
            var parent = Visual3DModel.Transform.Value;
            var endPoint = new Point3D(Position.X, Position.Y + Length, Position.Z);
            // The comparison is exact: only an Axis of exactly (0,1,0) uses half the length for
            // the end point; any other axis uses the full length.
            if (Axis == new Vector3D(0, 1, 0))
            {
                endPoint = new Point3D(Position.X, Position.Y + Length / 2, Position.Z);
            }
            _startPoint = Project(parent.Transform(Position));
            _endPoint = Project(parent.Transform(endPoint));
            if (_startPoint.HasValue && _endPoint.HasValue)
            {
                // The screen distance in pixels between the projected ends becomes the reference
                // for the ratio. If either projection fails, this step is skipped and the previous
                // drag's values remain.
                _previousDistance = (_endPoint.Value - _startPoint.Value).Length;
            }
        }
        /// <summary>
        /// 当鼠标拖动时
        /// </summary>
        protected override void OnDragDelta(DeviceDragEventArgs e)
        {
            // Resizing happens only while this element holds pointer capture and both projected
            // ends from the drag start exist.
            if (PointerInput.IsDeviceCaptured(this) && _startPoint.HasValue && _endPoint.HasValue)
            {
                var currentPoint = e.GetPosition(ParentViewport);
                var distanceMoved = (currentPoint - _previousPoint).Length;
                var lineVector = (_endPoint.Value - _startPoint.Value);
                var casualVector = (currentPoint - _previousPoint);
                lineVector.Normalize();
                casualVector.Normalize();
                // WPF's Vector times Vector is the dot product, so this is the signed length of
                // the pointer's movement along the handle direction. For example, 30 px straight
                // along the handle gives +30, and 30 px against it gives −30.
                var distanceProjected = (lineVector) * (casualVector) * distanceMoved;
                var ratio = 1d + distanceProjected / _previousDistance;
                // A pointer that has not moved yields a zero vector, and normalizing it produces
                // NaN. Returning here also skips base.OnDragDelta, so no delta event is raised.
                if (double.IsNaN(ratio))
                    return;
                // For example, with a reference of 100 px and 30 px of movement along the handle,
                // the ratio is 1.3 and Length goes from 2 to 2.6. Moving 150 px against the handle
                // gives −0.5, which is clamped to MinRatio 0.02, so Length becomes 0.04.
                if (ratio < MinRatio)
                    ratio = MinRatio;

                var newLength = ratio * _previousLength;
                var transform = Visual3DModel.Transform.Value;
                // The proposed handle is projected to the screen, running from Position along +Y
                // by newLength, with the current model transform applied.
                var tail = Project(transform.Transform(Position));
                var head = Project(transform.Transform(Position + new Vector3D(0, newLength, 0)));
                if (tail.HasValue && head.HasValue)
                {
                    var length = (tail.Value - head.Value).Length;
                    // A change that would make the handle MinPixelLength pixels or shorter on
                    // screen is dropped, and Length keeps its last accepted value.
                    if (length > MinPixelLength)
                        Length = newLength;
                }

            }
            // Raises ManipulationDelta after Length may have changed, and also when the guards
            // above rejected the move.
            base.OnDragDelta(e);
        }

        #region Instance

        /// <summary>
        /// Drag-session state is written in OnDragStarted and only read while the drag moves.
        /// </summary>
        private double _previousLength;
        private double _previousDistance;
        private Point? _startPoint;
        private Point? _endPoint;
        private Point _previousPoint;

        /// <summary>
        /// The base constructor has already built the model once, through the Brush assignment,
        /// before these defaults are set.
        /// </summary>
        public ResizingManipulator()
        {
            this.MinRatio = .02;
            this.MinPixelLength = 15;
        }

        #endregion

        #region Update

        /// <summary>
        /// 更新Visual3D数据
        /// </summary>
        protected override void UpdateVisual3DModel()
        {
            // s is the shaft, built from Thickness and Length. c is a sphere of Radius at half the
            // length. h is a sphere of twice that radius at the same centre, which adds geometry
            // there without being visible.
            var s = new CylinderBuilder(this, Thickness, Length).BuildSurface();
            var c = Model3DBuilder.BuildSphere(new Point3D(0, Length / 2, 0), Radius);
            var h = Model3DBuilder.BuildSphere(new Point3D(0, Length / 2, 0), 2 * Radius);
            s.Material = new DiffuseMaterial(Brush); //设置直线材料漫反射颜色
            // Back faces get no material, so they are not drawn.
            s.BackMaterial = null;
            c.Material = new DiffuseMaterial(Brush); //设置球体材料漫反射颜色
            c.BackMaterial = null;
            h.Material = new DiffuseMaterial(Brushes.Transparent); //设置球体材料漫反射颜色
            h.BackMaterial = null;
            var cg = new Model3DGroup
            {
                Children = new Model3DCollection
                {
                    s, c, h
                }
            };
            // The cross product with +Y and the angle in degrees rotate the +Y-built model onto
            // Axis. For example, Axis (1,0,0) gives axis (0,0,−1) and 90°, which turns +Y into +X.
            var axis = Vector3D.CrossProduct
                (new Vector3D(0, 1, 0),
                    Axis);
            var angle = Vector3D.AngleBetween(
                                new Vector3D(0, 1, 0),
                                     Axis);
            // Children apply in order, so the model is first moved to Position raised by half the
            // length and then rotated about the world origin, not about Position.
            cg.Transform = new Transform3DGroup
            {
                Children = new Transform3DCollection
                {
                    new TranslateTransform3D(Position.X, Position.Y+Length/2, Position.Z),
                    new RotateTransform3D(new AxisAngleRotation3D {Axis = axis, Angle = angle})
                }
            };
            Visual3DModel = cg;
        }
        /// <summary>
        /// 长度改变
        /// </summary>
        private static void OnLengthChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            // The model is rebuilt first, so LengthChanged handlers see the updated visual. For
            // example, a drag from 2 to 2.6 raises the event with old 2 and new 2.6.
            if (obj is ResizingManipulator visual3D)
            {
                visual3D.UpdateVisual3DModel();
                visual3D.LengthChanged?.Invoke(visual3D,
                    new ValueChangeEventArgs<double>((double) arg.OldValue, (double) arg.NewValue));
            }
        }

        #endregion
    }
}
