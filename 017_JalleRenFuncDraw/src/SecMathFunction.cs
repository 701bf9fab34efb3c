/*
 * Maps the token "sec" to a new one-argument node evaluated as 1 / cos(x), which grows very large
 * near odd multiples of π/2.
 */
using System;

namespace JalleRen.FuncDraw
{
    [Function]
    internal class SecMathFunction : FunctionBase
    {
        public SecMathFunction() : base(SecExpress)
        {
        }

        private const string SecExpress = "sec";

        public override FunctionExpressionBase BuildFunctionExpression()
        {
            var topFuc = new MonadicFunction
            {
                FunctionName = FunctionName,
                ExecuteFunc = FunctionHelper.Sec
            };
            // ToMethodName drops "MathOpt", giving "Sec", so Method is FunctionHelper.Sec(double).
            topFuc.Method = typeof(FunctionHelper).GetMethod(ToMethodName("SecMathOpt"), new Type[] { typeof(double) });
            return topFuc;
        }
    }
}
