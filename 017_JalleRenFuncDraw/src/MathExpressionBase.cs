/*
 * Common node shape: each tree node exposes its children through SubExpression, which stays null
 * unless a derived class sets it.
 */
using System.Collections.Generic;

namespace JalleRen.FuncDraw
{
    public abstract class MathExpressionBase
    {
        protected MathExpressionBase()
        {
        }

        public List<MathExpressionBase> SubExpression { get; set; }
    }
}
