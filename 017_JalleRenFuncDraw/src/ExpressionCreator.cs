/*
 * Turns a parsed MathExpression into a compiled function of one double and a compiled derivative
 * of that function. Init creates the parameter and folds the parsed tree into a
 * System.Linq.Expressions tree. It compiles that tree, then hands the same tree to
 * DerivativeExpressionUtils and compiles the result. The parameter must exist before the tree is
 * built, because every variable node returns it and both lambdas bind to that one instance. Build
 * wraps parsing and construction and returns null for parse, lexical and argument errors.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Expression = System.Linq.Expressions.Expression;

namespace JalleRen.FuncDraw
{
    public class ExpressionCreator
    {
        /// <summary>
        /// Returns null when parsing or building throws ExpressException, LexicalAnalysisException
        /// or any ArgumentException. The last includes the index error from an empty subexpression
        /// list. Other exceptions, such as the NotSupportedException from a derivative with no
        /// rule, propagate.
        /// </summary>
        public static ExpressionCreator Build(string inputExpress)
        {
            try
            {
                var expression = MathExpression.Parse(inputExpress);
                return new ExpressionCreator(expression);
            }
            catch (Exception e)
            {
                if (e is ExpressException|| e is LexicalAnalysisException)
                {
                    return null;
                }

                if (e is ArgumentException)
                {
                    return null;
                }

                throw;
            }
        }

        public ExpressionCreator(MathExpression math, string variable)
        {
            Init(math, variable);
        }

        public ExpressionCreator(MathExpression math) : this(math, "x")
        {
        }

        private void Init(MathExpression mathExpression, string variable)
        {
            // This is set before BuildExpression, so variable nodes, both lambdas and the
            // derivative tree all share this one parameter.
            _variableX = Expression.Parameter(typeof(double), variable);
            var expression = BuildExpression(mathExpression);

            this.Func = CreateFunc(BuildLambdaExpression(expression));

            var derivativeExpression = DerivativeExpressionUtils.GetDerivativeExpression(expression);
            this.DerivativeFunc = CreateFunc(BuildLambdaExpression(derivativeExpression));
        }

        private LambdaExpression BuildLambdaExpression(
            Expression expression)
        {
            return Expression.Lambda<Func<double, double>>
                (expression, this.VariableX);
        }

        private Expression BuildExpression(MathExpression math)
        {
            return BuildExpressionFromMathSubExpressions(math.SubExpression);
        }

        /// <summary>
        /// Compile runs twice per instance, once for the function and once for its derivative.
        /// </summary>
        private Func<double, double> CreateFunc(LambdaExpression expression)
        {
            return (Func<double, double>) expression.Compile();
        }

        /// <summary>
        /// Combines the accumulated left operand with the binocular's right-hand subexpressions.
        /// "^" maps to Math.Pow, which the derivative code then matches by its name "Pow". Any
        /// other name is built from the binocular's own subexpressions alone.
        /// </summary>
        private Expression BuildBinocularExpression(
            Expression left, BinocularFunction binocular)
        {
            var right = BuildExpressionFromMathSubExpressions(binocular.SubExpression);
            switch (binocular.FunctionName)
            {
                case AddOperator:
                    return Expression.Add(left, right);
                case ReduceOperator:
                    return Expression.Subtract(left, right);
                case MulOperator:
                    return Expression.Multiply(left, right);
                case DivideOperator:
                    return Expression.Divide(left, right);
                case PowOperator:
                    return Expression.Call(typeof(Math).GetMethod("Pow", new []{typeof(double),typeof(double)}),left,right);
                default:
                    return BuildExpressionFromBinocular(binocular);
            }
        }

        /// <summary>
        /// Names listed in AnalyzerUtils.MathOperatorsFlag are built as a nested chain. Any other
        /// binocular becomes a two-argument method call whose arguments are its first two
        /// subexpressions.
        /// </summary>
        private Expression BuildExpressionFromBinocular(BinocularFunction binocular)
        {
            if (AnalyzerUtils.MathOperatorsFlag.Contains(binocular.FunctionName))
            {
                return BuildExpressionFromMathSubExpressions(binocular.SubExpression);
            }

            var left = BuildExpressionFromMathExpression(
                binocular.SubExpression[0]);
            var right = BuildExpressionFromMathExpression(
                binocular.SubExpression[1]);

            return Expression.Call(binocular.Method, left, right);
        }

        /// <summary>
        /// Folds strictly left to right: the first item is the starting operand, and each later
        /// item must be a binocular that extends it. So [a, (- b), (- c)] becomes (a - b) - c.
        /// </summary>
        private Expression BuildExpressionFromMathSubExpressions(List<MathExpressionBase> subs)
        {
            
            var exp = BuildExpressionFromMathExpression(subs[0]);
            if (subs.Count > 1)
            {
                for (var i = 1; i < subs.Count; i++)
                {
                    if (!(subs[i] is BinocularFunction binocular))
                    {
                        throw new ExpressException("不能拼接非二元运算");
                    }

                    exp = BuildBinocularExpression(exp, binocular);
                }

                return exp;
            }

            return exp;
        }

        /// <summary>
        /// Maps one parsed node to a tree node: numbers and pi become constants, the variable
        /// becomes the shared parameter, and nested expressions recurse. An unknown node type
        /// throws ExpressException.
        /// </summary>
        private Expression BuildExpressionFromMathExpression(MathExpressionBase expression)
        {
            if (expression is ConstantExpression constant)
            {
                return Expression.Constant(constant.Constant);
            }

            if (expression is PiExpression)
            {
                return Expression.Constant(Math.PI);
            }

            if (expression is VariableExpression)
            {
                return VariableX;
            }

            if (expression is MonadicFunction monadic)
            {
                // A monadic named "Minus" becomes a Negate node rather than a call, so the
                // derivative code's negation and constant rules apply to it.
                if (monadic.Method.Name == NegateString)
                {
                    return Expression.Negate(
                        BuildExpressionFromMathSubExpressions(monadic.SubExpression));
                }

                return
                    Expression.Call(monadic.Method,
                        BuildExpressionFromMathSubExpressions(monadic.SubExpression));
            }

            if (expression is MathExpression math)
            {
                return BuildExpression(math);
            }

            if (expression is BinocularFunction binocular)
            {
                return BuildExpressionFromBinocular(binocular);
            }

            throw new ExpressException("未实现该运算符");
        }

        private const string NegateString = "Minus";


        private const string AddOperator="+";
        
        private const string MulOperator="*";
        
        private const string ReduceOperator="-";
        
        private const string DivideOperator="/";

        private const string PowOperator = "^";

        public Func<double, double> Func { get; private set; }

        public Func<double, double> DerivativeFunc { get; private set; }

        private ParameterExpression _variableX;

        /// <summary>
        /// Falls back to a new parameter named "x" if this is read before Init sets _variableX.
        /// </summary>
        private ParameterExpression VariableX => _variableX ?? (_variableX =
                                                                    Expression.Parameter(
                                                                        typeof(double),
                                                                        "x"));
    }
}
