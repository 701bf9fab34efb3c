/*
 * Base container visual that groups several manipulators around a Target model and presents them
 * as one. The protected handlers have the (object, args) event signature, so they can be attached
 * directly to child manipulators' events. They re-raise those events from the container. Target
 * changes pass through a static callback to a virtual hook that does nothing by default. Fixed
 * brushes are provided for the per-axis handles.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    /// <summary>
    /// 操作器
    /// </summary>
    public abstract class Manipulators : ModelVisual3D, IManipulator, IManipulators
    {
        /// <summary>
        /// 目标属性
        /// </summary>
        public static readonly DependencyProperty TargetProperty =
            DependencyProperty.Register
            (
                "Target",
                typeof(ModelVisual3D),
                typeof(Manipulators),
                new PropertyMetadata(null, OnTargetChanged)
            );

        /// <summary>
        /// 目标
        /// </summary>
        public ModelVisual3D Target
        {
            // Changes run OnTargetChanged with the old and new model, so subclasses can detach
            // from the previous target and attach to the new one.
            get => (ModelVisual3D) GetValue(TargetProperty);
            set => SetValue(TargetProperty, value);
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
        /// 拖动操作
        /// </summary>
        public event EventHandler<Manipulation3DEventArgs> ManipulationDelta;
        /// <summary>
        /// 操作开始
        /// </summary>
        protected void OnManipulationStarted(object sender, Manipulation3DEventArgs e)
        {
            // The child sender is dropped and this container becomes the sender, so subscribers
            // see one source. The arguments pass through unchanged.
            ManipulationStarted?.Invoke(this, e);
        }
        /// <summary>
        /// 操作完成
        /// </summary>
        protected void OnManipulationCompleted(object sender, Manipulation3DEventArgs e)
        {
            ManipulationCompleted?.Invoke(this, e);
        }
        /// <summary>
        /// 拖动操作
        /// </summary>
        protected void OnManipulationDelta(object sender, Manipulation3DEventArgs e)
        {
            ManipulationDelta?.Invoke(this, e);
        }

        /// <summary>
        /// 默认背景色
        /// </summary>
        protected readonly Brush DefaultBrushX
            = new SolidColorBrush((Color) ColorConverter.ConvertFromString("#EB6341"));
        /// <summary>
        /// These are readonly instance fields, so every container creates its own brush objects,
        /// one per axis.
        /// </summary>
        protected readonly Brush DefaultBrushY
            = new SolidColorBrush((Color) ColorConverter.ConvertFromString("#67C255"));
        protected readonly Brush DefaultBrushZ
            = new SolidColorBrush((Color) ColorConverter.ConvertFromString("#549BEB"));
        /// <summary>
        /// The universal handle uses a transparent brush and has no visible color of its own.
        /// </summary>
        protected readonly Brush DefaultBrushUniversal
            = Brushes.Transparent;
        /// <summary>
        /// 目标属性改变时触发
        /// </summary>
        protected virtual void OnTargetChanged(ModelVisual3D oldTarget, ModelVisual3D newTarget)
        {
        }
        /// <summary>
        /// The property is registered as ModelVisual3D, so the as-casts yield either the model or
        /// null. A cleared Target reaches the hook as a null newTarget.
        /// </summary>
        private static void OnTargetChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ((Manipulators) obj).OnTargetChanged(args.OldValue as ModelVisual3D,
                args.NewValue as ModelVisual3D);
        }
    }
}
