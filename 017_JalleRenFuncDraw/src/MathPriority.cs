/*
 * Rewrites a parsed tree in place so operators with a higher Priority bind to their neighbours
 * before those with a lower one. ParsePriority works bottom-up: it fixes every child first and
 * then, within the current sibling list, handles each distinct positive-priority function name
 * from highest level to lowest through DoMathExpressionPriority. That helper either nests an
 * operator into a splittable lower-priority predecessor or pairs it with a plain predecessor in a
 * new group. It reports whether a nesting happened, so the caller can revisit names at the same
 * level.
 */
using System.Collections.Generic;
using System.Linq;

namespace JalleRen.FuncDraw
{
    public static class MathPriority
    {
        public static void ParsePriority(MathExpressionBase expression)
        {
            // Leaves such as constants and variables have a null or empty SubExpression, which
            // ends the recursion.
            if (expression.SubExpression != null && expression.SubExpression.Any())
            {
                for (int i = 0; i < expression.SubExpression.Count; i++)
                {
                    // Children are rearranged before their parent, so each sibling list sees
                    // operands that are already grouped.
                    ParsePriority(expression.SubExpression[i]);
                }

                // 依次遍历终端
                if (expression.SubExpression.Count == 1)
                {
                    return;
                }
                // Two siblings where one is not a function need no regrouping, for example an
                // operand followed by one operator.
                if (expression.SubExpression.Count == 2 && expression.SubExpression.Any(temp => !(temp is FunctionExpressionBase)))
                {
                    return;
                }

                // One entry per function name with Priority above zero, highest first; DistinctBy
                // keeps the first entry for a repeated name. Functions with Priority zero or below
                // are never moved here.
                var sortedExps = expression.SubExpression.Where(temp => temp is FunctionExpressionBase && (temp as FunctionExpressionBase).Priority > 0)
                        .OrderByDescending(temp => (temp as FunctionExpressionBase).Priority).Select(temp => new
                        {
                            FunctionalName = (temp as FunctionExpressionBase).FunctionName,
                            Level = (temp as FunctionExpressionBase).Priority
                        }).DistinctBy(temp => temp.FunctionalName).ToList();
                for (int i = 0; i < sortedExps.Count; i++)
                {
                    if (DoMathExpressionPriority(expression, sortedExps[i].FunctionalName))
                    {
                        // After a nesting the loop restarts at the first name of the same level.
                        // With entries A and B at 1000 and C at 100, a change at B sets i to -1,
                        // so the next pass handles A again.
                        i = sortedExps.FindIndex(temp => temp.Level == sortedExps[i].Level) - 1;
                    }
                }
            }
        }

        /// <summary>
        /// Scans siblings from index 1 because each match needs a left neighbour; returns true only
        /// when the first case below nested an operator.
        /// </summary>
        private static bool DoMathExpressionPriority(MathExpressionBase expression, string functionName)
        {
            var flag = false;
            for (int i = 1; i < expression.SubExpression.Count; i++)
            {
                if (expression.SubExpression[i] is FunctionExpressionBase && (expression.SubExpression[i] as FunctionExpressionBase).Priority > 0)
                {
                    var func = (expression.SubExpression[i] as FunctionExpressionBase);
                    if (func.FunctionName != functionName)
                    {
                        continue;
                    }
                    if (expression.SubExpression[i - 1] is FunctionExpressionBase)
                    {
                        var subBot = (expression.SubExpression[i - 1] as FunctionExpressionBase);
                        // The left neighbour absorbs the matched operator only if CanSplit is set
                        // and its Priority is lower. With neighbour P holding [a] at 100 and
                        // operator F at 1000, F leaves the list and P's children become [a, F].
                        if (subBot.CanSplit && subBot.Priority < func.Priority)
                        {
                            expression.SubExpression.Remove(func);
                            MathExpressionBase element;
                            // A single child is reused as it is; several children are wrapped in a
                            // new MathExpression that takes over the same list object.
                            if (subBot.SubExpression.Count == 1)
                            {
                                element = subBot.SubExpression[0];
                            }
                            else
                            {
                                element = new MathExpression
                                {
                                    SubExpression = subBot.SubExpression
                                };
                            }
                            // The removal shifted the next sibling into index i, so stepping back
                            // lets the loop's increment land on it.
                            i--;
                            subBot.SubExpression = new List<MathExpressionBase> { element, func };
                            flag = true;
                        }
                    }
                    else
                    {
                        // With only two siblings, the pair already forms the whole group, so it is
                        // left alone.
                        if (expression.SubExpression.Count > 2)
                        {
                            // Example: [x, F, G] with F at index 1 becomes [[x, F], G], and i ends
                            // at 0, so the scan continues with G.
                            var bot = expression.SubExpression[i - 1];
                            var expr = new MathExpression();
                            i--;//Remove后下标会变化
                            expression.SubExpression.Remove(bot);
                            expression.SubExpression.Remove(func);
                            expr.SubExpression.Add(bot);
                            expr.SubExpression.Add(func);
                            expression.SubExpression.Insert(i, expr);
                        }
                    }
                }
            }
            return flag;
        }
    }
}
