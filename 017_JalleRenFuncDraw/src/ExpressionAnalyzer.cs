/*
 * Turns an expression string into a tree. LexicalAnalyzer splits the string into string tokens,
 * then ReadMathematicalFunction and EstablishMathematicalExpression walk those tokens with the
 * cursor shared in MathFunctionParts, and MathPriority regroups the flat sibling lists by
 * priority. The two readers recurse into each other: a function name pulls in its operand by
 * reading one more item, and an opening bracket starts a nested MathExpression that runs until a
 * ")" or "," is reached. Malformed input is reported with ExpressException or ArgumentException.
 */
using System;
using System.Linq;
using System.Globalization;

namespace JalleRen.FuncDraw
{
    internal static class ExpressionAnalyzer
    {
        internal static MathExpression Parse(string str)
        {
            LexicalAnalyzer analyzer = new LexicalAnalyzer(str);
            // Current starts at 0, so reading begins at the first token.
            var functionParts = new MathFunctionParts { Parts = analyzer.Parse() };
            return TranslateMathApartsToExpression(functionParts);
        }

        private static MathExpression TranslateMathApartsToExpression(MathFunctionParts functionParts)
        {
            // 定义根函数, 整个算式就是包含在根函数对象中
            MathExpression mathExpression = new MathExpression();
            // Fills the root with a flat list of siblings first; the priority pass has to run
            // afterwards because it only rearranges nodes that already exist.
            EstablishMathematicalExpression(functionParts, mathExpression);
            MathPriority.ParsePriority(mathExpression);
            return mathExpression;
        }

        /// <summary>
        /// Reads items into math until the tokens run out or a ")" or "," follows an item; that
        /// closing token is consumed so the caller resumes after it.
        /// </summary>
        private static void EstablishMathematicalExpression(MathFunctionParts functionParts, MathExpressionBase math)
        {
            while (functionParts.Current < functionParts.Parts.Count)
            {
                var expression = ReadMathematicalFunction(functionParts);
                if (expression != null)
                {
                    // An operator that reads forward needs something before it, so a group that
                    // starts with such an operator is refused.
                    if (math.SubExpression.Count == 0 && expression is BinocularFunction && (expression as BinocularFunction).ReadForward)
                    {
                        throw new ExpressException("函数开始不能添加双目运算符 ");
                    }
                    // A constant may only open a group; later constants have to arrive as operands
                    // inside a function node, so two adjacent numbers such as "1 2" throw here.
                    if (expression is ConstantExpression && math.SubExpression.LastOrDefault() != null)
                    {
                        throw new ExpressException("常数表达式必须配合操作符");
                    }
                    math.SubExpression.Add(expression);
                }

                // 一些特殊情况下跳出循环
                if (functionParts.Current < functionParts.Parts.Count && (functionParts.Parts[functionParts.Current] == AnalyzerUtils.RightBracketString || functionParts.Parts[functionParts.Current] == ","))
                {
                    // Consuming the closing token here is what returns control to the bracket or
                    // function that opened this group.
                    functionParts.Current++;
                    return;
                }
            }
        }

        /// <summary>
        /// Consumes exactly one token and returns the node it starts, reading further tokens when
        /// that node needs operands; returns null at the end of input or on a ")" or "," token.
        /// </summary>
        private static MathExpressionBase ReadMathematicalFunction(MathFunctionParts functionParts)
        {
            if (functionParts.Current < functionParts.Parts.Count)
            {
                var str = functionParts.Parts[functionParts.Current];
                functionParts.Current++;
                // 如果是常数，数据不支持连续的常数，比如：1 2
                double possibleNumber;
                // Invariant culture keeps "." as the decimal point whatever the machine locale;
                // Float accepts signs and exponents such as "1e3", and AllowThousands lets "1,000"
                // parse as 1000.
                if (double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out possibleNumber))
                {
                    return new ConstantExpression()
                    {
                        Constant = possibleNumber
                    };
                }
                // Names registered in FunctionManager are checked before brackets, the variable
                // and named constants, so they take precedence over those cases.
                if (FunctionManager.IsMathFunctionName(str))
                {
                    var topFunction = FunctionManager.BuildFunctionExpression(str);
                    // The item right after a function name becomes its first operand; for the
                    // tokens sin ( x ), that operand is the bracket group holding x.
                    var nextFunction = ReadMathematicalFunction(functionParts);
                    if (nextFunction == null)
                    {
                        throw new ExpressException("运算符后面没有函数");
                    }
                    topFunction.SubExpression.Add(nextFunction);
                    // 如果当前函数是双目的，需要将下一个函数当做函数的
                    if (topFunction is BinocularFunction)
                    {
                        if ((topFunction as BinocularFunction).ReadForward)
                        {
                            // A forward-reading operator already has its operand, so it returns at
                            // once, but a second such operator straight after it is refused.
                            if (nextFunction is BinocularFunction && (nextFunction as BinocularFunction).ReadForward)
                            {
                                throw new ExpressException("运算符之后不能添加双目运算符");
                            }
                            return topFunction;
                        }
                        else if ((topFunction as BinocularFunction).ReadForward == false)
                        {
                            // An operator that does not read forward takes a second operand from
                            // the following tokens, up to the next ")" or ",". For f ( 2 , 8 ),
                            // the first operand is the group that stopped at the comma and the
                            // second is 8, ended by the closing bracket.
                            var expression = new MathExpression();
                            EstablishMathematicalExpression(functionParts, expression);
                            topFunction.SubExpression.Add(expression);
                        }
                    }
                    return topFunction;
                }

                // 如果是左括号，证明接下来还会有复杂表达式，继续读取
                if (str[0] == '(')
                {
                    // The bracket token is already consumed, so the nested group begins with the
                    // token after it.
                    var exp = new MathExpression();
                    EstablishMathematicalExpression(functionParts, exp);
                    return exp;
                }
                // 如果是变量
                if (str == AnalyzerUtils.Variable)
                {
                    // Only the exact lowercase token "x" is treated as the variable.
                    return new VariableExpression();
                }
                // 如果是右括号
                if (str == AnalyzerUtils.RightBracketString)
                {
                    return null;
                }

                // Constant names are matched case-insensitively, so "PI" and "pi" both resolve to
                // the same shared ConstantExpression instance.
                if (AnalyzerUtils.ConstantExpression.Keys.Contains(str.ToLower()))
                {
                    return AnalyzerUtils.ConstantExpression[str.ToLower()];
                }

                if (str == ",")
                {
                    return null;
                }
                // 在这里文本所有的语义分析必须全部成功，不然表达式无法进行计算
                throw new ArgumentException("发现无法识别字符" + str);
            }
            // Reached only when the cursor is already past the last token.
            return null;
        }
    }
}
