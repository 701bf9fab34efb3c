/*
 * Provides a sphere-shaped handle that rotates its target like a virtual trackball. Each drag
 * position is mapped onto a unit hemisphere facing the viewer. The previous and current mapped
 * vectors give a rotation axis, from their cross product, and an angle. That angle is scaled by
 * Sensitivity and applied to TargetTransform about the target's own origin, then a rotation delta
 * is raised. The previous positions are seeded in OnDragStarted and advanced after each processed
 * move. The parent Viewport3DVisual, which supplies the viewport size, is looked up once and
 * cached.
 */
namespace MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    using System;
    using System.Windows;
    using System.Windows.Media.Media3D;
    using BaseCore.Core;
    using BaseCore.Enums;
    using MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder;
    using MathematicalTools.Model.MivevoGeometry.Geometry3D.Helper;
    using MathematicalTools.Windows.Input;

    #region UniversalManipulator

    public class UniversalManipulator : Manipulator
    {
        #region Constant Fields
        public static readonly DependencyProperty RadiusProperty;

        #endregion
        #region Data Members

        Point _previousPosition2D;
        Vector3D _previousPosition3D;
        Viewport3DVisual _parentVisual;
        #endregion
        #region Life Cycle

        #region Constructors
        static UniversalManipulator()
        {
            RadiusProperty = DependencyProperty.Register("Radius", typeof (double),
                typeof (UniversalManipulator), new PropertyMetadata(2.0, OnRadiusChanged));
        }
        public UniversalManipulator()
        {
            // Instance default of 5, against the rings' fixed 30; unlike
            // RotationManipulator.Sensitivity it can be changed per sphere.
            Sensitivity = 5.0;
        }
        #endregion
        #endregion
        #region Public Interface

        #region Public Properties
        public double Radius
        {
            get { return (double) GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }
        public double Sensitivity { get; set; }
        #endregion

        #endregion
        #region Service Methods

        #region OnDragStarted
        protected override void OnDragStarted(DeviceDragEventArgs e)
        {
            base.OnDragStarted(e);

            _previousPosition2D = e.GetPosition(this);
            _previousPosition3D = ProjectToTrackball(_previousPosition2D);
        }
        #endregion
        #region OnDragDelta
        protected override void OnDragDelta(DeviceDragEventArgs e)
        {
            if (!PointerInput.IsDeviceCaptured(this))
            {
                return;
            }

            Point position2D = e.GetPosition(this);
            Vector3D position3D = ProjectToTrackball(position2D);

            // A move that projects to the same vector produces no rotation and no event, and
            // leaves the stored positions as they were.
            if (position3D == _previousPosition3D)
            {
                return;
            }

            Track(_previousPosition3D, position3D);
            _previousPosition2D = position2D;
            _previousPosition3D = position3D;
        }
        #endregion
        #region UpdateVisual3DModel
        protected override void UpdateVisual3DModel()
        {
            GeometryModel3D model = Model3DBuilder.BuildSphere(new Point3D(), Radius);
            model.Material = new DiffuseMaterial(Brush);
            model.BackMaterial = null;

            Visual3DModel = model;
        }
        #endregion

        #region Track
        private void Track(Vector3D start, Vector3D end)
        {
            // Example: start (0,0,1) and end (0.1,0,0.995) give axis (0,-0.1,0) and an angle of
            // about 5.74 degrees. With the default Sensitivity this becomes -28.7 degrees about
            // -Y, that is 28.7 degrees about +Y.
            Vector3D axis = Vector3D.CrossProduct(end, start);
            double angle = Vector3D.AngleBetween(end, start);

            // A nearly zero axis length or angle (within 1e-5) is skipped entirely, so no
            // zero-length axis reaches the Quaternion and no event is raised.
            if (BaseCore.Core.Exceptions.Nearly.Equals(axis.Length, 0.0, Math.Pow(10, -5))
                || BaseCore.Core.Exceptions.Nearly.Equals(angle, 0, Math.Pow(10, -5)))
            {
                return;
            }

            // The same translate, rotate, translate sequence as the rings keeps the rotation about
            // the target's origin. Here the axis is used as computed in trackball coordinates, not
            // mapped through the target matrix.
            Quaternion rotation = new Quaternion(axis, -angle*Sensitivity);
            if (TargetTransform != null)
            {
                Matrix3D matrix = TargetTransform.Value;
                Vector3D offset = new Vector3D(matrix.OffsetX, matrix.OffsetY, matrix.OffsetZ);
                matrix.Translate(-offset);
                matrix.Rotate(rotation);
                matrix.Translate(offset);
                TargetTransform = new MatrixTransform3D(matrix);
            }
            // Unlike the rings' event, Center is left unset here.
            OnManipulationDelta(new Manipulation3DEventArgs
            {
                Type = Manipulation3DType.Rotation,
                Axis = axis,
                Delta = -angle*Sensitivity,
            });

        }
        #endregion
        #region ProjectToTrackball
        private Vector3D ProjectToTrackball(Point point)
        {
            Viewport3DVisual visual = GetParentVisual();
            double width = visual.Viewport.Width;
            double height = visual.Viewport.Height;

            // Normalises the point to the range -1 to 1, with the viewport centre at the origin
            // and Y flipped to point up. Example: in a 400×300 viewport, (300,75) becomes
            // (0.5,0.5), giving z = sqrt(0.5) ≈ 0.707. Points outside the unit circle get z = 0
            // and can yield vectors longer than 1.
            point.X = point.X/(width/2);
            point.Y = point.Y/(height/2);

            point.X = point.X - 1;
            point.Y = 1 - point.Y;

            double z2 = 1 - point.X*point.X - point.Y*point.Y;
            double z = z2 > 0 ? Math.Sqrt(z2) : 0;

            return new Vector3D(point.X, point.Y, z);
        }
        /// <summary>
        /// The first lookup is stored and reused for every later projection.
        /// </summary>
        private Viewport3DVisual GetParentVisual()
        {
            if (_parentVisual == null)
            {
                _parentVisual = Visual3DHelper.GetViewport3DVisual(this);
            }

            return _parentVisual;
        }
        #endregion

        #region OnRadiusChanged
        static void OnRadiusChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            UniversalManipulator manipulator = (UniversalManipulator) obj;
            manipulator.UpdateVisual3DModel();
        }
        #endregion

        #endregion
    }
    #endregion
}
