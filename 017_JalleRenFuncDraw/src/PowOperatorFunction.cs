/*
 * Registers ^ as a high-priority binary operator. Its expression is a private BinocularFunction
 * subclass that evaluates through a PowExtension instance and is linked by reflection to
 * FunctionHelper's PowOpt.
 */
using System.Reflection;

namespace JalleRen.FuncDraw
{
    [Function]
    internal class PowOperatorFunction : FunctionBase
    {
        public PowOperatorFunction() : base(PowExpress)
        {
        }

        private const string PowExpress = "^";

        public override FunctionExpressionBase BuildFunctionExpression()
        {
            return new Pow(this.FunctionName);
        }

        private class Pow : BinocularFunction
        {
            /// <summary>
            /// Each Pow expression owns its own PowExtension, which the Capability lambda captures.
            /// </summary>
            private readonly PowExtension _pow = new PowExtension();

            public Pow(string optExpression)
            {
                this.Priority = AnalyzerUtils.HightPriority;
                this.FunctionName = optExpression;
                // The operands are passed to PowExtension.Pow in the order they are received.
                this.Capability = (x, a) => _pow.Pow(x, a);
                this.Method = typeof(FunctionHelper).GetMethod(FunctionBase.ToMethodName(nameof(FunctionHelper.PowOpt)),
                    new[] { typeof(double), typeof(double) });
            }
        }
    }
}
