/*
 * Assembles a rotation gizmo from a universal handle and three axis rings that all follow the same
 * target. Every child binds both its Transform and its TargetTransform to Target's Transform, and
 * these bindings are renewed whenever the target changes. A single Radius is spread across the
 * children as converter parameters offset by RadiusDifference and OutterInnerDelta. Height is
 * passed on only to the rings. The manipulation events of every child are routed to this object's
 * shared handlers.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Media3D;
using JalleRen.Controls.Converter;

namespace JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    /// <summary>
    /// (自定义) 旋转调整器
    /// </summary>
    public class RotationManipulators : Manipulators
    {
        /// <summary>
        /// 半径 - 依赖属性
        /// </summary>
        public static readonly DependencyProperty RadiusProperty =
            DependencyProperty.Register("Radius", typeof(double), typeof(RotationManipulators), new PropertyMetadata(2.0));
        /// <summary>
        /// 高度 - 依赖属性
        /// </summary>
        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.Register("Height", typeof(double), typeof(RotationManipulators), new PropertyMetadata(0.3));

        /// <summary>
        /// One universal handle and three rotation rings. All four are created in the constructor,
        /// and their bindings are set up there as well.
        /// </summary>
        private readonly UniversalManipulator _universal;
        private readonly RotationManipulator _rotationX;
        private readonly RotationManipulator _rotationY;
        private readonly RotationManipulator _rotationZ;

        /// <summary>
        /// 外内旋转器差值
        /// </summary>
        public double OutterInnerDelta { get; set; }
        /// <summary>
        /// 半径差值
        /// </summary>
        public double RadiusDifference { get; set; }

        /// <summary>
        /// 半径
        /// </summary>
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
        /// 默认构造函数
        /// </summary>
        public RotationManipulators()
        {
            // These values must be set before BindManipulatorsToRadius runs. The converter
            // parameters are computed from them once, when the bindings are created, so changing
            // either property later does not move the rings until the bindings are made again.
            OutterInnerDelta = 0.05;
            RadiusDifference = 0.007;

            // Create manipulators
            _universal = new UniversalManipulator
            {
                Brush = DefaultBrushUniversal
            };
            _rotationX = new RotationManipulator
            {
                Axis = new Vector3D(1, 0, 0),
                Brush = DefaultBrushX
            };
            _rotationY = new RotationManipulator
            {
                Axis = new Vector3D(0, 1, 0),
                Brush = DefaultBrushY
            };
            _rotationZ = new RotationManipulator
            {
                Axis = new Vector3D(0, 0, 1),
                Brush = DefaultBrushZ
            };

            // Bind events
            _universal.ManipulationStarted += OnManipulationStarted;
            // The universal handle's events go to the same three handlers as the rings'.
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

            // The children are added before any binding is made. The target binding is made here
            // and again whenever the target changes.
            Children.Add(_universal);
            Children.Add(_rotationX);
            Children.Add(_rotationY);
            Children.Add(_rotationZ);
            BindManipulatorsToTarget();
            BindManipulatorsToRadius();
            BindManipulatorsToHeight();
        }

        /// <summary>
        /// 目标变化时调用
        /// </summary>
        /// <param name="oldTarget">旧目标</param>
        /// <param name="newTarget">新目标</param>
        protected override void OnTargetChanged(ModelVisual3D oldTarget, ModelVisual3D newTarget)
        {
            BindManipulatorsToTarget();
        }

        /// <summary>
        /// 绑定调整器到目标
        /// </summary>
        private void BindManipulatorsToTarget()
        {
            // One Binding instance is shared by all eight SetBinding calls. Each child both sits
            // where the target sits (Transform) and reads the target's transform as the matrix it
            // rotates (TargetTransform).
            Binding transformBinding = new Binding("Transform") { Source = Target };
            BindingOperations.SetBinding(_universal, TransformProperty, transformBinding);
            BindingOperations.SetBinding(_rotationX, TransformProperty, transformBinding);
            BindingOperations.SetBinding(_rotationY, TransformProperty, transformBinding);
            BindingOperations.SetBinding(_rotationZ, TransformProperty, transformBinding);
            BindingOperations.SetBinding(_universal, Manipulator.TargetTransformProperty, transformBinding);
            BindingOperations.SetBinding(_rotationX, Manipulator.TargetTransformProperty, transformBinding);
            BindingOperations.SetBinding(_rotationY, Manipulator.TargetTransformProperty, transformBinding);
            BindingOperations.SetBinding(_rotationZ, Manipulator.TargetTransformProperty, transformBinding);
        }

        /// <summary>
        /// 绑定调整器到半径
        /// </summary>
        private void BindManipulatorsToRadius()
        {
            // Single
            BindingOperations.SetBinding(_universal, UniversalManipulator.RadiusProperty,
                new Binding("Radius") { Source = this, Converter = new AddNumberConverter(), ConverterParameter = -2 * RadiusDifference });

            // RotationManipulator
            BindingOperations.SetBinding(_rotationX, RotationManipulator.OutterRadiusProperty,
                new Binding("Radius") { Source = this, Converter = new AddNumberConverter(), ConverterParameter = -RadiusDifference  });
            // With the defaults Radius 2.0 and RadiusDifference 0.007, the outer-radius parameters
            // are -0.007 for X, none for Y and +0.007 for Z, and the universal handle gets -0.014.
            // Separating the rings by small steps this way keeps the three rings at slightly
            // different sizes.
            BindingOperations.SetBinding(_rotationY, RotationManipulator.OutterRadiusProperty, new Binding("Radius") { Source = this });
            BindingOperations.SetBinding(_rotationZ, RotationManipulator.OutterRadiusProperty, new Binding("Radius") { Source = this, Converter = new AddNumberConverter(), ConverterParameter = RadiusDifference });
            // Each inner parameter is its ring's outer parameter minus OutterInnerDelta. With 0.05
            // the values are -0.057, -0.05 and -0.043, so every ring is given the same width
            // offset.
            BindingOperations.SetBinding(_rotationX, RotationManipulator.InnerRadiusProperty,
                new Binding("Radius") { Source = this, Converter = new AddNumberConverter(), ConverterParameter = -OutterInnerDelta - RadiusDifference });
            BindingOperations.SetBinding(_rotationY, RotationManipulator.InnerRadiusProperty,
                new Binding("Radius") { Source = this, Converter = new AddNumberConverter(), ConverterParameter = -OutterInnerDelta });
            BindingOperations.SetBinding(_rotationZ, RotationManipulator.InnerRadiusProperty,
                new Binding("Radius") { Source = this, Converter = new AddNumberConverter(), ConverterParameter = -OutterInnerDelta + RadiusDifference });
        }

        /// <summary>
        /// 绑定调整器到高度
        /// </summary>
        private void BindManipulatorsToHeight()
        {
            // Only the three rings take Height. The universal handle has no Height binding.
            BindingOperations.SetBinding(_rotationX, RotationManipulator.HeightProperty, new Binding("Height") { Source = this });
            BindingOperations.SetBinding(_rotationY, RotationManipulator.HeightProperty, new Binding("Height") { Source = this });
            BindingOperations.SetBinding(_rotationZ, RotationManipulator.HeightProperty, new Binding("Height") { Source = this });
        }
    }
}
