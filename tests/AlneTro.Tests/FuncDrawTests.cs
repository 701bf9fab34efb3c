using System;
using System.Globalization;
using System.Threading;
using JalleRen.FuncDraw;
using Xunit;

namespace AlneTro.Tests
{
    /// <summary>
    /// Where two graphs cross, through the built JalleRen.FuncDraw: FuncHelper.NewtonRaphsonMethod, searched as
    /// FuncHelper.GetCrossPointsOfFuncs does (f1 - f2, with f1' - f2'). Typed formulas (ExpressionCreator through
    /// FunctionManager, whose scan of 017's types fails under Mono on its WPF types) are not parsed here; PowExtension
    /// and the parse of a lone constant need no FunctionManager.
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

        [Fact]
        public void Odd_roots_of_a_negative_base_are_real()
        {
            var pow = new PowExtension();

            // A negative exponent, and a five-digit decimal for 1/3.
            Assert.Equal(-0.5, pow.Pow(-8, -1.0 / 3), 6);
            Assert.Equal(-2, pow.Pow(-8, 0.33333), 3);
            Assert.True(double.IsNaN(pow.Pow(-8, 0.5)));
        }

        [Fact]
        public void A_decimal_constant_is_read_with_a_point_whatever_the_culture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                var constant = (ConstantExpression)MathExpression.Parse("2.5").SubExpression[0];
                Assert.Equal(2.5, constant.Constant);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
