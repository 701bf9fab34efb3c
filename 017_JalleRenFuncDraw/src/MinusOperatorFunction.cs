/*
 * Negation node registered under the name "-1*", the same text as AnalyzerUtils.Minus. Unlike the
 * other function classes here, it sets NormalPriority and CanSplit, which lets MathPriority nest a
 * higher-priority operator that follows it into this node.
 */
namespace JalleRen.FuncDraw
{
    [Function]
    internal class MinusOperatorFunction : FunctionBase
    {
        public MinusOperatorFunction() : base(Minus)
        {
        }

        public const string Minus = "-1*";

        public override FunctionExpressionBase BuildFunctionExpression()
        {
            var minusObj = new MonadicFunction();
            minusObj.Priority = AnalyzerUtils.NormalPriority;
            minusObj.CanSplit = true;
            minusObj.FunctionName = FunctionName;
            minusObj.ExecuteFunc = x => -1 * x;
            // ToMethodName strips "Opt", giving "Minus", so Method is
            // FunctionHelper.Minus(double).
            minusObj.Method = typeof(FunctionHelper).GetMethod(ToMethodName("MinusOpt"), new System.Type[] { typeof(double) });
            return minusObj;
        }
    }
}
