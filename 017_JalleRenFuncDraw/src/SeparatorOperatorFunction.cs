/*
 * Registers "," as a function name so the parser recognises the separator; its node carries only
 * that name, with no ExecuteFunc or Method.
 */
namespace JalleRen.FuncDraw
{
    [Function]
    internal class SeparatorOperatorFunction : FunctionBase
    {
        public SeparatorOperatorFunction() : base(",")
        {
        }

        public override FunctionExpressionBase BuildFunctionExpression()
        {
            return new MonadicFunction
            {
                FunctionName = FunctionName
            };
        }
    }
}
