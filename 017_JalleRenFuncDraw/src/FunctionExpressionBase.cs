/*
 * Base for function-call nodes in an expression tree, holding the function name, its MethodInfo,
 * priority and split flag, with argument nodes in SubExpression.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xaml;

namespace JalleRen.FuncDraw
{
    public abstract class FunctionExpressionBase : MathExpressionBase
    {
        protected FunctionExpressionBase()
        {
            // Starts empty, so ToString can aggregate before any argument is added.
            SubExpression = new List<MathExpressionBase>();
        }

        internal MethodInfo Method { get; set; }

        /// <summary>
        /// 优先级
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// 当输入如 sin xx 这样的形式时，是否需要添加运算符号*
        /// </summary>
        public bool CanSplit { get; set; }

        public override string ToString()
        {
            // Gives the name, a space, the sub-expressions' texts joined without separators, and a
            // trailing space.
            return FunctionName+" "+ SubExpression.Aggregate("",
                       (str, temp) => str + temp.ToString())+" ";
        }

        public string FunctionName { get; set; }

    }
}
