extern alias FuncDraw;
using System;
using JalleRen.FuncDraw;
using Xunit;
using FuncHelper = FuncDraw::JalleRen.FuncDraw.FuncHelper;

namespace AlneTro.Tests
{
    /// <summary>
    /// A typed formula as FunctionDrawing/MathDrawing take it: ExpressionCreator.Build gives Func and DerivativeFunc,
    /// and FuncHelper.NewtonRaphsonMethod finds crossings from them.
    /// </summary>
    public class FuncDrawTests
    {
        [Theory]
        [InlineData("x^2", 3, 9, 6)]
        [InlineData("2*x+3", 3, 9, 2)]
        [InlineData("log(8,2)", 5, 3, 0)]
        [InlineData("|x|", -2, 2, -1)]
        [InlineData("pi*x", 2, 6.283185307179586, 3.141592653589793)]
        [InlineData("ｓｉｎ（ｘ）＋２ｘ", 0, 0, 3)]
        [InlineData("arcsin(x/4)", 2, 0.5235987755982989, 0.2886751345948129)]
        [InlineData("root(3,x)", 8, 2, 0.0833333333333333)]
        public void Formula_gives_its_value_and_derivative(string formula, double x, double value, double derivative)
        {
            var creator = ExpressionCreator.Build(formula);

            Assert.Equal(value, creator.Func(x), 12);
            Assert.Equal(derivative, creator.DerivativeFunc(x), 12);
        }

        [Fact]
        public void Unfinished_formula_is_refused()
        {
            Assert.Null(ExpressionCreator.Build("x^2+"));
        }

        [Fact]
        public void Newton_Raphson_finds_where_two_graphs_cross()
        {
            // x^2 = 2x+3 at x = 3 and x = -1; searched as FuncHelper.GetCrossPointsOfFuncs does (f1 - f2).
            var f1 = ExpressionCreator.Build("x^2");
            var f2 = ExpressionCreator.Build("2*x+3");
            Func<double, double> f = p => f1.Func(p) - f2.Func(p);
            Func<double, double> df = p => f1.DerivativeFunc(p) - f2.DerivativeFunc(p);

            Assert.Equal(3, FuncHelper.NewtonRaphsonMethod(f, df, 2, 4), 6);
            Assert.Equal(-1, FuncHelper.NewtonRaphsonMethod(f, df, 0, -3), 6);
            Assert.True(double.IsNaN(FuncHelper.NewtonRaphsonMethod(f, df, 4, 5)));
        }
    }
}
