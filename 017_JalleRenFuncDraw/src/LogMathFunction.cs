/*
 * Defines the log operator as a two-argument function that can't be split. It has ReadForward off
 * and is linked by reflection to FunctionHelper's LogOpt.
 */
using System;
using System.Reflection;

namespace JalleRen.FuncDraw
{
    [Function]
    internal class LogMathFunction : FunctionBase
    {
        public LogMathFunction() : base("log")
        {
        }

        public override FunctionExpressionBase BuildFunctionExpression()
        {
            // Initializer values apply after the BinocularFunction constructor, so CanSplit =
            // false overrides its default of true.
            return new BinocularFunction
            {
                CanSplit = false,
                ReadForward = false,
                FunctionName = this.FunctionName,
                Capability = new Func<double, double, double>(Log),
                Method = typeof(FunctionHelper).GetMethod(FunctionBase.ToMethodName(nameof(FunctionHelper.LogOpt)),
                    new[] { typeof(double), typeof(double) }),
            };
        }

        /// <summary>
        /// Math.Log(a, x) returns the logarithm of a in base x, so Log(8, 2) is 3.
        /// </summary>
        private static double Log(double a, double x)
        {
            return Math.Log(a, x);
        }
    }
}
