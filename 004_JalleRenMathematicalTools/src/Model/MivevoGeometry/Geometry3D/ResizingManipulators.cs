/*
 * Builds a 3D resizing gizmo with three axis handles and keeps its Size property and the handle
 * lengths in step in both directions. Dragging a handle raises LengthChanged, and the handler
 * rebuilds Size from that length: X and Z are doubled and Y is taken as it is. Setting Size runs
 * OnSizeChanged, which pushes the lengths and offsets back to the handles through
 * ApplySizeToManipulators and then raises SizeChanged. Thickness and Radius flow from this object
 * to each handle through bindings. The handle group follows Target's Transform once a target is
 * assigned, and IsZVisibile shows or hides the Z handle.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Media3D;
using JalleRen.Controls.Converter;
using JalleRen.MathematicalTools.Windows;

namespace JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    /// <summary>
    /// (自定义) 调整器
    /// </summary>
    public class ResizingManipulators : Manipulators
    {
        /// <summary>
        /// 尺寸 - 依赖属性
        /// </summary>
        public static readonly DependencyProperty SizeProperty =
            DependencyProperty.Register("Size", typeof(Size3D), typeof(ResizingManipulators), new PropertyMetadata(new Size3D(1, 1, 1), OnSizeChanged));

        /// <summary>
        /// 厚度 - 依赖属性
        /// </summary>
        public static readonly DependencyProperty ThicknessProperty =
            DependencyProperty.Register("Thickness", typeof(double), typeof(ResizingManipulators), new PropertyMetadata(0.015));

        /// <summary>
        /// 半径 - 依赖属性
        /// </summary>
        public static readonly DependencyProperty RadiusProperty =
            DependencyProperty.Register("Radius", typeof(double), typeof(ResizingManipulators), new PropertyMetadata(0.07));

        /// <summary>
        /// 是否启用 Z 调整 - 依赖属性
        /// </summary>
        public static readonly DependencyProperty IsZVisibileProperty =
            DependencyProperty.Register("IsZVisibile", typeof(bool), typeof(ResizingManipulators), new PropertyMetadata(true, OnIsZVisibleChanged));

        /// <summary>
        /// Container for the three handles, so that a single Transform bound to Target moves them
        /// together. Each handle's own Transform is set separately in ApplySizeToManipulators and
        /// is applied inside this container.
        /// </summary>
        private readonly ModelVisual3D _resizing;
        /// <summary>
        /// The handles along X, Y and Z. They are created once in the constructor and never
        /// replaced, so event subscriptions and bindings stay attached for the object's lifetime.
        /// </summary>
        private readonly ResizingManipulator _resizingX;
        private readonly ResizingManipulator _resizingY;
        private readonly ResizingManipulator _resizingZ;
        /// <summary>
        /// 尺寸
        /// </summary>
        public Size3D Size
        {
            get
            {
                return (Size3D)GetValue(SizeProperty);
            }
            set
            {
                SetValue(SizeProperty, value);
            }
        }

        /// <summary>
        /// 厚度
        /// </summary>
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
        /// 是否启用 Z 调整
        /// </summary>
        public bool IsZVisibile
        {
            get
            {
                return (bool)GetValue(IsZVisibileProperty);
            }
            set
            {
                SetValue(IsZVisibileProperty, value);
            }
        }

        /// <summary>
        /// 尺寸大小改变时发生
        /// </summary>
        public event EventHandler<ValueChangeEventArgs<Size3D>> SizeChanged;

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public ResizingManipulators()
        {
            // The X handle points along +X with the default X brush. Its Length holds half of
            // Size.X (see ApplySizeToManipulators).
            _resizingX = new ResizingManipulator
            {
                Axis = new Vector3D(1, 0, 0),
                Brush = DefaultBrushX
            };
            _resizingY = new ResizingManipulator
            {
                Axis = new Vector3D(0, 1, 0),
                Brush = DefaultBrushY
            };
            _resizingZ = new ResizingManipulator
            {
                Axis = new Vector3D(0, 0, 1),
                Brush = DefaultBrushZ
            };

            // Data Binding
            BindingOperations.SetBinding(_resizingX, ResizingManipulator.ThicknessProperty, new Binding("Thickness") { Source = this });
            BindingOperations.SetBinding(_resizingY, ResizingManipulator.ThicknessProperty, new Binding("Thickness") { Source = this });
            BindingOperations.SetBinding(_resizingZ, ResizingManipulator.ThicknessProperty, new Binding("Thickness") { Source = this });
            // Radius is bound the same way as Thickness, with this object as the binding source,
            // so changing either property here reaches all three handles.
            BindingOperations.SetBinding(_resizingX, ResizingManipulator.RadiusProperty, new Binding("Radius") { Source = this });
            BindingOperations.SetBinding(_resizingY, ResizingManipulator.RadiusProperty, new Binding("Radius") { Source = this });
            BindingOperations.SetBinding(_resizingZ, ResizingManipulator.RadiusProperty, new Binding("Radius") { Source = this });

            // The container is filled only after all three handles exist. The constructor then
            // adds only the container, not the handles, to Children.
            _resizing = new ModelVisual3D
            {
                Children =
                {
                    _resizingX,
                    _resizingY,
                    _resizingZ
                }
            };
            // Length changes feed back into Size through the three OnLength*Changed handlers. The
            // manipulation events of every handle go to this object's shared
            // OnManipulationStarted, OnManipulationCompleted and OnManipulationDelta handlers, so
            // subscribers cannot tell from the wiring which axis fired.
            _resizingX.LengthChanged += OnLengthXChanged;
            _resizingY.LengthChanged += OnLengthYChanged;
            _resizingZ.LengthChanged += OnLengthZChanged;
            _resizingX.ManipulationStarted += OnManipulationStarted;
            _resizingY.ManipulationStarted += OnManipulationStarted;
            _resizingZ.ManipulationStarted += OnManipulationStarted;
            _resizingX.ManipulationCompleted += OnManipulationCompleted;
            _resizingY.ManipulationCompleted += OnManipulationCompleted;
            _resizingZ.ManipulationCompleted += OnManipulationCompleted;
            _resizingX.ManipulationDelta += OnManipulationDelta;
            _resizingY.ManipulationDelta += OnManipulationDelta;
            _resizingZ.ManipulationDelta += OnManipulationDelta;
            // This must run after the container's children and events are set up, because from
            // here on the container is part of this visual's tree.
            Children.Add(_resizing);
        }

        /// <summary>
        /// 目标变化时调用
        /// </summary>
        /// <param name="oldTarget">旧目标</param>
        /// <param name="newTarget">新目标</param>
        protected override void OnTargetChanged(ModelVisual3D oldTarget, ModelVisual3D newTarget)
        {
            // Each target change rebinds the container's Transform to the new target. SetBinding
            // replaces the binding that was made for the previous target.
            BindManipulatorsToTarget();
        }

        /// <summary>
        /// 设置 Z 轴可见性
        /// </summary>
        /// <param name="visible">是否可见</param>
        private void SetResizingZVisible(bool visible)
        {
            // Hiding the Z handle changes only its visibility. ApplySizeToManipulators skips
            // updating its offset while IsZVisibile is false.
            _resizingZ.Visibility = visible ? Visibility.Visible : Visibility.Hidden;
        }

        #region Bind
        /// <summary>
        /// 绑定调整器和目标
        /// </summary>
        private void BindManipulatorsToTarget()
        {
            // Only the container follows Target's Transform. The per-handle translations set in
            // ApplySizeToManipulators are added on top of the target's transform.
            BindingOperations.SetBinding(_resizing, TransformProperty, new Binding("Transform") { Source = Target });
        }
        #endregion

        /// <summary>
        /// 将尺寸大小应用到调整器
        /// </summary>
        private void ApplySizeToManipulators()
        {
            // X and Z handles carry half of their extent, while Y carries the full height. For
            // Size (4, 2, 6) the lengths become X 2, Y 2 and Z 3. Each length is assigned only
            // when it differs by more than 1e-05, so a value that just came from the handle itself
            // is not written back.
            double x = Size.X / 2;
            if (!JalleRen.Core.Core.Exceptions.Nearly.Equals(_resizingX.Length, x, 1e-05))
            {
                _resizingX.Length = x;
            }
            if (!JalleRen.Core.Core.Exceptions.Nearly.Equals(_resizingY.Length, Size.Y, 1e-05))
            {
                _resizingY.Length = Size.Y;
            }
            x = Size.Z / 2;
            if (!JalleRen.Core.Core.Exceptions.Nearly.Equals(_resizingZ.Length, x, 1e-05))
            {
                _resizingZ.Length = x;
            }
            // Every handle is shifted by -Size.Y/2 along Y, so for Size.Y 2 the handles sit at y =
            // -1 in the target's frame. This offset is recomputed on every Size change.
            _resizingX.Transform = new TranslateTransform3D(0, -Size.Y / 2, 0);
            _resizingY.Transform = new TranslateTransform3D(0, -Size.Y / 2, 0);
            // The Z offset is refreshed only while Z is enabled. A hidden Z handle keeps the
            // offset it had when it was hidden.
            if (IsZVisibile)
            {
                _resizingZ.Transform = new TranslateTransform3D(0, -Size.Y / 2, 0);
            }
        }

        #region 响应事件
        /// <summary>
        /// X 轴大小改变时调用
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="args">参数</param>
        private void OnLengthXChanged(object sender, ValueChangeEventArgs<double> args)
        {
            // This reverses the halving in ApplySizeToManipulators: a handle length of 2.5 gives
            // Size.X 5. The Size setter then runs ApplySizeToManipulators, which finds _resizingX
            // already at 2.5 and leaves it alone.
            Size = new Size3D(args.NewValue * 2, Size.Y, Size.Z);
        }
        /// <summary>
        /// Y 轴大小改变时调用
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="args">参数</param>
        private void OnLengthYChanged(object sender, ValueChangeEventArgs<double> args)
        {
            // Y is not halved, so the handle length becomes Size.Y directly. X and Z are copied
            // from the current Size.
            Size = new Size3D(Size.X, args.NewValue, Size.Z);
        }
        /// <summary>
        /// Z 轴大小改变时调用
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="args">参数</param>
        private void OnLengthZChanged(object sender, ValueChangeEventArgs<double> args)
        {
            // Z is doubled just like X. A length of 1.5 gives Size.Z 3.
            Size = new Size3D(Size.X, Size.Y, args.NewValue * 2);
        }

        /// <summary>
        /// 尺寸大小改变时调用
        /// </summary>
        /// <param name="obj">依赖对象</param>
        /// <param name="e">依赖属性变化</param>
        private static void OnSizeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ResizingManipulators resizingManipulator = obj as ResizingManipulators;
            if (resizingManipulator == null)
            {
                return;
            }
            // The handles are updated before SizeChanged is raised, so subscribers already see the
            // new lengths and offsets. The event carries both the old and the new Size.
            resizingManipulator.ApplySizeToManipulators();
            resizingManipulator.SizeChanged?.Invoke(resizingManipulator, new ValueChangeEventArgs<Size3D>((Size3D)e.OldValue, (Size3D)e.NewValue));
        }

        /// <summary>
        /// 是否启用 Z 调整时发生
        /// </summary>
        /// <param name="obj">依赖对象</param>
        /// <param name="e">依赖属性变化</param>
        private static void OnIsZVisibleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ResizingManipulators resizingManipulator = obj as ResizingManipulators;
            // This only toggles visibility. The Z offset is not reapplied here and waits for the
            // next Size change.
            resizingManipulator?.SetResizingZVisible((bool)e.NewValue);
        }
        #endregion
    }
}
