using System;
using JalleRen.FuncDraw;
using Xunit;

namespace AlneTro.Tests
{
    /// <summary>
    /// Where two graphs cross, through the built JalleRen.FuncDraw: FuncHelper.NewtonRaphsonMethod, searched as
    /// FuncHelper.GetCrossPointsOfFuncs does (f1 - f2, with f1' - f2'). Typed formulas (ExpressionCreator through
    /// FunctionManager, whose scan of 017's types fails under Mono on its WPF types) are not parsed here.
    /// </summary>
    public class FuncDrawTests
    {
        [Fact]
        public void Newton_Raphson_finds_where_two_graphs_cross()
        {
            // x^2 = 2x+3 at x = 3 and x = -1.
            Func<double, double> f = p => p * p - (2 * p + 3);
            Func<double, double> df = p => 2 * p - 2;

            Assert.Equal(3, FuncHelper.NewtonRaphsonMethod(f, df, 2, 4), 6);
            Assert.Equal(-1, FuncHelper.NewtonRaphsonMethod(f, df, 0, -3), 6);
            Assert.True(double.IsNaN(FuncHelper.NewtonRaphsonMethod(f, df, 4, 5)));
        }
    }
}
