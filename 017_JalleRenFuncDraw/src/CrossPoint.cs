/*
 * A Thumb-based round marker, 14 pixels across, placed on a Canvas by its center. Setting Position
 * raises OnPositionChanged with the old and new values and then moves the element. SwitchState
 * raises the bubbling state event, stores IsActive and repaints with the matching brush. The
 * marker starts collapsed, so its owner decides when it is shown.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace JalleRen.FuncDraw
{
    public class CrossPoint : Thumb
    {

        public static readonly RoutedEvent OnStateChangedEvent = EventManager.RegisterRoutedEvent(
            "OnStateChangedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CrossPoint));


        /// <summary>
        /// Brushes shared by all markers, one for the inactive state and one for the active state.
        /// </summary>
        private static Brush NormalBrush = BrushBuilder.GetOrCreate("#36415a");
        private static Brush ActiveBrush = BrushBuilder.GetOrCreate("#30C361");


        private Brush _drawingBrush = NormalBrush;

        private const double Size = 14;

        public bool IsActive;


        public event ValueChangedEventHandler<Point> OnPositionChanged;


        /// <summary>
        /// CLR wrapper over the bubbling routed event registered above.
        /// </summary>
        public event RoutedEventHandler OnCrossCakeStateChanged
        {
            add => this.AddHandler(OnStateChangedEvent, value);
            remove => this.RemoveHandler(OnStateChangedEvent, value);
        }


        public CrossPoint()
        {
            this.Cursor = Cursors.Hand;
            this.Width = Size;
            this.Height = Size;
            // With the default Position of (0, 0), this places the element at (-7, -7).
            this.UpdatePosition();
            this.DefaultStyleKey = typeof(CrossPoint);
            // The marker stays hidden until its owner makes it visible.
            this.Visibility = Visibility.Collapsed;
        }

        private Point _position;
        public Point Position
        {
            get => this._position;
            set
            {
                if (this._position.Equals(value))
                {
                    return;
                }
                // Handlers run before the field changes, so Position still returns the old value
                // inside them.
                this.OnPositionChanged?.Invoke(this, new ValueChangeEventArgs<Point>(this._position, value));
                this._position = value;
                this.UpdatePosition();
            }
        }

        private void UpdatePosition()
        {
            // Centers the element on Position: Position (100, 50) gives Left 93 and Top 43.
            this.SetValue(Canvas.LeftProperty, this._position.X - this.Width / 2);
            this.SetValue(Canvas.TopProperty, this._position.Y - this.Height / 2);
        }



        public void SwitchState(bool isActive)
        {
            // The event is raised before IsActive changes, so handlers still read the previous
            // state.
            this.RaiseEvent(new RoutedEventArgs(OnStateChangedEvent));
            this.IsActive = isActive;

            this._drawingBrush = isActive ? ActiveBrush : NormalBrush;
            this.InvalidateVisual();
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            const double strokeThickness = 7;
            // A radius of 7 centered at (7, 7) fills the whole 14 by 14 element.
            var centerP = new Point(strokeThickness, strokeThickness);
            drawingContext.DrawEllipse(this._drawingBrush, null, centerP, strokeThickness, strokeThickness);

        }


        public override string ToString()
        {
            return this.GetType().ToString() + "  " + this.Position.ToString();
        }
    }
}
