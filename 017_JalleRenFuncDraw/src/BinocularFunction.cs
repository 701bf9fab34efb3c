/*
 * A two-operand function expression: Capability holds the delegate, and CanSplit starts true
 * unless an object initializer overrides it.
 */
using System;

namespace JalleRen.FuncDraw
{
    class BinocularFunction: FunctionExpressionBase
    {
        public Func<double, double, double> Capability;

        public bool ReadForward { get; set; } = true;

        public BinocularFunction()
        {
            this.CanSplit = true;
        }


    }
}
