/*
 * Implements a sphere-shaped trackball manipulator that rotates its target freely. On drag start
 * and on each captured drag delta, the pointer position is scaled against the parent viewport's
 * size and lifted onto a unit hemisphere. Track turns the step between the stored and current
 * hemisphere points into a rotation about their cross product. It applies that rotation to
 * TargetTransform around the target's translation and reports it through OnManipulationDelta. The
 * sphere mesh is rebuilt from Radius and Brush whenever Radius changes.
 */
using System;
using System.Windows;
using System.Windows.Media.Media3D;
using JalleRen.Core.Core.Exceptions;
using Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder;
using Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Helper;
using Teaching.MathematicalTools.Windows.Input;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    public class UniversalManipulator : Manipulator
    {
        #region Property Fields

        /// <summary>
        /// Setting Radius rebuilds the sphere through OnRadiusChanged.
        /// </summary>
        public static readonly DependencyProperty RadiusProperty = DependencyProperty.Register(
            "Radius", typeof(double), typeof(UniversalManipulator), new PropertyMetadata(2.0,OnRadiusChanged));
        public double Radius {
            get { return (double) GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        #endregion

        #region Fields on Runtime

        private Point _previousPosition2D;
        private Vector3D _previousPosition3D;
        /// <summary>
        /// The viewport cached by GetParentVisual after its first successful lookup.
        /// </summary>
        private Viewport3DVisual _parentVisual;

        #region 当前控件的旋转速度
        /// <summary>
        /// A multiplier on the measured angle, set to 5 by the constructor: a 2-degree step between
        /// hemisphere points becomes a 10-degree turn.
        /// </summary>
        public double Sensitivity { get; set; }
        #endregion

        #endregion

        protected override void OnDragStarted(DeviceDragEventArgs e)
        {
            base.OnDragStarted(e);
            this._previousPosition2D = e.GetPosition(this);
            // Seeds the 3D start point so the first delta rotates from the press position.
            this._previousPosition3D = ProjectToTrackball(this._previousPosition2D);
        }

        protected override void OnDragDelta(DeviceDragEventArgs e)
        {
            
            if (!PointerInput.IsDeviceCaptured(this)) return;
            Point currentPosition = e.GetPosition(this);
            Vector3D currentPosition3D = ProjectToTrackball(currentPosition);

            //如果未曾移动位置就直接返回
            if (currentPosition3D == _previousPosition3D) return;

            // The stored positions advance only after a rotation step, so each Track call covers
            // exactly the movement since the last processed delta.
            Track(_previousPosition3D, currentPosition3D);
            
            _previousPosition2D = currentPosition;
            _previousPosition3D = currentPosition3D;
        }

        #region 基于一定的动态方向进行模型的旋转
        private void Track(Vector3D start, Vector3D end)
        {
            // cross(end, start) and the negated angle below cancel each other's sign. The net
            // rotation is +angle×Sensitivity about start×end, which carries start toward end, so
            // the object follows the pointer.
            var axis = Vector3D.CrossProduct(end, start);
            var angle = Vector3D.AngleBetween(end, start);
            // A zero-length axis, from parallel points, or a zero angle gives no usable rotation,
            // so nothing is applied or reported.
            if (Nearly.Equals(axis.Length, 0, 1e-5) || Nearly.Equals(angle, 0, 1e-5)) 
                return;
          
            var tr = new Quaternion(axis, -angle * this.Sensitivity);

            if (TargetTransform !=null) {//初始化为null
                // The axis is used exactly as computed in the scaled pointer space, without being
                // carried through the target matrix.
                var targetTransForm = this.TargetTransform.Value;
                var offset = new Vector3D(targetTransForm.OffsetX, targetTransForm.OffsetY, targetTransForm.OffsetZ);
                //Firstly,align the center to the origin
                targetTransForm.Translate(-offset);

                //Commit the rotation around the origin
                targetTransForm.Rotate(tr);

                //Align the object back to its center
                targetTransForm.Translate(offset);

                //更新当前模型的位置:通过对matrix3d矩阵进行操作
                TargetTransform = new MatrixTransform3D(targetTransForm); 
            }
            // The reported Axis is the raw cross product, not normalized, and no Center is set.
            OnManipulationDelta(new Manipulation3DEventArgs {
                Type = JalleRen.Core.Enums.Manipulation3DType.Rotate,
                Axis = axis,
                Delta = -angle*this.Sensitivity
            });
        }
        #endregion

        /// <summary>
        /// Projects  a point on a 2d viewport to the 3d trackball that represents the manipulator
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private Vector3D ProjectToTrackball(Point point) {
             
            // The scale comes from the parent viewport's size, while the point comes from
            // GetPosition(this).
            Viewport3DVisual viewport = GetParentVisual();
            double width = viewport.Viewport.Width;
            double height = viewport.Viewport.Height;
            //归一化操作:将视图范围的点域[0~2] 转化到[-1~1],为了方便计算叉乘和点乘
            var x = point.X / (width / 2);  
            var y = point.Y / (height / 2); 
            x = x - 1;          //将x变换到(-1~1)的坐标系中 
            // Example: in an 800×600 viewport, (400,300) gives x=0, y=0, z=1, the top of the
            // hemisphere. (800,0) gives x=1, y=1, and z² = -1, so z is clamped to 0.
            y = 1 - y;          

            //计算x,y值在球面上的映射,并根据右手法则:得出两点在面上的投影形成的位置矢量
            var z2 = 1 - x * x - y * y;
            var z = z2 > 0 ? Math.Sqrt(z2) : 0;
            return new Vector3D(x, y, z);
        }
        /// <summary>
        /// Find the topmost 3d visual parent from this widget.
        /// </summary>
        private Viewport3DVisual GetParentVisual() {
            // Caches the first non-null result. A null result is not stored, so the lookup repeats
            // on the next call.
            return this._parentVisual ??
                   (this._parentVisual = Visual3DHelper.GetViewport3DVisual(this));
        }

        #region Implemented of Widget3D
        static void OnRadiusChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var widget = (UniversalManipulator)obj;
            widget.UpdateVisual3DModel();
        }

        /// <summary>
        /// Generate a three-dimensional sphere to be displayed according to attribute changes
        /// 动态改变元件的模型模型
        /// </summary>
        protected override void UpdateVisual3DModel()
        {
            // The sphere is centered at the local origin, so its placement comes entirely from
            // this visual's Transform.
            var model3d = Model3DBuilder.BuildSphere(new Point3D(), Radius);
            model3d.Material = new DiffuseMaterial(this.Brush);
            //设置背面材料为null以便于突出显示当前元件
            model3d.BackMaterial = null;

            Visual3DModel = model3d;
        }

        #endregion

        #region 构造函数
        public UniversalManipulator() {
            #region 设置参数
            this.Sensitivity = 5;
            #endregion
        }
        #endregion
    }
}
