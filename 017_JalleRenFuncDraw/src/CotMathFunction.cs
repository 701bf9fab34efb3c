/*
 * Maps the token "cot" to a new one-argument node evaluated as 1 / tan(x), which gives positive
 * infinity at 0 instead of throwing.
 */
using System;

namespace JalleRen.FuncDraw
{
    [Function]
    internal class CotMathFunction : FunctionBase
    {
        public CotMathFunction() : base(CotExpress)
        {
        }

        private const string CotExpress = "cot";

        public override FunctionExpressionBase BuildFunctionExpression()
        {
            var topFuc = new MonadicFunction
            {
                FunctionName = FunctionName,
                ExecuteFunc = FunctionHelper.Cot
            };
            // ToMethodName drops "MathOpt", giving "Cot", so Method is FunctionHelper.Cot(double).
            topFuc.Method = typeof(FunctionHelper).GetMethod(ToMethodName("CotMathOpt"), new Type[] { typeof(double) });
            return topFuc;
        }
    }
}
