/*
 * Maps the token "arccos" to a new one-argument node on each call, evaluated with Math.Acos, which
 * gives NaN for inputs outside -1 to 1.
 */
using System;

namespace JalleRen.FuncDraw
{
    [Function]
    internal class AcosMathFunction : FunctionBase
    {
        public AcosMathFunction() : base(Acos)
        {
        }

        private const string Acos = "arccos";

        public override FunctionExpressionBase BuildFunctionExpression()
        {
            var topFuc = new MonadicFunction
            {
                FunctionName = FunctionName,
                ExecuteFunc = Math.Acos
            };
            // ToMethodName drops the "MathOpt" suffix, giving "Acos", so Method is
            // FunctionHelper.Acos(double).
            topFuc.Method = typeof(FunctionHelper).GetMethod(ToMethodName("AcosMathOpt"), new Type[] { typeof(double) });
            return topFuc;
        }
    }
}
