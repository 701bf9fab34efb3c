/*
 * Base for composite 3D controls that hold several child manipulators and present them as one: the
 * protected relay methods are meant to be attached to each child's manipulation events and
 * re-raise them as this object's own events. A Target dependency property is registered in the
 * static constructor; its static change callback forwards the old and new values to the virtual
 * OnTargetChanged, which derived classes override to follow the target. Per-axis default brushes
 * are held for derived classes to colour their children.
 */
namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Media3D;

    /// <summary>
    /// This is the base class for all composite 3D UI controls.
    /// </summary>
    public abstract class Manipulators : ModelVisual3D, IManipulator, IManipulators
    {
        public event EventHandler<Manipulation3DEventArgs> ManipulationStarted;

        public event EventHandler<Manipulation3DEventArgs> ManipulationCompleted;

        public event EventHandler<Manipulation3DEventArgs> ManipulationDelta;

        /// <summary>
        /// The incoming sender is ignored and this object is raised as the sender, so subscribers
        /// see the composite rather than the child that was dragged.
        /// </summary>
        protected void OnManipulationStarted(object sender, Manipulation3DEventArgs e)
        {
            ManipulationStarted?.Invoke(this, e);
        }

        protected void OnManipulationCompleted(object sender, Manipulation3DEventArgs e)
        {
            ManipulationCompleted?.Invoke(this, e);
        }

        protected void OnManipulationDelta(object sender, Manipulation3DEventArgs e)
        {
            ManipulationDelta?.Invoke(this, e);
        }

        /// <summary>
        /// Assigned in the static constructor rather than inline; the registration names the static
        /// OnTargetChanged overload as its callback.
        /// </summary>
        public static readonly DependencyProperty TargetProperty;

        #region Properties

        /// <summary>
        /// Gets or sets the target of the manipulators
        /// </summary>
        public ModelVisual3D Target
        {
            get { return (ModelVisual3D)GetValue(TargetProperty); }
            set { SetValue(TargetProperty, value); }
        }

        #endregion

        #region Constructors

        static Manipulators()
        {
            // The property is typed ModelVisual3D, so the callback always receives a ModelVisual3D
            // or null for the old and new values.
            TargetProperty = DependencyProperty.Register("Target",
                typeof(ModelVisual3D),
                typeof(Manipulators),
                new PropertyMetadata(null, OnTargetChanged));
        }

        protected Manipulators()
        {
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Does nothing here; derived classes override it to react when a different target is
        /// assigned.
        /// </summary>
        protected virtual void OnTargetChanged(ModelVisual3D oldTarget, ModelVisual3D newTarget)
        {
        }

        /// <summary>
        /// Static entry point for the property system; it casts to the owning instance and
        /// dispatches to the virtual overload.
        /// </summary>
        private static void OnTargetChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var manipulators = (Manipulators)obj;
            manipulators.OnTargetChanged(args.OldValue as ModelVisual3D, args.NewValue as ModelVisual3D);
        }
        #endregion

        /// <summary>
        /// Readonly instance fields, so each composite builds its own brush objects from these
        /// colour strings.
        /// </summary>
        protected readonly Brush DefaultBrushX = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#EB6341"));
        protected readonly Brush DefaultBrushY = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#67C255"));
        protected readonly Brush DefaultBrushZ = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#549BEB"));

        protected readonly Brush DefaultBrushUniversal = Brushes.Transparent;
    }


    public struct Plane3DProjection
    {
        /// <summary>
        /// The chained this() zero-initialises the struct first, which lets the constructor assign
        /// its auto-properties.
        /// </summary>
        public Plane3DProjection(Vector3D normal3D, Vector normal, Point3D center3D, Point center, System.Collections.Generic.IEnumerable<Point> vertices)
            : this()
        {
            Normal3D = normal3D;
            Normal = normal;
            Center3D = center3D;
            Center = center;
            Vertices = vertices;
        }

        private Vector3D Normal3D { get; set; }
        private Vector Normal { get; set; }
        private Point3D Center3D { get; set; }
        private Point Center { get; set; }
        private System.Collections.Generic.IEnumerable<Point> Vertices { get; set; }

        
    }
}
