/*
 * Registers * as a binary operator of normal priority that multiplies its operands, so 3 and 4
 * give 12.
 */
using System;

namespace JalleRen.FuncDraw
{
    [Function]
    internal class MultipleOperatorFunction : FunctionBase
    {
        public MultipleOperatorFunction() : base(Mul)
        {
        }

        /// <summary>
        /// Like division, this sets Priority explicitly, whereas addition and subtraction leave it
        /// at the base default.
        /// </summary>
        public override FunctionExpressionBase BuildFunctionExpression()
        {
            return new BinocularFunction
            {
                Priority = AnalyzerUtils.NormalPriority, 
                FunctionName = this.FunctionName, 
                Capability = new Func<double, double, double>(MulMathOpt)
            };
        }

        private const string Mul = "*";

        private static double MulMathOpt(double l, double r)
        {
            return l * r;
        }
    }
}
