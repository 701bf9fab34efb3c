/*
 * Expression node type with only an empty constructor, adding nothing to MathExpressionBase.
 */
namespace JalleRen.FuncDraw
{
    public class PiExpression : MathExpressionBase
    {
        public PiExpression()
        {

        }
    }
}
