/*
 * Maps the token "sin" to a new one-argument node on each call, evaluated with Math.Sin on an
 * argument in radians.
 */
using System;

namespace JalleRen.FuncDraw
{
    [Function]
    internal class SinMathFunction : FunctionBase
    {
        public SinMathFunction() : base(Sin)
        {
        }

        private const string Sin = "sin";

        public override FunctionExpressionBase BuildFunctionExpression()
        {
            var topFuc = new MonadicFunction
            {
                FunctionName = FunctionName,
                ExecuteFunc = Math.Sin
            };
            // ToMethodName drops "MathOpt", giving "Sin", so Method is FunctionHelper.Sin(double).
            topFuc.Method = typeof(FunctionHelper).GetMethod(ToMethodName("SinMathOpt"), new Type[] { typeof(double) });
            return topFuc;
        }
    }
}
