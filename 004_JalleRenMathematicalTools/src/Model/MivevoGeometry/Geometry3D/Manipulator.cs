/*
 * Turns pointer drags on a 3D element into manipulation events. The constructor registers three
 * private drag handlers with a pointer-input helper, and each handler forwards to a virtual OnDrag
 * method. Subclasses override those methods, and the base versions raise ManipulationStarted,
 * ManipulationDelta or ManipulationCompleted with empty arguments. OnDragStarted caches the parent
 * viewport and projection camera, which Project and subclasses read during later drag steps, so
 * overrides must call the base first. Axis and Brush changes rebuild the visual through the
 * abstract UpdateVisual3DModel, and Position changes replace the element's Transform with a
 * translation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Helper;
using JalleRen.MathematicalTools.Windows.Input;

namespace JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    /// <summary>
    /// <see cref="Manipulator"/>将用于修改它所应用的模型。<see cref="_pointerInput"/>扑获输入参数属性。
    /// </summary>
    public abstract class Manipulator : UIElement3D, IManipulator
    {

        /// <summary>
        /// 轴心属性
        /// </summary>
        public static readonly DependencyProperty AxisProperty = DependencyProperty.Register
        (
            "Axis",
            typeof(Vector3D),
            typeof(Manipulator),
            new FrameworkPropertyMetadata
            (
                new Vector3D(0, 1, 0),
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                ((o, args) => ((Manipulator) o).OnAxisChanged())
            )
        );
        /// <summary>
        /// 位置属性
        /// </summary>
        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register
        (
            "Position",
            typeof(Point3D),
            typeof(Manipulator),
            new FrameworkPropertyMetadata
            (
                new Point3D(),
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                ((s, e) => ((Manipulator) s).OnPositionChanged())
            )
        );
        /// <summary>
        /// 目标变换操作属性
        /// </summary>
        public static readonly DependencyProperty TargetTransformProperty = DependencyProperty.Register
        (
            "TargetTransform",
            typeof(Transform3D),
            typeof(Manipulator),
            new FrameworkPropertyMetadata
            (
                null,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault
            )
        );
        /// <summary>
        /// 界面属性
        /// </summary>
        public static readonly DependencyProperty BrushProperty = DependencyProperty.Register
        (
            "Brush",
            typeof(Brush),
            typeof(Manipulator),
            new FrameworkPropertyMetadata
            (
                null,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                ((s, e) => ((Manipulator) s).OnBrushChanged()
                ))
        );

        /// <summary>
        /// Created once in the constructor; it holds the three drag handler registrations for the
        /// element's whole lifetime.
        /// </summary>
        private readonly PointerInput3<Manipulator> _pointerInput;

        /// <summary>
        /// Manipulator
        /// </summary>
        protected Manipulator()
        {
            // Brush starts out null, so this assignment fires OnBrushChanged and runs the
            // subclass's UpdateVisual3DModel before the subclass constructor body has run.
            // Overrides therefore must not depend on values that are set in that body.
            Brush = Brushes.LightSkyBlue;
            // The helper is bound to this element, and the registrations below route its drag
            // start, move and end notifications to the private forwarding methods.
            _pointerInput = new PointerInput3<Manipulator>(this);
            _pointerInput.HandleOrignalArgs = true;
            _pointerInput.AddPointerDragStartedHandler(DragStarted);
            _pointerInput.AddPointerDragDeltaHandler(DragDelta);
            _pointerInput.AddPointerDragCompletedHandler(DragCompleted);
        }

        /// <summary>
        /// 拖放
        /// </summary>
        protected virtual void OnDragDelta(DeviceDragEventArgs e)
        {
            // Base delta arguments carry no data. Subclasses should update their own properties
            // before calling this, so listeners read the new state.
            OnManipulationDelta(new Manipulation3DEventArgs());
        }
        /// <summary>
        /// 操作
        /// </summary>
        protected void OnManipulationDelta(Manipulation3DEventArgs e)
        {
            ManipulationDelta?.Invoke(this, e);
        }


        /// <summary>
        /// 操作开始
        /// </summary>
        public event EventHandler<Manipulation3DEventArgs> ManipulationStarted;
        /// <summary>
        /// 操作完成
        /// </summary>
        public event EventHandler<Manipulation3DEventArgs> ManipulationCompleted;
        /// <summary>
        /// 操作拖放
        /// </summary>
        public event EventHandler<Manipulation3DEventArgs> ManipulationDelta;

        /// <summary>
        /// 3D视图
        /// </summary>
        protected Viewport3D ParentViewport { get; set; }

        /// <summary>
        /// 相机
        /// </summary>
        protected ProjectionCamera Camera { get; set; }

        /// <summary>
        /// 设置轴心
        /// </summary>
        public Vector3D Axis
        {
            get => (Vector3D) GetValue(AxisProperty);
            set => SetValue(AxisProperty, value);
        }
        /// <summary>
        /// 设置背景颜色
        /// </summary>
        public Brush Brush
        {
            get => (Brush) GetValue(BrushProperty);
            set => SetValue(BrushProperty, value);
        }
        /// <summary>
        /// 设置位置
        /// </summary>
        public Point3D Position
        {
            get => (Point3D) GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }
        /// <summary>
        /// 设置目标变换操作
        /// </summary>
        public Transform3D TargetTransform
        {
            get => (Transform3D) GetValue(TargetTransformProperty);
            set => SetValue(TargetTransformProperty, value);
        }
        /// <summary>
        /// 获取局部变换
        /// </summary>
        protected Point3D ToLocal(Point3D worldPoint)
        {
            // Inverting the world matrix maps world space into this element's space. For example,
            // a world translation of (1,2,3) sends world point (1,2,3) to the local origin.
            // Matrix3D.Invert throws if the matrix is not invertible.
            var worldMatrix = this.GetWorldTransform();
            worldMatrix.Invert();
            var worldToLocalTransform = new MatrixTransform3D(worldMatrix);
            return worldToLocalTransform.Transform(worldPoint);
        }

        /// <summary>
        /// 当3D拉伸更新Visual3D模型
        /// </summary>
        protected abstract void UpdateVisual3DModel();

        /// <summary>
        /// 鼠标点击开始时触发执行的操作
        /// </summary>
        protected virtual void OnDragStarted(DeviceDragEventArgs e)
        {
            // The viewport is looked up again on every drag start. If the element is not inside a
            // Viewport3D, or the camera is not a ProjectionCamera, Camera stays null and
            // HitPlaneNormal keeps its previous value.
            ParentViewport = Visual3DHelper.GetViewport3D(this);
            Camera = ParentViewport?.Camera as ProjectionCamera;
            if (Camera != null)
            {
                // Stores a plane facing straight at the viewer for subclasses to use during the
                // drag.
                HitPlaneNormal = Camera.LookDirection;
            }

            // Raised after the viewport and camera are cached, so handlers of the event can
            // already rely on them.
            OnManipulationStarted(new Manipulation3DEventArgs());
        }

        /// <summary>
        /// 当操作开始时触发
        /// </summary>
        protected void OnManipulationStarted(Manipulation3DEventArgs e)
        {
            ManipulationStarted?.Invoke(this, e);
        }
        /// <summary>
        /// 鼠标拖动开始
        /// </summary>
        private void DragStarted(object sender, DeviceDragEventArgs e)
        {
            // The private handlers only adapt the helper's callback signature to the overridable
            // protected methods.
            OnDragStarted(e);
        }
        /// <summary>
        /// 当操作拖动时触发
        /// </summary>
        private void DragDelta(object sender, DeviceDragEventArgs e)
        {
            OnDragDelta(e);
        }
        /// <summary>
        /// 当操作拖放完成时触发
        /// </summary>
        private void DragCompleted(object sender, DeviceDragEventArgs e)
        {
            OnDragCompleted(e);
        }
        /// <summary>
        /// 当操作拖放完成时触发
        /// </summary>
        protected virtual void OnDragCompleted(DeviceDragEventArgs e)
        {
            // Raises completion with empty arguments; the base keeps no drag state to reset.
            OnManipulationCompleted(new Manipulation3DEventArgs());
        }
        /// <summary>
        /// 当操作拖放完成时触发
        /// </summary>
        protected void OnManipulationCompleted(Manipulation3DEventArgs e)
        {
            ManipulationCompleted?.Invoke(this, e);
        }
        /// <summary>
        /// 投影
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        protected Point? Project(Point3D point)
        {
            // Maps a point in this element's space to 2D pixel coordinates of ParentViewport, so
            // it is only meaningful after OnDragStarted has found a viewport. The result is null
            // when WPF returns no transform.
            var transform = TransformToAncestor(ParentViewport);
            return transform?.Transform(point);
        }

        private void OnAxisChanged()
        {
            // The visual's orientation depends on Axis, so the model is rebuilt.
            UpdateVisual3DModel();
        }
        /// <summary>
        /// 平面法向量
        /// </summary>
        protected Vector3D HitPlaneNormal { get; set; }
        /// <summary>
        /// 当位置属性被修改时执行
        /// </summary>
        private void OnPositionChanged()
        {
            // Replaces the element's whole Transform. For example, Position (1,2,3) gives a pure
            // translation by (1,2,3), and any other transform on the element is discarded.
            Transform = new TranslateTransform3D(Position.X, Position.Y, Position.Z);
        }
        /// <summary>
        /// 当颜色属性被修改时执行
        /// </summary>
        private void OnBrushChanged()
        {
            UpdateVisual3DModel();
        }
    }
}
