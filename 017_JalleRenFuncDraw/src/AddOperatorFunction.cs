/*
 * Registers + as a binary operator named by the public Add constant. The built expression adds its
 * two operands, so 2 and 3 give 5, and it leaves Priority at the base default.
 */
using System;

namespace JalleRen.FuncDraw
{
    [Function]
    internal class AddOperatorFunction : FunctionBase
    {
        public AddOperatorFunction() : base(Add)
        {
        }

        public const string Add = "+";

        private static double AddMathOpt(double l, double r)
        {
            return l + r;
        }

        public override FunctionExpressionBase BuildFunctionExpression()
        {
            return new BinocularFunction
            {
                FunctionName = this.FunctionName,
                Capability = new Func<double, double, double>(AddMathOpt)
            };
        }
    }
}
