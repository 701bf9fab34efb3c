/*
 * Registers - as a binary operator that subtracts the right operand from the left, so 5 and 3 give
 * 2. Like addition, it leaves Priority unset.
 */
using System;

namespace JalleRen.FuncDraw
{
    [Function]
    internal class ReduceOperatorFunction : FunctionBase
    {
        public ReduceOperatorFunction() : base("-")
        {
        }

        private static double ReduceOperation(double l, double r)
        {
            return l - r;
        }

        public override FunctionExpressionBase BuildFunctionExpression()
        {
            return new BinocularFunction
            {
                FunctionName = this.FunctionName,
                Capability = new Func<double, double, double>(ReduceOperation)
            };
        }
    }
}
