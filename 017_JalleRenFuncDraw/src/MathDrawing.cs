/*
 * Extends a function plot with axis-crossing points. While CalcPoints computes the curve, each
 * pair of neighbouring pixel points whose math-space span may hold a zero is stored as a segment.
 * GetCrossPointsOnAxisXY then refines each segment with Newton-Raphson, adds the y-axis crossing,
 * drops duplicates and thins the list. A pointer-down toggles IsShowCrossPoint and raises the
 * bubbling OnHit routed event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace JalleRen.FuncDraw
{
    public class MathDrawing : FunctionDrawing
    {
        private readonly IList<Tuple<Point, Point>> _AxisXCrossPointSegments = new List<Tuple<Point, Point>>();

        public MathDrawing(string expression, MathMesh mesh ) : base(expression, mesh)
        {
            InitMathDrawing();
        }

        private void InitMathDrawing()
        {
            new PointerInput3<MathDrawing>(this) { HandleOrignalArgs = true }.AddPointerDownHandler(OnClicked);
        }

        private void OnClicked(object sender, DeviceEventArgs e)
        {
            // The flag is flipped before the event is raised, so OnHit handlers already see the
            // new value.
            IsShowCrossPoint = !IsShowCrossPoint;
            this.RaiseEvent(new RoutedEventArgs(OnHitEvent));
        }

        public bool IsShowCrossPoint { get; set; }

        protected MathCanvas MathCanvas { get; set; }

        protected override void CalcPoints()
        {
            // Segments are cleared before every recalculation, so cross points only come from the
            // latest point set.
            _AxisXCrossPointSegments.Clear();
            CalculatePoints(CrossPointHandler);
        }

        private void CrossPointHandler(LinkedListNode<Point> node, LinkedListNode<Point> previous)
        {
            // The first node has no previous node, so it never starts a segment; both ends are
            // converted to math coordinates before the zero test.
            if (previous != null && FuncHelper.HasPossibleZeroPoint(Expression.Func, Expression.DerivativeFunc,
                    FuncMeshExtensions.ConvertPixel2MathPoint(Mesh, previous.Value),
                    FuncMeshExtensions.ConvertPixel2MathPoint(Mesh, node.Value), Mesh))
            {
                _AxisXCrossPointSegments.Add(new Tuple<Point, Point>(previous.Value, node.Value));
            }
        }

        internal List<Point> GetCrossPointsOnAxisXY()
        {
            var pointsCross = new List<Point>();
            Console.WriteLine($"得到函数与二个坐标轴计算交点时的分段数：{_AxisXCrossPointSegments.Count}");
            foreach (var valueTuple in _AxisXCrossPointSegments)
            {
                // Newton-Raphson searches between the segment's two x values in math units; a NaN
                // result means no root was found, and that segment adds nothing.
                var valueAxisX = FuncHelper.NewtonRaphsonMethod(Expression.Func, Expression.DerivativeFunc,
                    FuncMeshExtensions.ConvertPixel2MathX(Mesh, valueTuple.Item1.X),
                    FuncMeshExtensions.ConvertPixel2MathX(Mesh, valueTuple.Item2.X));
                if (!double.IsNaN(valueAxisX))
                {
                    // The root is mapped back to pixels, so every entry in the returned list is a
                    // pixel point.
                    var pointAxisX =
                        FuncMeshExtensions.ConverMathPoint2Pixel(Mesh, new Point(valueAxisX, Func(valueAxisX)));
                    if (!FuncHelper.Contains(pointsCross, pointAxisX))
                    {
                        pointsCross.Add(pointAxisX);
                    }
                }
            }

            // The y-axis crossing sits at math x = 0; its value is used as a pixel y at half the
            // board width and is kept only when strictly between 0 and the board height.
            var onAxisYMathValue = FuncMeshExtensions.FunctionMathX(Mesh, Func, 0);
            var onAxisYPoint = new Point(BoardHalfSize.Width, onAxisYMathValue);
            if (onAxisYMathValue > 0)
            {
                if (onAxisYMathValue < BoardSize.Height)
                {
                    if (!FuncHelper.Contains(pointsCross, onAxisYPoint))
                    {
                        pointsCross.Add(onAxisYPoint);
                    }
                }
            }

            Console.WriteLine($"得到函数与二个坐标轴的交点个数：{pointsCross.Count}");
            if (pointsCross.Count > FuncContext.MaxCrossNum)
            {
                // Thinning example: 10 points with a maximum of 4 gives rate 2.5. temp grows while
                // AddRange runs, so index i passes when i > temp.Count × 2.5, which keeps indices
                // 1, 3, 6 and 8.
                var rate = pointsCross.Count * 1.0 / FuncContext.MaxCrossNum;
                var temp = new List<Point>();
                temp.AddRange(pointsCross.Where((point, i) => i > temp.Count * rate));
                pointsCross = temp;
            }
            return pointsCross;
        }

        public static readonly RoutedEvent OnHitEvent = EventManager.RegisterRoutedEvent("OnHitEvent",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MathDrawing));

        /// <summary>
        /// 添加或移除函数图切换想交点事件
        /// </summary>
        public new event RoutedEventHandler OnHit
        {
            // Handlers go through the routed-event system, so they receive the event raised in
            // OnClicked; the new modifier hides the base member of the same name.
            add { AddHandler(OnHitEvent, value); }
            remove { RemoveHandler(OnHitEvent, value); }
        }
    }
}
