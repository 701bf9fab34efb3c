/*
 * Maps the token "ln" to a new one-argument node for the natural logarithm, which gives negative
 * infinity at 0 and NaN for negative input.
 */
using System;

namespace JalleRen.FuncDraw
{
    [Function]
    internal class LnMathFunction : FunctionBase
    {
        public LnMathFunction() : base("ln")
        {
        }

        public override FunctionExpressionBase BuildFunctionExpression()
        {
            var cosFunction = new MonadicFunction();
            cosFunction.FunctionName = FunctionName;
            cosFunction.ExecuteFunc = p => Math.Log(p, Math.E);
            // ToMethodName strips "Opt", giving "Ln", so Method is FunctionHelper.Ln(double).
            cosFunction.Method = typeof(FunctionHelper).GetMethod(ToMethodName("LnOpt"), new Type[] { typeof(double) });
            return cosFunction;
        }
    }
}
