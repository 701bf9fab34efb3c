/*
 * Maps the token "tan" to a new one-argument node on each call, evaluated with Math.Tan on an
 * argument in radians.
 */
using System;

namespace JalleRen.FuncDraw
{
    [Function]
    internal class TanMathFunction : FunctionBase
    {
        public TanMathFunction() : base(Tan)
        {
        }

        private const string Tan = "tan";

        public override FunctionExpressionBase BuildFunctionExpression()
        {
            var topFuc = new MonadicFunction
            {
                FunctionName = FunctionName,
                ExecuteFunc = Math.Tan
            };
            // ToMethodName drops "MathOpt", giving "Tan", so Method is FunctionHelper.Tan(double).
            topFuc.Method = typeof(FunctionHelper).GetMethod(ToMethodName("TanMathOpt"), new Type[] { typeof(double) });
            return topFuc;
        }
    }
}
