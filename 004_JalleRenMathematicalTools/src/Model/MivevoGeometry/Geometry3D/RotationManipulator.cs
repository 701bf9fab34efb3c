/*
 * Implements one ring-shaped rotation handle that turns its TargetTransform about Axis while it is
 * dragged. Drag start records the pointer's viewport position. Each drag delta converts the
 * current and previous positions into local 3D points, flattens them against the axis, and
 * measures the signed angle between them around Center. It then rotates the target's matrix in
 * place about its own translation, reports the angle through ManipulationDelta, and keeps the
 * current point for the next step. The visual is a pipe sized by InnerRadius, OutterRadius and
 * Height, turned from +Y onto Axis, and any of those three properties rebuilds it.
 */
using System;
using System.Windows;
using System.Windows.Media.Media3D;
using JalleRen.Core.Enums;
using JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder;
using JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Helper;
using JalleRen.MathematicalTools.Windows.Input;

using Sys=System;

namespace JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    /// <summary>
    /// (自定义) 旋转调整器
    /// </summary>
    public class RotationManipulator : Manipulator
    {
        /// <summary>
        /// 旋转灵敏度
        /// </summary>
        public static readonly double Sensitivity = 30;

        /// <summary>
        /// 中心 - 依赖属性
        /// </summary>
        public static readonly DependencyProperty CenterProperty =
            DependencyProperty.Register("Center", typeof(Point3D), typeof(RotationManipulator), new PropertyMetadata(new Point3D()));
        /// <summary>
        /// 内半径 - 依赖属性
        /// </summary>
        public static readonly DependencyProperty InnerRadiusProperty =
            DependencyProperty.Register("InnerRadius", typeof(double), typeof(RotationManipulator), new PropertyMetadata(1.95, OnSizeChanged));
        /// <summary>
        /// 外半径 - 依赖属性
        /// </summary>
        public static readonly DependencyProperty OutterRadiusProperty =
            DependencyProperty.Register("OutterRadius", typeof(double), typeof(RotationManipulator), new PropertyMetadata(2.00, OnSizeChanged));
        /// <summary>
        /// 高度 - 依赖属性
        /// </summary>
        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.Register("Height", typeof(double), typeof(RotationManipulator), new PropertyMetadata(0.2, OnSizeChanged));

        /// <summary>
        /// 先前视口点
        /// </summary>
        private Point _previousViewportPoint;

        /// <summary>
        /// 中点
        /// </summary>
        public Point3D Center
        {
            get
            {
                return (Point3D)GetValue(CenterProperty);
            }
            set
            {
                SetValue(CenterProperty, value);
            }
        }

        /// <summary>
        /// 内半径
        /// </summary>
        public double InnerRadius
        {
            get
            {
                return (double)GetValue(InnerRadiusProperty);
            }
            set
            {
                SetValue(InnerRadiusProperty, value);
            }
        }

        /// <summary>
        /// 外半径
        /// </summary>
        public double OutterRadius
        {
            get
            {
                return (double)GetValue(OutterRadiusProperty);
            }
            set
            {
                SetValue(OutterRadiusProperty, value);
            }
        }

        /// <summary>
        /// 高度
        /// </summary>
        public double Height
        {
            get
            {
                return (double)GetValue(HeightProperty);
            }
            set
            {
                SetValue(HeightProperty, value);
            }
        }

        /// <summary>
        /// 拖动开始时调用
        /// </summary>
        /// <param name="e">参数</param>
        protected override void OnDragStarted(DeviceDragEventArgs e)
        {
            base.OnDragStarted(e);
            // This seeds the previous point that the first OnDragDelta compares against. Without
            // it, the first step would measure from a point left over from an earlier drag.
            _previousViewportPoint = e.GetPosition(ParentViewport);
        }

        /// <summary>
        /// 拖动过程中调用
        /// </summary>
        /// <param name="e">参数</param>
        protected override void OnDragDelta(DeviceDragEventArgs e)
        {
            // Deltas are ignored unless this manipulator holds the pointer capture. Moves that
            // arrive without capture therefore rotate nothing.
            if (!PointerInput.IsDeviceCaptured(this))
            {
                return;
            }

            // Get point
            Point viewportPoint = e.GetPosition(ParentViewport);
            Point3D point0;
            Point3D point1;
            // The current point and the stored previous viewport point are both turned into 3D
            // points and then converted into this manipulator's local space, so that both are
            // compared in the same frame as Center and Axis.
            Viewport3DHelper.Point2DtoPoint3D(ParentViewport, viewportPoint, out point0, out point1);
            Point3D point2;
            Viewport3DHelper.Point2DtoPoint3D(ParentViewport, _previousViewportPoint, out point2, out point1);
            point0 = ToLocal(point0);
            point2 = ToLocal(point2);

            // Axis limitation
            if (!Axis.X.Equals(0))
            {
                // Each coordinate where Axis is non-zero is cleared on both points. For Axis
                // (1,0,0) this drops X and leaves two points in the YZ plane, so the angle
                // measured next is a turn about that axis only.
                point0.X = 0;
                point2.X = 0;
            }
            if (!Axis.Y.Equals(0))
            {
                point0.Y = 0;
                point2.Y = 0;
            }
            if (!Axis.Z.Equals(0))
            {
                point0.Z = 0;
                point2.Z = 0;
            }

            // Compute normal
            Vector3D v0 = point2 - Center;
            Vector3D v1 = point0 - Center;
            // AngleBetween returns an unsigned angle in degrees. The direction of the turn comes
            // from the cross product on the next line: it points along +Axis or -Axis depending on
            // which way the pointer moved.
            double angle = Sys.Windows.Media.Media3D.Vector3D.AngleBetween(v0, v1);
            Vector3D normal = Sys.Windows.Media.Media3D.Vector3D.CrossProduct(v0, v1);
            // The angle is multiplied once by -Sensitivity and by the sign of the normal along the
            // rotation axis. For example, a 2° step with only normal.Z > 0 about the Z axis
            // becomes -60°.
            double turn = Sys.Windows.Media.Media3D.Vector3D.DotProduct(normal, Axis);
            // When turn is zero the two vectors are parallel, and the angle is left unscaled and
            // unsigned.
            if (!turn.Equals(0))
            {
                angle *= -Sensitivity * turn / System.Math.Abs(turn);
            }

            // 更改旋转
            if (TargetTransform != null)
            {
                // The translation is removed before rotating and restored afterwards, so the
                // target spins about its own position instead of about the world origin. The axis
                // is multiplied by the translation-free matrix, which turns it with the target's
                // current orientation. The scaled angle is also the Delta reported to subscribers
                // below.
                Matrix3D matrix1 = TargetTransform.Value;
                Vector3D offset = new Vector3D(matrix1.OffsetX, matrix1.OffsetY, matrix1.OffsetZ);
                matrix1.Translate(-offset);
                matrix1.Rotate(new Quaternion(Axis * matrix1, angle));
                matrix1.Translate(offset);
                TargetTransform = new MatrixTransform3D(matrix1);
            }

            // 委托给订阅者
            OnManipulationDelta(new Manipulation3DEventArgs
            {
                Type = Manipulation3DType.Rotate,
                Axis = Axis,
                Delta = angle,
                Center = Center
            });

            // 更新
            _previousViewportPoint = viewportPoint;
        }

        /// <summary>
        /// 更新3D视觉模型
        /// </summary>
        protected override void UpdateVisual3DModel()
        {
            // Build model
            var model = new PipeBuilder(this, InnerRadius, OutterRadius, Height).BuildSurface();

            // Build transform 对象
            model.Material = new DiffuseMaterial(Brush);
            // The pipe is aligned with +Y, and this rotation carries +Y onto Axis. For Axis
            // (1,0,0) the cross product is (0,0,-1) and the angle is 90°.
            Vector3D v0 = new Vector3D(0, 1, 0);
            Vector3D axis = Sys.Windows.Media.Media3D.Vector3D.CrossProduct(v0, Axis);
            double angle = Sys.Windows.Media.Media3D.Vector3D.AngleBetween(v0, Axis);
            model.Transform = new RotateTransform3D(
                new AxisAngleRotation3D(axis, angle));

            // Each rebuild replaces the previous model as a whole, including its material and
            // rotation.
            Visual3DModel = model;
        }

        /// <summary>
        /// 尺寸变化时调用
        /// </summary>
        /// <param name="obj">依赖对象</param>
        /// <param name="args">依赖属性变化</param>
        private static void OnSizeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            RotationManipulator self = (RotationManipulator)obj;
            // A change to InnerRadius, OutterRadius or Height rebuilds the entire pipe. Changing
            // Center does not trigger a rebuild.
            self.UpdateVisual3DModel();
        }
    }
}
