/*
 * A numeric literal node whose text uses the invariant culture, so 2.5 prints as "2.5" in any
 * locale.
 */
using System.Globalization;

namespace JalleRen.FuncDraw
{
    public class ConstantExpression : MathExpressionBase
    {
        public double Constant { get; set; }

        public override string ToString()
        {
            return this.Constant.ToString(CultureInfo.InvariantCulture);
        }
    }
}
