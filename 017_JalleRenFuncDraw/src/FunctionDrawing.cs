/*
 * Draws one function's curve as a WPF InkPresenter element on a MathMesh board. The constructor
 * parses the formula. InitPoints then samples it in pixel space by recursive subdivision
 * (CalculatePoints then CalcPointsBySegments), keeps the ordered points in AllPoints, and turns
 * them into frozen geometry made of open figures that break at board re-entries and
 * discontinuities. OnRender draws that geometry only after Show or Redraw has set NeedShow, and
 * ShowWithAnimation first traces the visible points as ink strokes on a timer before calling Show.
 * Mouse enter and leave toggle IsActived, which changes the line weight and raises a bubbling
 * ActiveChanged event, and each mesh scale change triggers Redraw until Detach unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows.Documents;

namespace JalleRen.FuncDraw
{
    public class FunctionDrawing : InkPresenter
    {


        /// <summary>
        /// Pixel-space sample points in increasing x order, rebuilt by InitPoints and read by
        /// GenerateGeometry, GetVisualPoints and IsOutofView.
        /// </summary>
        internal List<Point> AllPoints { get; private set; }= new List<Point>();

        /// <summary>
        /// Pen thickness used by OnRender; the IsActived callback switches it between
        /// FuncContext.ActiveLineWeight and FuncContext.LineWeight.
        /// </summary>
        private double _lineWeight = FuncContext.LineWeight;
        /// <summary>
        /// Running extent of on-board points, seeded as a 1×1 rectangle at the board centre and
        /// grown by GenerateBounds.
        /// </summary>
        private Rect _bounds;

        private Brush _hightlightBrush = FuncContext.HigthlightBrush;
        /// <summary>
        /// Stays false until Show or Redraw runs, so OnRender draws no curve before that.
        /// </summary>
        protected bool NeedShow;
        /// <summary>
        /// Brush actually given to the pen in OnRender; the NormalBrush and HightlightBrush setters
        /// update it only when the active state matches.
        /// </summary>
        private Brush _drawingBrush;
        private Brush _normalBrush = FuncContext.NormalBrush;
        /// <summary>
        /// Frozen geometry built from AllPoints by InitPoints and drawn by OnRender.
        /// </summary>
        protected Geometry FuncPathGeometry;

        public Brush NormalBrush
        {
            get { return _normalBrush; }
            // A new normal brush shows at once only while inactive; while active only the field
            // changes.
            set
            {
                _normalBrush = value;
                if (!IsActived)
                {
                    _drawingBrush = _normalBrush;
                    InvalidateVisual();
                }
            }
        }

        public Brush HightlightBrush
        {
            get { return _hightlightBrush; }
            set
            {
                // Mirror of NormalBrush: applied immediately only while the drawing is active.
                _hightlightBrush = value;
                if (IsActived)
                {
                    _drawingBrush = _hightlightBrush;
                    InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// 数学表达式
        /// </summary>
        public ExpressionCreator Expression { get; }

        /// <summary>
        /// 函数的计算方法
        /// </summary>
        public string FuncString { get; private set; }

        /// <summary>
        /// 数学坐标系
        /// </summary>
        public MathMesh Mesh { get; private set; }


        /// <summary>
        /// 是否正在动画
        /// </summary>
        public bool InAnimation { get; private set; }

        protected Size BoardSize { get; private set; }

        protected Size BoardHalfSize
        {
            // Half of BoardSize, used as the point where _bounds starts.
            get { return new Size(BoardSize.Width / 2, BoardSize.Height / 2); }
        }

        /// <summary>
        /// 状态改变事件
        /// </summary>
        public static readonly RoutedEvent ActiveChangedEvent =
            EventManager.RegisterRoutedEvent("ActiveChangedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler),
                typeof(FunctionDrawing));

        /// <summary>
        /// CLR wrapper for ActiveChangedEvent, which bubbles, so ancestor elements can handle it
        /// too.
        /// </summary>
        public event RoutedEventHandler ActiveChanged
        {
            add { AddHandler(ActiveChangedEvent, value); }
            remove { RemoveHandler(ActiveChangedEvent, value); }
        }

        /// <summary>
        /// 是否激活
        /// </summary>
        public static readonly DependencyProperty IsActivedProperty = DependencyProperty.Register(
            "IsActived", typeof(bool), typeof(FunctionDrawing),
            new PropertyMetadata(default(bool), PropertyChangedCallback));

        /// <summary>
        /// Runs when IsActived changes: picks the line weight for the new state, requests a
        /// re-render and raises ActiveChanged from this element.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            var c = dependencyObject as FunctionDrawing;
            if (c != null)
            {
                if ((bool) e.NewValue)
                {
                    c._lineWeight = FuncContext.ActiveLineWeight;
                }
                else
                {
                    c._lineWeight = FuncContext.LineWeight;
                }
                c.InvalidateVisual();
                c.RaiseEvent(new RoutedEventArgs(ActiveChangedEvent));
            }
        }

        public bool IsActived
        {
            get { return (bool)GetValue(IsActivedProperty); }
            set
            {
                // Skips SetValue when the value is unchanged, so neither the callback nor
                // ActiveChanged runs.
                if (value == IsActived)
                {
                    return;
                }
                SetValue(IsActivedProperty, value);
            }
        }
        /// <summary>
        /// Throws ArgumentException when no expression is built or it yields no Func, so a
        /// constructed drawing always has a parsed expression and a delegate.
        /// </summary>
        public FunctionDrawing(string funcString, MathMesh mesh)
        {
            var e = ExpressionCreator.Build(funcString);
            if (e == null)
            {
                throw new ArgumentException("传入的公式字符串不合法：" + funcString);
            }
            var funcMethod = e.Func;
            if (funcMethod == null)
            {
                throw new ArgumentException("无法解析公式字符串：" + funcString);
            }

            // Expression must be set before InitFunc, because InitFunc builds the geometry and
            // GenerateGeometry reads Expression.Func and Expression.DerivativeFunc.
            Expression = e;
            FuncString = funcString;
            InitFunc(funcMethod, mesh);
        }

        /// <summary>
        /// 初始化函数图形
        /// </summary>
        /// <param name="func"></param>
        /// <param name="mesh"></param>
        private void InitFunc(Func<double, double> func, MathMesh mesh)
        {
            SnapsToDevicePixels = true;
            // Mesh and BoardSize are set first because the sampling below evaluates through Mesh
            // and clips against BoardSize.
            Mesh = mesh;
            BoardSize = mesh.BoardSize;
            _bounds = new Rect(
                new Point(BoardHalfSize.Width, BoardHalfSize.Height),
                new Size(1, 1));

            // Every Mesh.FunctionX call during sampling reads Func, so it must be assigned before
            // InitPoints.
            Func = func;
            InitPoints();
            // From here the mesh holds a handler on this drawing; Detach removes it and stops
            // scale-driven redraws.
            mesh.GraduationTagScaleChanged += OnGraduationTagScaleChanged;

            _drawingBrush = NormalBrush;
            // Freezing acts on the NormalBrush object itself, so later changes must assign a new
            // brush rather than modify this one.
            if (_drawingBrush.CanFreeze)
            {
                _drawingBrush.Freeze();
            }

            //添加鼠标进入和离开事件
            MouseEnter += (sender, args) =>
            {
                // Hovering activates and leaving deactivates; HitTestCore blocks both while the
                // element is disabled.
                IsActived = true;
            };

            MouseLeave += (sender, args) =>
            {
                IsActived = false;
            };

            Cursor = Cursors.Hand;

        }

        /// <summary>
        /// 重新绘图
        /// </summary>
        public virtual void Redraw()
        {
            // Recomputes points and geometry for the current mesh scale, then makes the curve
            // visible and requests a render.
            InitPoints();
            NeedShow = true;
            InvalidateVisual();
        }

        internal void Show()
        {
            NeedShow = true;
            InvalidateVisual();
        }

        internal void ShowWithAnimation()
        {
            // The animation works on a snapshot of the points near the visible area, taken once at
            // the start.
            var points = GetVisualPoints();
            Strokes.Clear();
            var timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(FuncContext.AnimationInterval);
            // Index of the first point of the next chunk of 40.
            var current = 0;
            timer.Tick += (sender, args) =>
            {
                var stylusPointCollection = new StylusPointCollection();
                // Each tick adds the next 40 points as a separate stroke. Example with 100 points:
                // ticks one and two draw indices 0–39 and 40–79; on tick three the loop reaches i
                // = 100, stops the timer, clears the ink and calls Show, so the last partial chunk
                // appears only through the geometry. With no points the first tick ends the
                // animation at once.
                for (int i = current; i < current + 40; i++)
                {
                    if (i > points.Count - 1)
                    {
                        InAnimation = false;
                        timer.Stop();
                        Strokes.Clear();
                        Show();
                        return;
                    }
                    // Points more than 50 px above or below the visible bounds are left out of the
                    // ink.
                    if (points[i].Y > Mesh.VisualBounds.Top - 50)
                    {
                        if (points[i].Y < Mesh.VisualBounds.Bottom + 50)
                        {
                            stylusPointCollection.Add(new StylusPoint(points[i].X, points[i].Y));
                        }
                    }
                }
                if (stylusPointCollection.Any())
                {
                    Strokes.Add(new Stroke(stylusPointCollection,
                        new DrawingAttributes()
                        {
                            Width = 4,
                            Height = 4,
                            Color = FuncContext.AnimationColor,
                            FitToCurve = true
                        }));
                }

                current += 40;
            };
            timer.Start();
            // Set after Start; the tick handler clears it when the animation ends.
            InAnimation = true;
        }

        /// <summary>
        /// Builds one black stroke from consecutive point pairs whose Y values both lie strictly
        /// inside the board height; each kept pair adds both points, so a point shared by two kept
        /// pairs appears twice.
        /// </summary>
        protected virtual void RenderInAnimation()
        {
            Strokes.Clear();
            var points = GetVisualPoints();
            var stylusPointCollection = new StylusPointCollection();
            for (int i = 0; i < points.Count - 2; i++)
            {
                if (points[i].Y > 0 && points[i].Y < BoardSize.Height)
                {
                    if (points[i + 1].Y > 0 && points[i + 1].Y < BoardSize.Height)
                    {
                        stylusPointCollection.Add(new StylusPoint(points[i].X, points[i].Y));
                        stylusPointCollection.Add(new StylusPoint(points[i + 1].X, points[i + 1].Y));
                    }
                }
            }
            Strokes.Add(new Stroke(stylusPointCollection,
                new DrawingAttributes()
                {
                    Width = 4,
                    Height = 4,
                    Color = Colors.Black,
                    FitToCurve = true
                }));
        }

        /// <summary>
        /// Counts as out of view when fewer than 30 sampled points fall inside Mesh.VisualBounds.
        /// </summary>
        internal virtual bool IsOutofView()
        {
            return AllPoints.Where(x => Mesh.VisualBounds.Contains(x)).Count() < 30;
        }
        private List<Point> GetVisualPoints()
        {
            // Keeps points strictly inside the visible bounds horizontally, with a 400 px margin
            // above and below.
            var points = AllPoints.Where(x => x.X > Mesh.VisualBounds.X && x.X < Mesh.VisualBounds.Right && x.Y > Mesh.VisualBounds.Y-400 && x.Y < Mesh.VisualBounds.Bottom+400);
            return points.ToList();
        }

        /// <summary>
        /// 当坐标系刻度比例修改是重新绘制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnGraduationTagScaleChanged(object sender, ValueChangeEventArgs<double> e)
        {
            Redraw();
        }

        /// <summary>
        /// 初始化所有点，绘图完成的入口
        /// </summary>
        protected virtual void InitPoints()
        {
            // Order matters: AllPoints is emptied, refilled by the overridable CalcPoints, and
            // only then turned into new geometry.
            AllPoints.Clear();
            CalcPoints();
            FuncPathGeometry = GenerateGeometry(AllPoints);
            if (FuncPathGeometry.CanFreeze)
            {
                FuncPathGeometry.Freeze();
            }
        }

        /// <summary>
        /// 检查返回点，因为数量太大会导致绘制图形错乱
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        protected Point VerificationPoint(Point point)
        {

            // Non-finite results become finite off-board points, so the off-board comparisons in
            // CalculatePoints and GenerateGeometry, which a NaN never satisfies, treat them as off
            // the board: +∞ and NaN go to Y = height + 1500, −∞ to Y = −1500.
            if (double.IsPositiveInfinity(point.Y))
            {
                return new Point(point.X, BoardSize.Height + 1500);
            }

            if (double.IsNegativeInfinity(point.Y))
            {
                return new Point(point.X, -1500);
            }

            if (double.IsNaN(point.Y))
            {
                return new Point(point.X, BoardSize.Height + 1500);
            }

            return point;
        }

        /// <summary>
        /// Default sampling with no crossing handler; overrides can pass one to CalculatePoints.
        /// </summary>
        protected virtual void CalcPoints()
        {
            CalculatePoints(null);
        }

        /// <summary>
        /// 分段算点
        /// 不断的从上一个点向下一个点通过短线段逼近曲线
        /// </summary>
        protected void CalculatePoints(Action<LinkedListNode<Point>,LinkedListNode<Point>> corssHandler)
        {
            // Sampling starts at x = 0.001, and the right end is 0.001 + board width, both
            // evaluated through Mesh.FunctionX.
            double a = 0.001;
            var linkedList = new LinkedList<Point>();
            var lPoint = new Point(a, Mesh.FunctionX(Func, a));
            var dx = a;
            var rPoint = new Point(dx + BoardSize.Width,
                Mesh.FunctionX(Func, a + BoardSize.Width));
            lPoint = VerificationPoint(lPoint);
            rPoint = VerificationPoint(rPoint);
            linkedList.AddLast(lPoint);
            linkedList.AddLast(rPoint);
            // Fills the list between the two ends by adaptive subdivision, starting with 10
            // segments.
            CalcPointsBySegments(linkedList.First, linkedList.Last, 10);
            var current = linkedList.First;
            // Walks every node but the last. When a node and both its neighbours lie outside
            // 0..board height, the previous node is removed and the node is left out of the
            // bounds. Example: for on, off, off, off, off, on, the first two off-board points are
            // removed.
            while (current.Next != null)
            {
                var previous = current.Previous;
                var next = current.Next;
                var skipped = false;
                if (current.Value.Y > BoardSize.Height||(current.Value.Y < 0))
                {
                    if (previous != null)
                    {
                        if (previous.Value.Y > BoardSize.Height||(previous.Value.Y < 0))
                        {
                            if (next != null)
                            {
                                if (next.Value.Y > BoardSize.Height||(next.Value.Y < 0))
                                {
                                    linkedList.Remove(previous);
                                    skipped = true;
                                }
                            }
                        }
                    }
                }
                if (!skipped)
                {
                    GenerateBounds(current.Value);
                }
                // The handler, when given, gets the next node and the previous node at each step;
                // previous is null on the first step and may just have been removed from the list.
                corssHandler?.Invoke(next,previous);
                current = next;
            }
            // The loop stops on the last node, so its bounds are added here.
            GenerateBounds(current.Value);

            if (linkedList.Count > FuncContext.MaxFuncPointNum)
            {
                // Ratio of nodes to the cap, e.g. 3000 nodes with a cap of 1000 gives 3.0; each
                // node's index is then compared with AllPoints.Count times this ratio.
                var rate = linkedList.Count * 1.0 / FuncContext.MaxFuncPointNum;
                AllPoints.AddRange(linkedList.Where((point, i) => i > AllPoints.Count * rate));
            }
            else
            {
                AllPoints.AddRange(linkedList);
            }

            // The two seed end points are dropped from the result; Remove takes out only the first
            // equal point.
            AllPoints.Remove(lPoint);
            AllPoints.Remove(rPoint);
            linkedList.Clear();
        }

        /// <summary>
        /// 根据给定的左右端点计算。函数图形在给定的区间内单调连续，可以用分段法进行快速绘图
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="segmentnum"></param>
        /// <param name="mininterval"></param>
        /// <param name="ytol"></param>
        /// <returns></returns>
        protected void CalcPointsBySegments(LinkedListNode<Point> left, LinkedListNode<Point> right, int segmentnum,
            double mininterval = FuncContext.MinInterval,double maxinterval=FuncContext.MaxInterval, double ytol = FuncContext.YTolerance)
        {
            var lPoint = left.Value;
            var rPoint = right.Value;
            List<Point> innerpoints = new List<Point>();
            // Splits [left, right] into segmentnum equal x-steps, and splits Y the same way to
            // give the straight chord between the ends.
            var dx = (rPoint.X - lPoint.X) / segmentnum;
            var dy = (rPoint.Y - lPoint.Y) / segmentnum;
            // 计算线性内插值
            for (var n = 1; n < segmentnum; n++)
            {
                var dX = lPoint.X + n * dx;
                // Inner points come from the real function, with non-finite Y mapped by
                // VerificationPoint.
                var linearPoint = new Point(dX, Mesh.FunctionX(Func, dX));
                linearPoint = VerificationPoint(linearPoint);
                innerpoints.Add(linearPoint);
            }

            // 线性化检查
            var IsNotAprox = false;
            var ipy = lPoint.Y;
            // The n-th inner point is compared with lPoint.Y + n·dy on the chord; one miss beyond
            // ytol marks the span as not linear.
            foreach (var insertPoint in innerpoints)
            {
                ipy += dy;
                if (Math.Abs(insertPoint.Y - ipy) > ytol)
                {
                    IsNotAprox = true;
                    break;
                }
            }
            

            // 线性化不满足精度要求（ytol），或则dx太大才进行递归插入
            // 1 线性化检查：通过y值插入检查，把分段的直线值与实际的点的差值
            // 2 最大差值检查
            if (dx > mininterval)
            {
                // Subdivision happens only while the step exceeds mininterval, and then only if
                // the chord check failed or the step exceeds maxinterval; otherwise the inner
                // points are discarded and the span stays a straight line.
                if (IsNotAprox||dx>maxinterval)
                {
                    int rsegment;
                    // Child spans use fewer segments as steps shrink. On a 1000 px board the first
                    // call has dx = 100, so each 100 px child span is split 10 ways (dx = 10), its
                    // children 5 ways (dx = 2), then 2 ways.
                    if (dx > 20)
                    {
                        rsegment = 10;
                    }else if (dx > 4)
                    {
                        rsegment = 5;
                    }
                    else
                    {
                        rsegment = 2;
                    }
                    foreach (var linearPoint in innerpoints)
                    {
                        // Each inner point is inserted right after the current left node, so the
                        // list stays ordered by x, and the span ending at it is refined before
                        // moving on; the final call refines the span up to right.
                        var node = new LinkedListNode<Point>(linearPoint);
                        left.List.AddAfter(left, node);
                        CalcPointsBySegments(left, node, rsegment, mininterval, maxinterval, ytol);
                        left = node;
                    }
                    CalcPointsBySegments(left, right, rsegment, mininterval, maxinterval, ytol);
                }

            }
        }

        /// <summary>
        /// Grows _bounds to take in a point, but only inside the board: leftward for X &gt; 0,
        /// rightward while X is below the board width, and the same for Y against the board height.
        /// </summary>
        protected void GenerateBounds(Point point)
        {
            if (point.X < _bounds.X && point.X > 0)
            {
                // Width grows before X moves, because the growth is measured from the old left
                // edge.
                _bounds.Width = _bounds.Width + Math.Abs(_bounds.X - point.X);
                _bounds.X = point.X;

            }
            if (point.X > _bounds.Right)
            {

                if (point.X < BoardSize.Width)
                {
                    _bounds = new Rect(_bounds.Location, new Point(point.X, _bounds.Bottom));
                }
            }

            if (point.Y < _bounds.Y && point.Y>0)
            {
                _bounds.Height = _bounds.Height + Math.Abs(_bounds.Y - point.Y);
                _bounds.Y = point.Y;
            }

            if (point.Y > _bounds.Bottom)
            {
                if (point.Y < BoardSize.Height)
                {
                    _bounds = new Rect(_bounds.Location, new Point(_bounds.Right, point.Y));
                }

            }
        }


        /// <summary>
        /// Turns pixel points into open polyline figures. Each point a is clamped to
        /// MinValidY..MaxValidY, and the current figure ends when the curve re-enters the board or
        /// when FuncHelper.HasInfinitePoint reports a break between the math points of a and its
        /// successor b.
        /// </summary>
        protected Geometry GenerateGeometry(List<Point> points)
        {
            var boardSize = BoardSize;
            var pathGeometry = new PathGeometry();
            var p2 = new PolyLineSegment();
            for (int i = 0; i < points.Count - 1; i++)
            {
                var a = points[i];
                var b = points[i + 1];
                if (a.Y < FuncContext.MinValidY)
                {
                    a=new Point(a.X,FuncContext.MinValidY);
                }

                if (a.Y > FuncContext.MaxValidY)
                {
                    a = new Point(a.X, FuncContext.MaxValidY);
                }
                var p3 = FuncMeshExtensions.ConvertPixel2MathPoint(Mesh,a);
                // A point whose converted Y is NaN is dropped without ending the figure.
                if (double.IsNaN(p3.Y))
                {
                    continue;
                }
                var p4 = FuncMeshExtensions.ConvertPixel2MathPoint(Mesh,b);
                // When the curve re-enters the board from off the board, a new figure starts, so
                // the curve is not joined across the edge. A break is skipped while p2 is still
                // empty, as at i = 0 or just after an asymptote.
                if (a.Y <= 0 || a.Y >= boardSize.Height)
                {
                    if (p2.Points.Any() && b.Y > 0 && b.Y < boardSize.Height)
                    {
                        pathGeometry.Figures.Add(new PathFigure(p2.Points.First(), new PolyLineSegment[] { p2 }, false));
                        p2 = new PolyLineSegment();
                        p2.Points.Add(a);
                        continue;
                    }
                }

                // At a break, a is added, and the figure extends to a clamp at the break's x when
                // result.Item2 is infinite (+∞ to MinValidY, −∞ to MaxValidY) before it ends; the
                // next figure starts from the matching clamp when result.Item3 is infinite.
                if (FuncHelper.HasInfinitePoint(Expression.Func, Expression.DerivativeFunc, p3, p4, Mesh,
                    out (double, double, double) result))
                {
                    p2.Points.Add(a);
                    if (double.IsInfinity(result.Item2))
                    {
                        p2.Points.Add(new Point(Mesh.ConvertMath2PixelX(result.Item1),
                        double.IsPositiveInfinity(result.Item2)? FuncContext.MinValidY : FuncContext.MaxValidY));
                    }
                    pathGeometry.Figures.Add(new PathFigure(p2.Points.First(), new PolyLineSegment[] { p2 }, false));
                    p2 = new PolyLineSegment();
                    if (double.IsInfinity(result.Item3))
                    {
                        p2.Points.Add(new Point(Mesh.ConvertMath2PixelX(result.Item1),
                            double.IsPositiveInfinity(result.Item3) ? FuncContext.MinValidY : FuncContext.MaxValidY));
                    }
                    continue;
                }
                else
                {
                    p2.Points.Add(a);
                }
            }

            // Adds the last open figure; with fewer than two input points the geometry has no
            // figures.
            if (p2.Points.Any())
            {
                pathGeometry.Figures.Add(new PathFigure(p2.Points.First(), new PolyLineSegment[] { p2 }, false));
            }

            return pathGeometry;
        }



        protected override void OnRender(DrawingContext drawingContext)
        {

            base.OnRender(drawingContext);

            // Nothing beyond the base rendering until Show or Redraw has run.
            if (!NeedShow)
            {
                return;
            }

            // The 10 px transparent pen draws nothing visible but widens the curve's hit area for
            // the mouse events, since WPF hit-tests a transparent brush, unlike a null one.
            drawingContext.DrawGeometry(null, new Pen(Brushes.Transparent, 10) { LineJoin = PenLineJoin.Round },
                FuncPathGeometry);
            // Visible pass with the current brush and weight; round joins smooth the polyline
            // corners.
            drawingContext.DrawGeometry(null, new Pen(_drawingBrush, _lineWeight) { LineJoin = PenLineJoin.Round },
                FuncPathGeometry);

        }


        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            // A disabled drawing reports no hits, so it gets no MouseEnter or MouseLeave and
            // cannot become active by hovering.
            if (!IsEnabled)
            {
                return null;
            }
            return base.HitTestCore(hitTestParameters);
        }

        /// <summary>
        /// Same rule for geometry hit tests.
        /// </summary>
        protected override GeometryHitTestResult HitTestCore(GeometryHitTestParameters hitTestParameters)
        {
            if (!IsEnabled)
            {
                return null;
            }
            return base.HitTestCore(hitTestParameters);
        }

        /// <summary>
        /// Delegate from the parsed expression, evaluated through Mesh.FunctionX during sampling.
        /// </summary>
        public Func<double, double> Func { get; private set; }
        public override string ToString()
        {
            // Type's full name, two spaces, then the formula text.
            return GetType() + "  " + FuncString;
        }

        public string ID { get; set; }

        /// <summary>
        /// Only unsubscribes from scale changes; call it when removing the drawing so the mesh
        /// stops redrawing it and drops its handler.
        /// </summary>
        public virtual void Detach()
        {
            Mesh.GraduationTagScaleChanged -= OnGraduationTagScaleChanged;
        }

    }
}
