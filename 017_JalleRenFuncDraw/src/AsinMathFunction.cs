/*
 * Maps the token "arcsin" to a new one-argument node on each call, evaluated with Math.Asin, which
 * gives NaN for inputs outside -1 to 1.
 */
using System;

namespace JalleRen.FuncDraw
{
    [Function]
    internal class AsinMathFunction : FunctionBase
    {
        public AsinMathFunction() : base(Asin)
        {
        }

        private const string Asin = "arcsin";

        public override FunctionExpressionBase BuildFunctionExpression()
        {
            var topFuc = new MonadicFunction
            {
                FunctionName = FunctionName,
                ExecuteFunc = Math.Asin
            };
            // ToMethodName drops the "MathOpt" suffix, giving "Asin", so Method is
            // FunctionHelper.Asin(double).
            topFuc.Method = typeof(FunctionHelper).GetMethod(ToMethodName("AsinMathOpt"), new Type[] { typeof(double) });
            return topFuc;
        }
    }
}
