/*
 * Maps the token "cos" to a new one-argument node on each call, evaluated with Math.Cos on an
 * argument in radians.
 */
using System;

namespace JalleRen.FuncDraw
{
    [Function]
    internal class CosMathFunction : FunctionBase
    {
        public CosMathFunction() : base(Cos)
        {
        }

        private const string Cos = "cos";

        public override FunctionExpressionBase BuildFunctionExpression()
        {
            var topFuc = new MonadicFunction
            {
                FunctionName = FunctionName,
                ExecuteFunc = Math.Cos
            };
            // ToMethodName drops "MathOpt", giving "Cos", so Method is FunctionHelper.Cos(double).
            topFuc.Method = typeof(FunctionHelper).GetMethod(ToMethodName("CosMathOpt"), new Type[] { typeof(double) });
            return topFuc;
        }
    }
}
