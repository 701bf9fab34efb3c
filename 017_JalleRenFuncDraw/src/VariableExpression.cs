/*
 * Expression node for the variable, which always renders as "x".
 */
namespace JalleRen.FuncDraw
{
    public class VariableExpression: MathExpressionBase
    {
        public override string ToString()
        {
            return "x";
        }
    }
}
