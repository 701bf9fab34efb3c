/*
 * Maps the token "sqrt" to a new one-argument node on each call, evaluated with Math.Sqrt, which
 * returns NaN for negative input.
 */
using System;

namespace JalleRen.FuncDraw
{
    [Function]
    internal class SqrtMathFunction : FunctionBase
    {
        public SqrtMathFunction() : base(Sqrt)
        {
        }

        private const string Sqrt = "sqrt";

        public override FunctionExpressionBase BuildFunctionExpression()
        {
            var topFuc = new MonadicFunction
            {
                FunctionName = FunctionName,
                ExecuteFunc = Math.Sqrt
            };
            // ToMethodName strips "Opt", giving "Sqrt", so Method is FunctionHelper.Sqrt(double).
            topFuc.Method = typeof(FunctionHelper).GetMethod(ToMethodName("SqrtOpt"), new Type[] { typeof(double) });
            return topFuc;
        }
    }
}
