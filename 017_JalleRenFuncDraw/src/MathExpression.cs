/*
 * Group node holding an ordered list of child nodes; the root of every parse is one of these, and
 * brackets and argument groups create more.
 */
using System.Collections.Generic;
using System.Linq;

namespace JalleRen.FuncDraw
{
    public class MathExpression : MathExpressionBase
    {
        public MathExpression()
        {
            SubExpression = new List<MathExpressionBase>();
        }

        public static MathExpression Parse(string expression)
        {
            return ExpressionAnalyzer.Parse(expression);
        }

        public override string ToString()
        {
            // Concatenates the children in order and pads the result with spaces, so nested groups
            // show as space-delimited runs.
            return " " + SubExpression.Aggregate("", (str, temp) => str + temp.ToString()) + " ";
        }
    }
}
