/*
 * Maps the token "csc" to a new one-argument node evaluated as 1 / sin(x), which gives positive
 * infinity at 0 instead of throwing.
 */
using System;

namespace JalleRen.FuncDraw
{
    [Function]
    internal class CscMathFunction : FunctionBase
    {
        public CscMathFunction() : base(CscExpress)
        {
        }

        private const string CscExpress = "csc";

        public override FunctionExpressionBase BuildFunctionExpression()
        {
            var topFuc = new MonadicFunction
            {
                FunctionName = FunctionName,
                ExecuteFunc = FunctionHelper.Csc
            };
            // ToMethodName drops "MathOpt", giving "Csc", so Method is FunctionHelper.Csc(double).
            topFuc.Method = typeof(FunctionHelper).GetMethod(ToMethodName("CscMathOpt"), new Type[] { typeof(double) });
            return topFuc;
        }
    }
}
