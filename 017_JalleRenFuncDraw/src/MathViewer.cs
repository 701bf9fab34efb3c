/*
 * Shows function drawings in a view the user can pan and zoom. Mouse drags and single-touch drags
 * move the template's RootGrid by changing its Canvas.Left/Top within limits set by the position
 * checker, and they keep MathMesh.VisualBounds equal to the negated offset. The mouse wheel and
 * two-finger pinches go to ScaleFuncViewer, which may call OnFuncviewerScaled before it scales the
 * mesh. Added drawings live in FuncContainer's children, and each MathDrawing among them is also
 * registered with MathCanvas and has its OnHit hooked. The template must supply RootGrid before
 * loading, dragging or an animated translation.
 */
namespace JalleRen.FuncDraw
{
    using JalleRen.Core;
    using JalleRen.Core.Core.Exceptions;
    using JalleRen.Core.Extensions;
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using System.Collections.Generic;

    public class MathViewer : Control
    {
        #region Public Events
        public event EventHandler FuncViewDragCompleted;
        /// <summary>
        /// A public field, so assigning it replaces any earlier callback. It receives the zoom
        /// direction each time ScaleFuncViewer runs with reportEvent true.
        /// </summary>
        public Action<bool> OnFuncviewerScaled;
        #endregion

        #region Constructors

        static MathViewer()
        {
            // Makes the control take its default template by type, and that template is where the
            // required RootGrid element comes from.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MathViewer), new FrameworkPropertyMetadata(typeof(MathViewer)));
        }

        /// <summary>
        /// Initializing the FunctionViewer instance.
        /// </summary>
        public MathViewer()
        {
            // init mesh and container
            this.MathMesh = new MathMesh();
            // This Grid's Children collection is the only store of added drawings, and both
            // FunctionDrawings and FunctionDrawingChildren read from it.
            this.FuncContainer = new Grid();

            // init function text and points layer
            this.TextLayer = new TextLayer(this.MathMesh);
            // The text layer and the canvas share one MathMesh instance, so a scale or bounds
            // change on the mesh is seen by both.
            this.MathCanvas = new MathCanvas(this.MathMesh, this.TextLayer);

            // The limits are filled in only by OnLoaded, and Move relies on them when it clamps a
            // drag.
            this.Checker = new PositionChecker();
            this.Loaded += OnLoaded;
            this.MouseWheel += OnMouseWheel;
            // Manipulation must be enabled so that touch input produces the manipulation events
            // the input source below passes on.
            this.IsManipulationEnabled = true;

            // The input source sends each manipulation event on with a VirtualType, and each
            // handler below returns early when that type is LostCapture.
            var manipulation = new DeviceManipulationInputSource(this);
            manipulation.ManipulationDelta += OnManipulationDelta;
            manipulation.ManipulationStarting += OnManipulationStarting;
            manipulation.ManipulationCompleted += OnManipulationCompleted;

            // Mouse and touch both lead into the shared Down/Move/Up methods, so a drag behaves
            // the same from either device.
            MouseLeftButtonDown += this.FuncViewer_MouseLeftButtonDown;
            MouseMove += this.FuncViewer_MouseMove;
            MouseLeftButtonUp += this.FuncViewer_MouseLeftButtonUp;

            // The touch handlers follow only one touch device id at a time; see touchDeviceId.
            TouchDown += MathViewer_TouchDown;
            TouchMove += MathViewer_TouchMove;
            TouchUp += MathViewer_TouchUp;
        }
        #endregion Constructors

        #region Properties
        public IReadOnlyList<FunctionDrawing> FunctionDrawings
        {
            get
            {
                // Builds a new filtered list on every read, which is a snapshot that later changes
                // won't alter. Children that are not FunctionDrawing are left out.
                return this.FuncContainer.Children.OfType<FunctionDrawing>().ToList();
            }
        }

        public UIElementCollection FunctionDrawingChildren
        {
            get
            {
                // The live collection. Adding to it directly skips InitFuncDrawingElement, so a
                // MathDrawing added that way gets no canvas relation and no hit handler.
                return this.FuncContainer.Children;
            }
        }
        #endregion Properties

        #region public methods
        public void ResetVisualBounds()
        {
            var center = this.MathMesh.VisualBounds.Center();
            // Compares the visible centre with the board centre. Example: a board of 1000x800 and
            // a centre of (600,300) differ by (100,-100), so the view is animated by that vector.
            // When the view is already centred within Epsilon, the mesh scale is reset instead, so
            // a second call after the animation ends resets the scale.
            if (Math.Abs(center.X - this.MathMesh.BoardSize.Width / 2) > FuncContext.Epsilon || Math.Abs(center.Y - this.MathMesh.BoardSize.Height / 2) > FuncContext.Epsilon)
            {
                this.TranslateView(new Vector(center.X - this.MathMesh.BoardSize.Width / 2, center.Y - this.MathMesh.BoardSize.Height / 2));
            }
            else
            {
                this.ResetMesh();
            }
        }

        public void ResetMesh()
        {
            this.MathMesh.ResetScale();
        }

        /// <summary>
        /// Clears the function viewer.
        /// </summary>
        public void Clear()
        {
            // Each drawing is detached from a snapshot while it is still in the container, and the
            // children are cleared after that.
            this.FunctionDrawings.ForEach(x => x.Detach());

            this.FunctionDrawingChildren.Clear();
            this.MathCanvas.RemoveAllCrossPoints();
        }

        public void RemoveFunc(FunctionDrawing drawing)
        {
            // A null drawing, or one not in the container, is ignored without an error.
            if (drawing == null)
            {
                return;
            }

            if (!this.FunctionDrawingChildren.Contains(drawing))
            {
                return;
            }

            drawing.Detach();
            this.FunctionDrawingChildren.Remove(drawing);

            // Only a MathDrawing has cross points on the canvas. It is wrapped in a one-element
            // list because the removal method takes a list.
            if (drawing is MathDrawing m)
            {
                this.MathCanvas.RemoveCrossPointsByMaths(new List<MathDrawing>() { m });
            }
        }

        #region Add one function
        /// <summary>
        /// Add a new function.
        /// </summary>
        /// <param name="math">The function to be added.</param>
        public void AddFunc(FunctionDrawing math)
        {
            if (math == null)
            {
                return;
            }

            // Passing Count as the index makes Insert append the drawing at the end.
            this.InsertFuncIntoMathCanvas(this.FunctionDrawingChildren.Count, math);
        }

        public void AddRichFunc(MathDrawing func)
        {
            if (func == null)
            {
                return;
            }

            this.InsertFuncAt(this.FunctionDrawingChildren.Count, func);
        }

        public void AddRichFuncAt(int index, MathDrawing richFunc)
        {
            if (richFunc == null)
            {
                return;
            }

            // An index equal to the count appends, and a larger one throws. The count includes
            // only FunctionDrawing children, while the insert index applies to all children of the
            // container.
            if (this.FunctionDrawings.Count < index)
            {
                throw new ArgumentOutOfRangeException("index out of range");
            }

            if (!this.InsertFuncAt(index, richFunc))
            {
                throw new InvalidOperationException("can not insert function");
            }
        }

        /// <summary>
        /// Add a new function at specified position.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="func">The function to be added.</param>
        public void AddFuncAt(int index, FunctionDrawing func)
        {
            if (func == null)
            {
                // Unlike AddFunc, a null drawing throws here instead of being ignored.
                throw new ArgumentNullException("function can not be null");
            }

            if (this.FunctionDrawings.Count < index)
            {
                throw new ArgumentOutOfRangeException("index out of range");
            }

            if (!this.InsertFuncIntoMathCanvas(index, func))
            {
                throw new InvalidOperationException("can not insert function");
            }
        }

        /// <summary>
        /// Add a new function with animation effect.
        /// </summary>
        /// <param name="func">The function to be added.</param>
        public void AddFuncWithAnimation(FunctionDrawing func)
        {
            if (func == null)
            {
                return;
            }

            // Appends without an index check, wires the drawing like the other add paths, and then
            // uses the drawing's own animated show instead of Show.
            this.FunctionDrawingChildren.Add(func);

            this.InitFuncDrawingElement(func);
            func.ShowWithAnimation();
        }
        #endregion Add one function

        #region Get one function
        /// <summary>
        /// Gets function with given ID.
        /// </summary>
        /// <param name="id">The ID of the function.</param>
        /// <returns>The function with given id.</returns>
        public FunctionDrawing GetFuncFromId(string id)
        {
            // A linear search over a fresh snapshot. It returns null when no ID matches, and
            // calling Equals throws if a drawing's ID is null.
            return this.FunctionDrawings.FirstOrDefault(x => x.ID.Equals(id));
        }
        #endregion Get one function
        #endregion public methods

        #region internal methods

        /// <summary>
        /// Public zoom entry with the default step of 2, and it always reports through
        /// OnFuncviewerScaled.
        /// </summary>
        public void ScaleViewer(bool scale)
        {
            this.ScaleFuncViewer(scale, reportEvent: true);
        }

        #endregion internal methods

        #region Private Events

        private void OnManipulationStarting(object o, DeviceManipulationStartingEventArgs elementManipulationStartingEventArgs)
        {
            if (elementManipulationStartingEventArgs.VirtualType == VirtualDeviceType.LostCapture)
            {
                return;
            }

            var e = elementManipulationStartingEventArgs.OriginEventArgs;
            // Using this control as the container makes manipulation coordinates relative to the
            // viewer. Mode All allows scaling, which OnManipulationDelta needs.
            e.ManipulationContainer = this;
            e.Mode = ManipulationModes.All;
            e.Handled = true;
        }

        /// <summary>
        /// The cumulative pinch expansion length at the last zoom step. Each new step is measured
        /// against this value, not against zero.
        /// </summary>
        private double _LastCumulativeLength;

        private void OnManipulationDelta(object o, DeviceManipulationDeltaEventArgs elementManipulationDeltaEventArgs)
        {
            if (elementManipulationDeltaEventArgs.VirtualType == VirtualDeviceType.LostCapture)
            {
                return;
            }

            var e = elementManipulationDeltaEventArgs.OriginEventArgs;
            // Zooms only with more than one finger and only after the expansion has moved more
            // than 0.8 from the last step. Example: with a last value of 0 and a cumulative value
            // of 1.0, one step runs and the last value becomes 1.0; nothing more happens until the
            // value passes 1.8 or drops below 0.2. One-finger moves are left to the touch drag
            // path.
            if (Math.Abs(e.CumulativeManipulation.Expansion.Length - _LastCumulativeLength) > .8 && e.Manipulators.Count() > 1)
            {
                _LastCumulativeLength = e.CumulativeManipulation.Expansion.Length;
                // The direction comes from this event's X scale, where above 1 zooms in. The step
                // of 1 is half the wheel's default of 2, and the callback is raised.
                this.ScaleFuncViewer(e.DeltaManipulation.Scale.X > 1, 1);
            }

            e.Handled = true;
        }

        private void OnManipulationCompleted(object o, DeviceManipulationCompletedEventArgs elementManipulationCompletedEventArgs)
        {
            if (elementManipulationCompletedEventArgs.VirtualType == VirtualDeviceType.LostCapture)
            {
                return;
            }

            var e = elementManipulationCompletedEventArgs.OriginEventArgs;
            // Only marks the event handled so it doesn't go further.
            e.Handled = true;
        }

        private void FuncViewer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Down(e.GetPosition(this));
        }

        /// <summary>
        /// Id of the touch that is driving the drag, or null when there is none. While it is set,
        /// other fingers can't restart the drag.
        /// </summary>
        private int? touchDeviceId = null;

        private void MathViewer_TouchDown(object sender, TouchEventArgs e)
        {
            // Only the first touch starts a drag. Later touches are ignored until the tracked one
            // is released.
            if (!(this.touchDeviceId.HasValue))
            {
                this.touchDeviceId = e.TouchDevice.Id;
                this.Down(e.GetTouchPoint(this).Position);
            }
        }

        private void Down(Point downPoint)
        {
            this.isDragMoving = true;
            this.dragStartPoint = downPoint;
            // Capturing the mouse keeps move and up events coming to this control when the pointer
            // leaves its bounds. The touch path captures the mouse as well.
            this.CaptureMouse();
        }

        private void FuncViewer_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves only while the left button is held. Move also checks isDragMoving.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.Move(e.GetPosition(this));
            }
        }

        private void MathViewer_TouchMove(object sender, TouchEventArgs e)
        {
            // Comparing with a null int? gives false, so moves from untracked touches are ignored.
            if (e.TouchDevice.Id == this.touchDeviceId)
            {
                this.Move(e.GetTouchPoint(this).Position);
            }
        }

        /// <summary>
        /// The last point Move used. It is updated on each move so every call applies only the step
        /// since the previous one.
        /// </summary>
        private Point dragStartPoint;

        /// <summary>
        /// Set by Down and cleared by Up. It guards Move against moves that happen without a press.
        /// </summary>
        private bool isDragMoving = false;

        private void Move(Point movedPoint)
        {
            if (this.isDragMoving)
            {
                Point dragEndPoint = movedPoint;
                Vector dragDistanceVector = dragEndPoint - this.dragStartPoint;
                this.dragStartPoint = dragEndPoint;
                // Reads the current offset back from the grid instead of caching it, so positions
                // set by OnLoaded or by an animation are picked up. Example: Left -200 with a drag
                // of +15 gives -185 before clamping.
                var gridPos = new Point(double.Parse(this._RootGrid.GetValue(Canvas.LeftProperty).ToString()),
                double.Parse(this._RootGrid.GetValue(Canvas.TopProperty).ToString()));
                var leftProperty = gridPos.X + dragDistanceVector.X;
                var topPropery = gridPos.Y + dragDistanceVector.Y;
                // The checker may change the target, and the clamped point is what gets written
                // and used for the bounds.
                var point = this.Checker.GetValidatedPosition(leftProperty, topPropery);
                this._RootGrid.SetValue(Canvas.LeftProperty, point.X);
                this._RootGrid.SetValue(Canvas.TopProperty, point.Y);
                // The visible region starts at the negated grid offset. A grid at Left -185 shows
                // content from x = 185, with the control's actual size.
                this.MathMesh.VisualBounds = new Rect(-point.X,
                -point.Y,
                this.ActualWidth,
                this.ActualHeight);
            }
        }

        private void FuncViewer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A mouse release ends any drag, including one started by touch.
            this.Up();
        }

        private void MathViewer_TouchUp(object sender, TouchEventArgs e)
        {
            if (e.TouchDevice.Id == this.touchDeviceId)
            {
                // Clearing the id lets the next touch start a new drag.
                this.touchDeviceId = null;
                this.Up();
            }
        }

        private void Up()
        {
            this.isDragMoving = false;
            // Clears the drag flag and releases the capture taken in Down.
            this.ReleaseMouseCapture();
        }

        /// <summary>
        /// Handles the mouse wheel event.
        /// </summary>
        /// <param name="o">The sender.</param>
        /// <param name="e">The <see cref="MouseWheelEventArgs"/> instance containing the event data.</param>
        private void OnMouseWheel(object o, MouseWheelEventArgs e)
        {
            //ctrl + mouseWheel do not  trigger this
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                // Returns without marking the event handled, so Ctrl+wheel is left to other
                // handlers.
                return;
            }

            // A wheel event within 100 ms of the one before still zooms but doesn't raise the
            // callback, so a fast scroll reports only at its start. Example: events at 1000, 1050
            // and 1120 report only once, at 1000; an event at 1300 reports again. A value of -1
            // means no wheel event has happened yet.
            if (this._Timestamp != -1 && e.Timestamp - this._Timestamp < 100)
            {
                this._Timestamp = e.Timestamp;

                this.ScaleFuncViewer(e.Delta > 0, reportEvent: false);
            }
            else
            {
                this._Timestamp = e.Timestamp;

                this.ScaleFuncViewer(e.Delta > 0);
            }

            // Marked handled so that a parent doesn't also scroll.
            e.Handled = true;
        }

        /// <summary>
        /// Scales the function viewer.
        /// </summary>
        /// <param name="scale">if set to <c>true</c> [scale].scale bigger</param>
        private void ScaleFuncViewer(bool scale, double step = 2, bool reportEvent = true)
        {
            if (reportEvent)
            {
                // The callback runs before the mesh is scaled, so handlers see the mesh as it was
                // before the zoom.
                this.OnFuncviewerScaled?.Invoke(scale);
            }

            // The step is 2 for the wheel and for ScaleViewer, and 1 for pinch. MathMesh decides
            // how large a step is.
            this.MathMesh.Scale(scale, step);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Positions the grid only while the bounds are still empty, so a later Loaded event
            // keeps the current view.
            if (this.MathMesh.VisualBounds == new Rect(0, 0, 0, 0))
            {
                if (this._RootGrid == null)
                {
                    // Forces the template in if it isn't applied yet. OnApplyTemplate throws when
                    // RootGrid is missing.
                    this.ApplyTemplate();
                }

                if (this._RootGrid != null)
                {
                    // Centres RootGrid behind the viewer. Example: a 4000x4000 grid and an 800x600
                    // viewer give l = 1600 and t = 1700, so the grid goes to (-1600,-1700) and the
                    // bounds become (1600,1700,800,600).
                    var l = (this._RootGrid.Width / 2) - (this.ActualWidth / 2);
                    var t = (this._RootGrid.Height / 2) - (this.ActualHeight / 2);
                    // With the numbers above, the left range runs from -3600 to 400, one grid
                    // width around the start position. The limits are passed in the order max,
                    // min, max, min.
                    var leftMax = -l + (this._RootGrid.Width / 2);
                    var leftMin = -l - (this._RootGrid.Width / 2);
                    var topMax = -t + (this._RootGrid.Width / 2);
                    var topMin = -t - (this._RootGrid.Width / 2);
                    this.Checker.SetPosition(leftMax, leftMin, topMax, topMin);

                    this._RootGrid.SetValue(Canvas.LeftProperty, -l);
                    this._RootGrid.SetValue(Canvas.TopProperty, -t);

                    this.MathMesh.VisualBounds = new Rect(l, t,
                    this.ActualWidth, this.ActualHeight);
                }
            }
        }

        private void SetVisualBoundsInner(Rect bounds)
        {
            if (this._RootGrid == null)
            {
                this.ApplyTemplate();
            }

            this._RootGrid.SetValue(Canvas.LeftProperty, -bounds.X);
            this._RootGrid.SetValue(Canvas.TopProperty, -bounds.Y);
            this.MathMesh.VisualBounds = bounds;
        }


        #region main logic
        /// <summary>
        /// Inserts the FunctionDrawing into the canvas.
        /// </summary>
        /// <param name="index">The index at which the function is to be inserted.</param>
        /// <param name="math">The function to be inserted.</param>
        private bool InsertFuncIntoMathCanvas(int index, FunctionDrawing math)
        {
            // The drawing goes into the container before it is wired and shown.
            this.FunctionDrawingChildren.Insert(index, math);

            this.InitFuncDrawingElement(math);
            math.Show();
            return true;
        }

        private void MathDrawing_OnHit(object sender, RoutedEventArgs e)
        {
            // A hit from a drawing that shows cross points toggles its cross points on the canvas.
            // A hit from any other MathDrawing closes all cross points, and other senders are
            // ignored.
            if (!(sender is MathDrawing math))
                return;

            if (math.IsShowCrossPoint)
            {
                this.MathCanvas.SwitchCorssCakeShow(math);
            }
            else
            {
                this.MathCanvas.CloseAllCrossPoints();
            }
        }

        /// <summary>
        /// Insert the drawing into a new position.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="func">The function.</param>
        private bool InsertFuncAt(int index, MathDrawing func)
        {
            return this.InsertFuncIntoMathCanvas(index, func);
        }

        /// <summary>
        /// Removes the math drawing.
        /// </summary>
        /// <param name="math">The function drawing to be removed.</param>
        private void RemoveMathDrawing(FunctionDrawing math)
        {
            if (this.FunctionDrawingChildren.Contains(math))
            {
                math.Detach();
                this.FunctionDrawingChildren.Remove(math);
            }
        }

        private void VerifySaveInfoWhenAnimation()
        {
            if (this._IsAnimation)
            {
                this._Storyboard.Stop();
                var l = double.Parse(this._RootGrid.GetValue(Canvas.LeftProperty).ToString());
                var t = double.Parse(this._RootGrid.GetValue(Canvas.TopProperty).ToString());

                this._RootGrid.SetValue(Canvas.LeftProperty, l + this._AnimationVector.X);
                this._RootGrid.SetValue(Canvas.TopProperty, t + this._AnimationVector.Y);

                this.MathMesh.VisualBounds
                = new Rect(this.MathMesh.VisualBounds.Location - this._AnimationVector, this.MathMesh.VisualBounds.Size);
                this._IsAnimation = false;
            }
        }

        private void InitFuncDrawingElement(FunctionDrawing math)
        {
            // Only a MathDrawing gets the canvas relation and the hit handler; a plain
            // FunctionDrawing is just inserted and shown. The handler is added on every call, so
            // inserting the same MathDrawing twice subscribes it twice.
            if (math is MathDrawing func)
            {
                this.MathCanvas.AddRelationMathDrawing(func);

                func.OnHit += this.MathDrawing_OnHit;
            }
        }

        private void DisposeMathDrawingElement(FunctionDrawing math)
        {
            if (math is MathDrawing func)
            {
                func.OnHit -= this.MathDrawing_OnHit;
            }
        }


        #endregion main logic

        #region Animation

        /// <summary>
        /// Translates the view of Function depiction.
        /// </summary>
        /// <param name="vector">The vector.</param>
        private void TranslateView(Vector vector)
        {
            // A request made while a translation is running is dropped. The flag is cleared only
            // in Completed, 600 ms later.
            if (this._IsAnimation)
            {
                return;
            }

            this._IsAnimation = true;
            this._AnimationVector = vector;
            // The arrow is hidden for the whole animation and shown again in Completed.
            this.MathMesh.HideArrow();

            var ease = new ExponentialEase() { EasingMode = EasingMode.EaseOut };
            var duration = new Duration(TimeSpan.FromMilliseconds(600));

            // The animations start from the current offsets, which are read back from the grid.
            var oldLeft = double.Parse(this._RootGrid.GetValue(Canvas.LeftProperty).ToString());
            var oldTop = double.Parse(this._RootGrid.GetValue(Canvas.TopProperty).ToString());

            this._Storyboard = new Storyboard();
            var leftTranslation = new DoubleAnimation();
            leftTranslation.Duration = duration;
            leftTranslation.EasingFunction = ease;
            leftTranslation.From = oldLeft;
            // Moves the grid by the vector. Example: from ResetVisualBounds, a vector of
            // (100,-100) takes Left from -1600 to -1500, and the bounds X from 1600 to 1500.
            leftTranslation.To = oldLeft + vector.X;

            Storyboard.SetTarget(leftTranslation, this._RootGrid);
            Storyboard.SetTargetProperty(leftTranslation, new PropertyPath("(Canvas.Left)"));
            this._Storyboard.Children.Add(leftTranslation);

            var topTranslation = new DoubleAnimation();
            topTranslation.Duration = duration;
            topTranslation.EasingFunction = ease;
            topTranslation.From = oldTop;
            topTranslation.To = oldTop + vector.Y;

            Storyboard.SetTarget(topTranslation, this._RootGrid);
            Storyboard.SetTargetProperty(topTranslation, new PropertyPath("(Canvas.Top)"));
            this._Storyboard.Children.Add(topTranslation);

            this._Storyboard.Children.Add(leftTranslation);
            this._Storyboard.Children.Add(topTranslation);

            this._Storyboard.Completed += (object sender, EventArgs args) =>
            {
                // Setting the animations to null drops the values they hold. Without this, the
                // final animated values would keep overriding the SetValue calls below.
                this._RootGrid.BeginAnimation(Canvas.LeftProperty, null);
                this._RootGrid.BeginAnimation(Canvas.TopProperty, null);

                this._RootGrid.SetValue(Canvas.LeftProperty, oldLeft + vector.X);
                this._RootGrid.SetValue(Canvas.TopProperty, oldTop + vector.Y);
                this.MathMesh.ShowArrow();

                // The bounds are updated only when the animation ends, so during it they still
                // describe the old position.
                this.MathMesh.VisualBounds
                = new Rect(this.MathMesh.VisualBounds.Location - vector, this.MathMesh.VisualBounds.Size);
                this._IsAnimation = false;
            };
            this._Storyboard.Begin();
        }
        #endregion Animation

        #endregion Private Events
        #region Override

        /// <summary>
        /// Time of the previous wheel event, used by OnMouseWheel to group fast scrolling. It stays
        /// -1 until the first wheel event.
        /// </summary>
        private int _Timestamp = -1;
        /// <summary>
        /// Vector of the current translation, set by TranslateView.
        /// </summary>
        private Vector _AnimationVector = new Vector(0, 0);
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template must contain a Grid named RootGrid. Otherwise this throws, and the
            // error also comes out of the ApplyTemplate call in OnLoaded.
            this._RootGrid = this.Template.FindName("RootGrid", this) as Grid;
            if (this._RootGrid == null)
            {
                throw new InvalidOperationException("RootGrid can not be null");
            }
        }

        /// <summary>
        /// The element that is moved through Canvas.Left/Top to pan the view. Its offset is the
        /// negated origin of VisualBounds.
        /// </summary>
        private Grid _RootGrid;
        public MathMesh MathMesh { get; set; }

        public Grid FuncContainer { get; set; }

        public MathCanvas MathCanvas { get; set; }

        public TextLayer TextLayer { get; set; }

        /// <summary>
        /// Holds the drag limits set in OnLoaded and clamps every drag target in Move.
        /// </summary>
        private PositionChecker Checker { get; set; }

        /// <summary>
        /// True from the start of TranslateView until its storyboard completes, and it blocks
        /// overlapping translations.
        /// </summary>
        private bool _IsAnimation;

        /// <summary>
        /// The storyboard of the most recent translation.
        /// </summary>
        private Storyboard _Storyboard;

        #endregion Override
    }
}
