/*
 * Registers a "root" function whose evaluation computes x^(1/a) through PowExtension. As a result,
 * Capability(3, -8) gives -2 and Capability(2, -8) gives NaN. Each Root has its own PowExtension,
 * so fraction caches are not shared between expressions.
 */
using System.Reflection;

namespace JalleRen.FuncDraw
{
    [Function]
    internal class RootOpt:FunctionBase
    {
        public RootOpt() : base("root")
        {
        }

        public override FunctionExpressionBase BuildFunctionExpression()
        {
            return new Root(FunctionName);
        }

        private class Root : BinocularFunction
        {
            private readonly PowExtension _pow=new PowExtension();

            public Root(string optExpression)
            {
                CanSplit = false;
                ReadForward = false;
                FunctionName = optExpression;

                Capability = (a, x) => _pow.Pow(x, 1 / a);

                var paraTypes = new[] { typeof(double), typeof(double) };
                // Method is looked up by reflection on FunctionHelper, using the name ToMethodName
                // returns for "RootOpt" and the (double, double) signature; GetMethod yields null
                // if nothing matches.
                Method = typeof(FunctionHelper).GetMethod(ToMethodName("RootOpt"), paraTypes);
            }
        }
    }
}
