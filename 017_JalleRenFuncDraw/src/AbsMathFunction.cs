/*
 * Registers the name "abs" with FunctionManager through the Function attribute and builds a
 * one-argument node that evaluates Math.Abs.
 */
using System;

namespace JalleRen.FuncDraw
{
    [Function]
    internal class AbsMathFunction : FunctionBase
    {
        public AbsMathFunction() : base("abs")
        {
        }

        public override FunctionExpressionBase BuildFunctionExpression()
        {
            var topFuc = new MonadicFunction
            {
                FunctionName = FunctionName,
                ExecuteFunc = Math.Abs
            };
            // ToMethodName strips "Opt", so reflection finds FunctionHelper.Abs(double).
            topFuc.Method = typeof(FunctionHelper).GetMethod(ToMethodName("AbsOpt"), new Type[] { typeof(double) });
            return topFuc;
        }
    }
}
