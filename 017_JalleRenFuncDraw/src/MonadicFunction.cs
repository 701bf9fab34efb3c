/*
 * One-operand function node; ExecuteFunc maps the operand value to the result.
 */
using System;

namespace JalleRen.FuncDraw
{
    public class MonadicFunction : FunctionExpressionBase
    {
        public Func<double, double> ExecuteFunc;
    }
}
