/*
 * Maps the token "arctan" to a new one-argument node on each call, evaluated with Math.Atan, whose
 * results lie strictly between -π/2 and π/2.
 */
using System;

namespace JalleRen.FuncDraw
{
    [Function]
    internal class AtanMathFunction : FunctionBase
    {
        public AtanMathFunction() : base(Atan)
        {
        }

        private const string Atan = "arctan";

        public override FunctionExpressionBase BuildFunctionExpression()
        {
            var topFuc = new MonadicFunction
            {
                FunctionName = FunctionName,
                ExecuteFunc = Math.Atan
            };
            // ToMethodName drops "MathOpt", giving "Atan", so Method is
            // FunctionHelper.Atan(double).
            topFuc.Method = typeof(FunctionHelper).GetMethod(ToMethodName("AtanMathOpt"), new Type[] { typeof(double) });
            return topFuc;
        }
    }
}
