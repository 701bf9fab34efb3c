/*
 * Registers / as a binary operator of normal priority that divides the left operand by the right.
 */
using System;

namespace JalleRen.FuncDraw
{
    [Function]
    internal class DivideOperatorFunction : FunctionBase
    {
        public DivideOperatorFunction() : base(Divide)
        {
        }

        private const string Divide = "/";
        
        
        /// <summary>
        /// Double division doesn't throw: 1 / 0 gives positive infinity and 0 / 0 gives NaN.
        /// </summary>
        private static double DivideMathOpt(double l, double r)
        {
            return l / r;
        }

        public override FunctionExpressionBase BuildFunctionExpression()
        {
            return new BinocularFunction
            {
                Priority = AnalyzerUtils.NormalPriority,
                FunctionName = this.FunctionName,
                Capability = new Func<double, double, double>(DivideMathOpt)
            };
        }
    }
}
