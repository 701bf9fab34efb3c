/*
 * Composite resize control: three ResizingManipulator children along X, Y and Z whose lengths are
 * kept in step with a Size3D. X and Z handle lengths are half the size extents and the Y handle
 * length is the full height; dragging any handle rewrites Size, and setting Size writes the
 * lengths back and shifts the handles down by half the height. Thickness and Radius are bound from
 * this control into every child, their manipulation events are relayed through the base class, and
 * the container's transform is bound to the Target's transform.
 */
namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows.Media.Media3D;
    using JalleRen.Core.Core.Exceptions;
    using Teaching.MathematicalTools.Windows;

    /// <summary>
    /// Control that can be manipulated to resize the target.
    /// </summary>
    public partial class ResizingManipulators : Manipulators
    {
        /// <summary>
        /// The default is not pushed through OnSizeChanged, so child lengths keep their own default
        /// until Size is assigned.
        /// </summary>
        public static readonly DependencyProperty SizeProperty = DependencyProperty.Register("Size", typeof(Size3D), typeof(ResizingManipulators), new PropertyMetadata(new Size3D(1, 1, 1), OnSizeChanged));

        public static readonly DependencyProperty ThicknessProperty = DependencyProperty.Register("Thickness", typeof(double), typeof(ResizingManipulators), new PropertyMetadata(0.015));

        public static readonly DependencyProperty RadiusProperty = DependencyProperty.Register("Radius", typeof(double), typeof(ResizingManipulators), new PropertyMetadata(0.07));

        /// <summary>
        /// False hides the Z handle but keeps it in the tree.
        /// </summary>
        public static readonly DependencyProperty IsZVisibileProperty = DependencyProperty.Register("IsZVisibile", typeof(bool), typeof(ResizingManipulators), new PropertyMetadata(true, OnIsZVisibleChanged));

        #region Properties

        /// <summary>
        /// Gets or sets the size of the target element.
        /// </summary>
        /// 
        /// <value>The size of the target element.</value>
        public Size3D Size
        {
            get { return (Size3D)GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }

        public double Thickness
        {
            get { return (double)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }


        public double Radius
        {
            get { return (double)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        public bool IsZVisibile
        {
            get { return (bool)GetValue(IsZVisibileProperty); }

            set { SetValue(IsZVisibileProperty, value); }
        }

        #endregion

        public event EventHandler<ValueChangeEventArgs<Size3D>> SizeChanged;

        /// <summary>
        /// Holds all three handles so a single transform binding to the Target moves them together.
        /// </summary>
        private readonly ModelVisual3D _resizing;
        private readonly ResizingManipulator _resizingX;
        private readonly ResizingManipulator _resizingY;
        private readonly ResizingManipulator _resizingZ;

        public ResizingManipulators()
        {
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

            // Binding with this control as source keeps every child's Thickness and Radius in
            // step; each child rebuilds its model when they change.
            BindingOperations.SetBinding(_resizingX, ResizingManipulator.ThicknessProperty, new Binding("Thickness") { Source = this });
            BindingOperations.SetBinding(_resizingY, ResizingManipulator.ThicknessProperty, new Binding("Thickness") { Source = this });
            BindingOperations.SetBinding(_resizingZ, ResizingManipulator.ThicknessProperty, new Binding("Thickness") { Source = this });

            BindingOperations.SetBinding(_resizingX, ResizingManipulator.RadiusProperty, new Binding("Radius") { Source = this });
            BindingOperations.SetBinding(_resizingY, ResizingManipulator.RadiusProperty, new Binding("Radius") { Source = this });
            BindingOperations.SetBinding(_resizingZ, ResizingManipulator.RadiusProperty, new Binding("Radius") { Source = this });

            _resizing = new ModelVisual3D() { Children = { _resizingX, _resizingY, _resizingZ } };
            // Handle lengths flow into Size; Size changes flow back through
            // ApplySizeToManipulators.
            _resizingX.LengthChanged += OnLengthXChanged;
            _resizingY.LengthChanged += OnLengthYChanged;
            _resizingZ.LengthChanged += OnLengthZChanged;
            // The base relay methods re-raise each child's events with this composite as sender.
            _resizingX.ManipulationStarted += OnManipulationStarted;
            _resizingY.ManipulationStarted += OnManipulationStarted;
            _resizingZ.ManipulationStarted += OnManipulationStarted;
            _resizingX.ManipulationCompleted += OnManipulationCompleted;
            _resizingY.ManipulationCompleted += OnManipulationCompleted;
            _resizingZ.ManipulationCompleted += OnManipulationCompleted;
            _resizingX.ManipulationDelta += OnManipulationDelta;
            _resizingY.ManipulationDelta += OnManipulationDelta;
            _resizingZ.ManipulationDelta += OnManipulationDelta;
            Children.Add(_resizing);
        }

        #region Public Methods

        protected override void OnTargetChanged(ModelVisual3D oldTarget, ModelVisual3D newTarget)
        {
            // The binding is recreated with the new Target as its source on every change.
            BindManipulatorsToTarget();
        }

        #endregion

        #region Private Methods

        private void SetResizingZVisible(bool visible)
        {
            _resizingZ.Visibility = visible ? Visibility.Visible : Visibility.Hidden;
        }

        private void BindManipulatorsToTarget()
        {
            // Replaces any earlier binding on the container's Transform.
            BindingOperations.SetBinding(_resizing, Visual3D.TransformProperty, new Binding("Transform") { Source = Target });
        }

        /// <summary>
        /// 将尺寸大小应用到调整器
        /// </summary>
        private void ApplySizeToManipulators()
        {
            // The tolerance check ends the feedback loop. Example: dragging X to length 0.8 sets
            // Size.X to 1.6, OnSizeChanged computes 0.8 again, finds it equal and does not
            // reassign.
            double x = Size.X / 2;
            if (!Nearly.Equals(_resizingX.Length, x, 1e-05))
            {
                _resizingX.Length = x;
            }
            if (!Nearly.Equals(_resizingY.Length, Size.Y, 1e-05))
            {
                _resizingY.Length = Size.Y;
            }
            x = Size.Z / 2;
            if (!Nearly.Equals(_resizingZ.Length, x, 1e-05))
            {
                _resizingZ.Length = x;
            }
            // Moves each handle's base down by half the height; the Z handle is moved only while
            // visible, so a hidden one keeps its last offset.
            _resizingX.Transform = new TranslateTransform3D(0, -Size.Y / 2, 0);
            _resizingY.Transform = new TranslateTransform3D(0, -Size.Y / 2, 0);
            if (IsZVisibile)
            {
                _resizingZ.Transform = new TranslateTransform3D(0, -Size.Y / 2, 0);
            }
        }

        #endregion

        #region Event Handlers

        private void OnLengthXChanged(object sender, ValueChangeEventArgs<double> args)
        {
            // X length is a half extent, so it is doubled; Y below is taken as is, and Z is
            // doubled like X.
            Size = new Size3D(args.NewValue * 2, Size.Y, Size.Z);
        }
        private void OnLengthYChanged(object sender, ValueChangeEventArgs<double> args)
        {
            Size = new Size3D(Size.X, args.NewValue, Size.Z);
        }
        private void OnLengthZChanged(object sender, ValueChangeEventArgs<double> args)
        {
            Size = new Size3D(Size.X, Size.Y, args.NewValue * 2);
        }

        private static void OnSizeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (!(obj is ResizingManipulators control))
                return;
            // Handles are updated before SizeChanged is raised with the old and new sizes.
            control.ApplySizeToManipulators();
            control.SizeChanged?.Invoke(control, new ValueChangeEventArgs<Size3D>((Size3D)e.OldValue, (Size3D)e.NewValue));
        }

        private static void OnIsZVisibleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is ResizingManipulators control)
            {
                // Called for explicit changes only, so the default true needs no call.
                control.SetResizingZVisible((bool)e.NewValue);
            }
        }


        #endregion
    }
}
