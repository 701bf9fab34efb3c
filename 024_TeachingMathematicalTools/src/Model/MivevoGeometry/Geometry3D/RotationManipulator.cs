/*
 * Implements a draggable 3D handle that turns its target about one fixed axis. A drag start stores
 * the pointer's viewport position. Each drag delta, while the device is captured, converts the
 * stored and current positions to 3D local points and zeroes the coordinates where Axis is
 * non-zero. It then measures the signed angle between them as seen from Center. That angle rotates
 * TargetTransform in place around the target's translation, is reported through
 * OnManipulationDelta, and the current position then becomes the stored one. The mesh is rebuilt
 * from both radii and Height whenever one of them changes, and is turned so its local +Y lies
 * along Axis.
 */
using System;
using System.Windows;
using System.Windows.Media.Media3D;

using JalleRen.Controls.Converter;
using Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder;
using Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Helper;
using Teaching.MathematicalTools.Windows.Input;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    public class RotationManipulator : Manipulator
    {
        #region Fields

        /// <summary>
        /// Shared by every instance. The measured angle is multiplied by 30 and given a sign, so a
        /// 2-degree pointer sweep becomes a 60-degree turn.
        /// </summary>
        public static readonly double Sensitivity = 30;

        #region Field Properties

        /// <summary>
        /// The point that both pointer vectors are measured from. It has no change callback, so
        /// changing it does not rebuild the mesh.
        /// </summary>
        public static readonly DependencyProperty CenterProperty =DependencyProperty.Register(
            "Center", typeof(Point3D), typeof(RotationManipulator), new PropertyMetadata(default(Point3D)));
        public Point3D Center
        {
            get { return (Point3D)GetValue(CenterProperty); }
            set { SetValue(CenterProperty, value); }
        }
        
        /// <summary>
        /// InnerRadius, OutterRadius and Height all register OnSizeChanged, so a change to any one
        /// of them rebuilds the mesh from the current values of all three.
        /// </summary>
        public static readonly DependencyProperty InnerRadiusProperty = DependencyProperty.Register(
            "InnerRadius", typeof(double), typeof(RotationManipulator), new PropertyMetadata(1.95, OnSizeChanged));
        public double InnerRadius {
            get { return (double)GetValue(InnerRadiusProperty); }
            set { SetValue(InnerRadiusProperty, value); } 
        }


        public static readonly DependencyProperty OutterRadiusProperty = DependencyProperty.Register(
            "OutterRadius", typeof(double), typeof(RotationManipulator), new PropertyMetadata(2.0, OnSizeChanged));
        public double OutterRadius {
            get { return (double)GetValue(OutterRadiusProperty); }
            set { SetValue(OutterRadiusProperty, value); }
        }

        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register(
            "Height", typeof(double), typeof(RotationManipulator), new PropertyMetadata(0.2, OnSizeChanged));
        public double Height {
            get { return (double)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        #endregion
        
        #endregion

        #region Fields on Runtime

        /// <summary>
        /// The viewport position from the last processed drag event. Each delta measures only the
        /// movement since this point.
        /// </summary>
        private Point _previousViewportPoint;


        #endregion

        protected override void OnDragStarted(DeviceDragEventArgs e)
        {
            base.OnDragStarted(e);
            // Seeds the stored position so the first delta is measured from the press point.
            _previousViewportPoint = e.GetPosition(this.ParentViewport);
        }

        protected override void OnDragDelta(DeviceDragEventArgs e)
        {
            // Deltas that arrive while the device is not captured are ignored and leave the stored
            // position unchanged.
            if (PointerInput.IsDeviceCaptured(this))
            {
                Point currentViewpointPoint = e.GetPosition(this.ParentViewport);

                //Get the 3D point in the 3D scene from 2D Viewport points
                Viewport3DHelper.Point2DtoPoint3D(this.ParentViewport, currentViewpointPoint, out Point3D current3D, out Vector3D _);
                // Both points go through the same 2D-to-3D conversion; the second output of each
                // call is discarded.
                Viewport3DHelper.Point2DtoPoint3D(this.ParentViewport, _previousViewportPoint, out Point3D previous3D, out Vector3D _);

                //Bring the 3D points to local coords
                current3D = ToLocal(current3D);
                previous3D = ToLocal(previous3D);

                //方向矢量垂直于轴，以保证角度为两个方向矢量夹角，便于计算
                #region 将方向矢量分量垂直于轴
                if (!Axis.X.Equals(0))
                {
                    // For Axis (1,0,0) only X is zeroed, which leaves the YZ projection in which
                    // the angle is measured. An axis with several non-zero components zeroes each
                    // of them.
                    current3D.X = 0;
                    previous3D.X = 0;
                }

                if (!Axis.Y.Equals(0))
                {
                    current3D.Y = 0;
                    previous3D.Y = 0;
                }
                if (!Axis.Z.Equals(0))
                {
                    current3D.Z = 0;
                    previous3D.Z = 0;
                }
                #endregion

                //Calculation the angle between the two Verctor3D
                Vector3D previousVector = previous3D - this.Center;
                Vector3D currentVector = current3D - this.Center;

                // AngleBetween returns an unsigned angle in degrees between 0 and 180, so the
                // direction of the turn has to come from the cross product below.
                double turningAngle = Vector3D.AngleBetween(previousVector, currentVector);

                // The cross product points along or against Axis depending on which way the
                // pointer swept around Center.
                Vector3D cross = Vector3D.CrossProduct(previousVector, currentVector);

                //通过左手定则判断夹角与方向矢量的正负关系
                // One sign-and-scale factor is applied, from the cross product's component along
                // Axis. If the two points coincide, it is zero and the angle is left unscaled.
                double turn = Vector3D.DotProduct(cross, Axis);
                if (!turn.Equals(0))
                {
                    // Example: an angle of 2 with a positive turn gives 2 × -30 × 1 = -60; a
                    // negative turn gives +60.
                    turningAngle *= -RotationManipulator.Sensitivity * turn / Math.Abs(turn);
                }
               
                if (TargetTransform != null) {

                    // The offset is stripped so the rotation happens around the target's own
                    // position instead of the world origin. Multiplying Axis by the matrix ignores
                    // the translation, so only the rotation and scale carry the axis into the
                    // target's frame.
                    var matrix = TargetTransform.Value;
                    var offset = new Vector3D(matrix.OffsetX, matrix.OffsetY, matrix.OffsetZ);
                    matrix.Translate(-offset);
                    matrix.Rotate(new Quaternion(this.Axis*matrix, turningAngle));
                    matrix.Translate(offset);

                    // Matrix3D is a struct and Value returns a copy, so the result has to be
                    // assigned back as a new transform.
                    TargetTransform = new MatrixTransform3D(matrix);
                }

                this.OnManipulationDelta(new Manipulation3DEventArgs
                {
                    Type = JalleRen.Core.Enums.Manipulation3DType.Rotate,
                    Axis = Axis,
                    Delta = turningAngle,
                    Center = Center
                });

                // Advanced only after a processed delta, so the next rotation covers exactly the
                // movement since this event.
                this._previousViewportPoint = currentViewpointPoint;
            }
        }

        #region Implemented of Widget3D

        protected override void UpdateVisual3DModel()
        {
            PipeBuilder resultPipeBuilder =
                new PipeBuilder(this, InnerRadius, OutterRadius,Height);
            GeometryModel3D geometryModel3D = resultPipeBuilder.BuildSurface();
            // The material is recreated from the current Brush on every rebuild.
            geometryModel3D.Material = new DiffuseMaterial(Brush);

            const double start_x = 0, start_y = 1;

            //Calculation the rotation axis of two vector 3d
            Vector3D axisRot = Vector3D.CrossProduct(new Vector3D(start_x, start_y, 0), this.Axis);
            // Maps the mesh's local +Y onto Axis. For Axis (1,0,0): (0,1,0)×(1,0,0) = (0,0,-1)
            // with an angle of 90, which turns +Y onto +X. For Axis (0,0,1) it gives (1,0,0) and
            // 90. For Axis (0,1,0) the cross product is zero and the angle is 0.
            double turningAngle = Vector3D.AngleBetween(new Vector3D(start_x, start_y, 0), this.Axis);

            geometryModel3D.Transform = new RotateTransform3D(new AxisAngleRotation3D(axisRot, turningAngle));

            Visual3DModel = geometryModel3D;
        }

        #endregion

        //Update model3d
        static void OnSizeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) 
        {
            (obj as RotationManipulator).UpdateVisual3DModel();
        }
    }
}
