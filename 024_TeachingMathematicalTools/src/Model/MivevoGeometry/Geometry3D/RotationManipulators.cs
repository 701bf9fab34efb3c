/*
 * Assembles a compound rotation gizmo: one sphere-shaped free-rotation manipulator and three
 * single-axis handles for X, Y and Z, all added as children. The constructor sets the size offsets
 * first and creates the four children. It forwards their started, completed and delta events to
 * the base handlers, then binds them. Their Transform and TargetTransform follow Target's
 * Transform, their radii follow Radius shifted by per-child offsets, and the three axis handles
 * share Height. Each binding captures its source and converter parameter when it is created, so
 * the target bindings are recreated whenever Target changes.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Media3D;
using JalleRen.Controls.Converter;


namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    public class RotationManipulators :Manipulators
    {
        #region 新增对物体的旋转操作控件

        #region 操作控件属性

        /// <summary>
        /// The gap between each axis handle's outer and inner radius parameters. It is a plain
        /// property, so changing it after construction does not alter bindings already made.
        /// </summary>
        public double OutterInnerDelta { get; set; }

        /// <summary>
        /// The step between the three axis handles' outer radius parameters. With the constructor's
        /// value these are -0.007, 0 and +0.007 for X, Y and Z.
        /// </summary>
        public double RadiusDifference { get; set; }

        /// <summary>
        /// The base size fed to all four children through bindings. The children rebuild their
        /// meshes through their own property callbacks when the bound value changes.
        /// </summary>
        public static readonly DependencyProperty RadiusProperty =
          DependencyProperty.Register("Radius",typeof(double),typeof(RotationManipulators),new PropertyMetadata(2.0));

        public double Radius
        {
            get { return (double)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }


        /// <summary>
        /// The default of 0.3 replaces each axis handle's own 0.2 default once the height bindings
        /// are set.
        /// </summary>
        public static readonly DependencyProperty HeightProperty =
          DependencyProperty.Register("Height", typeof(double), typeof(RotationManipulators), new PropertyMetadata(0.3));

        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        #endregion


        /// <summary>
        /// The four children are created once in the constructor and never replaced, so bindings
        /// made against them stay attached for this object's lifetime.
        /// </summary>
        private readonly UniversalManipulator _universal;
        private readonly RotationManipulator _rotationX;
        private readonly RotationManipulator _rotationY;
        private readonly RotationManipulator _rotationZ;

        #endregion

        public RotationManipulators() {
            #region 规定操作控件大小

            // These must be set before the binding calls at the end of the constructor, because
            // each ConverterParameter is computed from them at the moment the binding is created.
            this.OutterInnerDelta = 0.05;
            this.RadiusDifference = 0.007;

            #endregion

            #region 初始化操作控件


            this._universal = new UniversalManipulator {
                Brush = DefaultBrushUniversal
            };

            this._rotationX = new RotationManipulator {
                Axis = new Vector3D(1, 0, 0),
                Brush = DefaultBrushX
            };

            this._rotationY = new RotationManipulator {
                Axis = new Vector3D(0, 1, 0),
                Brush = DefaultBrushY
            };
            
            this._rotationZ = new RotationManipulator {
                Axis = new Vector3D(0, 0, 1),
                Brush = DefaultBrushZ
            };

            #endregion

            #region 注册在Manipulators基类中的委托事件
            // All four children feed the same three handlers. The event arguments, such as Axis,
            // are what distinguish the source.
            this._universal.ManipulationStarted += OnManipulationStarted;
            this._universal.ManipulationCompleted += OnManipulationCompleted;
            this._universal.ManipulationDelta += OnManipulationDelta;

            this._rotationX.ManipulationStarted += OnManipulationStarted;
            this._rotationY.ManipulationStarted += OnManipulationStarted;
            this._rotationZ.ManipulationStarted += OnManipulationStarted;

            this._rotationX.ManipulationCompleted += OnManipulationCompleted;
            this._rotationY.ManipulationCompleted += OnManipulationCompleted;
            this._rotationZ.ManipulationCompleted += OnManipulationCompleted;

            this._rotationX.ManipulationDelta += OnManipulationDelta;
            this._rotationY.ManipulationDelta += OnManipulationDelta;
            this._rotationZ.ManipulationDelta += OnManipulationDelta;

            #endregion

            #region 将操作控件添加到集合中去
            // Adding them to Children puts them in this visual's subtree in the order sphere, X,
            // Y, Z.
            Children.Add(_universal);

            Children.Add(_rotationX);
            Children.Add(_rotationY);
            Children.Add(_rotationZ);
            #endregion


            //显示绑定
            BindManipulatorsToTarget();
            BindManipulatorsToRadius();
            BindManipulatorsToHeight();
        }


        protected override void OnTargetChanged(ModelVisual3D oldTarget, ModelVisual3D newTarget)
        {
            // A binding keeps a fixed Source object, so the bindings are rebuilt against the new
            // Target. SetBinding on a property that is already bound replaces the earlier binding.
            this.BindManipulatorsToTarget();
        }

        /// <summary>
        /// Binding Transform3D to the Main Manipulator
        /// </summary>
        private void BindManipulatorsToTarget()
        {
            #region 对控件本身属性绑定
            // Binding each child's own Transform to Target.Transform makes the handles move, turn
            // and scale together with the target.
            BindingOperations.SetBinding(this._universal, Visual3D.TransformProperty,new Binding("Transform")
            {
                Source = this.Target
            });
            #endregion

            #region 对产生的三个操作方向进行绑定
            BindingOperations.SetBinding(this._rotationX, Visual3D.TransformProperty, new Binding("Transform")
            {
                Source = this.Target
            });
            BindingOperations.SetBinding(this._rotationY, Visual3D.TransformProperty, new Binding("Transform")
            {
                Source = this.Target
            });
            BindingOperations.SetBinding(this._rotationZ, Visual3D.TransformProperty, new Binding("Transform")
            {
                Source = this.Target
            });
            #endregion

            // TargetTransform is the value each child reads and replaces while dragged. Here it is
            // bound to the same Target.Transform that places the handles.
            BindingOperations.SetBinding(this._universal, Manipulator.TargetTransformProperty, new Binding("Transform")
            {
                Source = this.Target
            });
            BindingOperations.SetBinding(this._rotationX,  Manipulator.TargetTransformProperty, new Binding("Transform")
            {
                Source = this.Target
            });
            BindingOperations.SetBinding(this._rotationY, Manipulator.TargetTransformProperty, new Binding("Transform")
            {
                Source = this.Target
            });
            BindingOperations.SetBinding(this._rotationZ, Manipulator.TargetTransformProperty, new Binding("Transform")
            {
                Source = this.Target
            });
        }


        /// <summary>
        /// Binding the radius property to the universal manipulators
        /// </summary>
        private void BindManipulatorsToRadius()
        {
            #region 将universal半径与 UI传进来的Radius属性绑定
            // With RadiusDifference at 0.007 the sphere's parameter is -0.014, below the smallest
            // axis-handle offset, which is the X handle's -0.007.
            BindingOperations.SetBinding(this._universal, UniversalManipulator.RadiusProperty, new Binding("Radius")
            {
                Source = this,
                Converter = new AddNumberConverter(),
                ConverterParameter = -2 * this.RadiusDifference
            });
            #endregion

            #region 将外半径与视图的半径相关联 

            #region X轴
            BindingOperations.SetBinding(this._rotationX,RotationManipulator.OutterRadiusProperty, new Binding("Radius")
            {
                Source = this,
                Converter = new AddNumberConverter(),
                ConverterParameter = -this.RadiusDifference
            });
            // The Y handle's outer radius has no converter and takes Radius directly, which puts
            // it in the middle of the three.
            BindingOperations.SetBinding(this._rotationY, RotationManipulator.OutterRadiusProperty, new Binding("Radius")
            {
                Source = this                
            });
            BindingOperations.SetBinding(this._rotationZ, RotationManipulator.OutterRadiusProperty, new Binding("Radius")
            {
                Source = this,
                Converter = new AddNumberConverter(),
                ConverterParameter = this.RadiusDifference
            });

            #region 绑定内半径与外半径
            // Each inner parameter is that handle's outer parameter minus OutterInnerDelta. With
            // the constructor's values X gets -0.057, Y -0.05 and Z -0.043.
            BindingOperations.SetBinding(this._rotationX, RotationManipulator.InnerRadiusProperty, new Binding("Radius")
            {
                Source = this,
                Converter = new AddNumberConverter(),
                ConverterParameter = -this.OutterInnerDelta - this.RadiusDifference
            });
            BindingOperations.SetBinding(this._rotationY, RotationManipulator.InnerRadiusProperty, new Binding("Radius")
            {
                Source = this,
                Converter = new AddNumberConverter(),
                ConverterParameter = -this.OutterInnerDelta
            });
            BindingOperations.SetBinding(this._rotationZ, RotationManipulator.InnerRadiusProperty, new Binding("Radius")
            {
                Source = this,
                Converter = new AddNumberConverter(),
                ConverterParameter = -this.OutterInnerDelta + this.RadiusDifference
            });
            #endregion

            #endregion
            #endregion
        }


        /// <summary>
        /// Binding the Height property between rotationManipulators and this class
        /// </summary>
        private void BindManipulatorsToHeight() {
            #region 将旋转控件高度与 UI传进来的Height属性绑定

            // All three axis handles take the same Height. The sphere has no height property and
            // is not bound.
            BindingOperations.SetBinding(this._rotationX, RotationManipulator.HeightProperty, new Binding("Height")
            {
                Source = this
            });
            BindingOperations.SetBinding(this._rotationY, RotationManipulator.HeightProperty, new Binding("Height")
            {
                Source = this
            });
            BindingOperations.SetBinding(this._rotationZ, RotationManipulator.HeightProperty, new Binding("Height")
            {
                Source = this
            });

            #endregion
        }
    }
}
