/*
 * Builds symbolic derivatives of expression trees in one double parameter, returning a new tree
 * rather than a number. GetDerivativeExpression dispatches on node kind and recurses through
 * BuildDerivativeForBinaryExpression, BuildDerivativeForSingleArg and BuildDerivativeForArgs, and
 * those call back into it for every operand, so the chain rule is applied at each level. The
 * leaves are the parameter, whose derivative is 1, and constants, whose derivative is 0. Method
 * calls are matched by method name only, never by declaring type. The rebuilt derivatives call
 * FunctionHelper methods looked up by those same names. A node with no rule makes the helpers
 * return null, which ends in NotSupportedException.
 */
using System;
using System.Linq.Expressions;
using Expression = System.Linq.Expressions.Expression;

namespace JalleRen.FuncDraw
{
    public static class DerivativeExpressionUtils
    {
        /// <summary>
        /// Derivative of |u| from u and u': it is u' where u &gt; 0 and -u' otherwise, so at u = 0
        /// it gives -u'. For u = x at x = -2 the tree yields -1.
        /// </summary>
        private static Expression DAbs(Expression e, Expression de)
        {
            return Expression.Condition(
                Expression.GreaterThan(e, Expression.Constant(0.0)),
                de,
                Expression.Negate(de)
                );
        }

        /// <summary>
        /// Both operand derivatives are built before the node type is checked, so an operand with
        /// no rule throws even inside a supported operator. Any operator other than the four
        /// arithmetic ones returns null.
        /// </summary>
        private static Expression BuildDerivativeForBinaryExpression(
            BinaryExpression binaryExpression)
        {
            var left = binaryExpression.Left;
            var right = binaryExpression.Right;
            
            var dleft = GetDerivativeExpression(binaryExpression.Left);
            var dright = GetDerivativeExpression(binaryExpression.Right);
            if (binaryExpression.NodeType == ExpressionType.Add)
            {
                return Expression.Add(dleft, dright);
            }

            if (binaryExpression.NodeType == ExpressionType.Subtract)
            {
                return Expression.Subtract(dleft, dright);
            }

            if (binaryExpression.NodeType == ExpressionType.Multiply)
            {
                // When one factor is a literal constant, the product rule shrinks to c·v' or u'·c,
                // so 3*x gives 3*1 rather than 0*x + 3*1.
                if (IsConstantExpression(left))
                {
                    return Expression.Multiply(left, dright);
                }

                if (IsConstantExpression(right))
                {
                    return Expression.Multiply(dleft, right);
                }

                return Expression.Add(Expression.Multiply(dleft, right),
                    Expression.Multiply(left, dright));
            }

            // This is the quotient rule (u'v - uv')/v². A constant numerator shortens it to
            // -(c·v')/v². A constant denominator gives u'·c/c², which equals u'/c; for x/4 the
            // tree is 1*4/(4*4) = 0.25.
            if (binaryExpression.NodeType == ExpressionType.Divide)
            {
                Expression numerator;
                if (IsConstantExpression(left))
                {
                    numerator = Expression.Negate(Expression.Multiply(left, dright));
                }
                else if (IsConstantExpression(right))
                {
                    numerator = Expression.Multiply(dleft, right);
                }
                else
                {
                    numerator = Expression.Subtract(Expression.Multiply(dleft, right),
                        Expression.Multiply(left, dright));
                }

                var denominator = Expression.Multiply(right, right);
                return Expression.Divide(numerator, denominator);
            }

            return null;
        }
        
        /// <summary>
        /// Each type test runs in turn and a later match would overwrite dExpression. The node
        /// kinds tested do not overlap, so at most one branch sets it.
        /// </summary>
        public static Expression GetDerivativeExpression(Expression expression)
        {
            Expression dExpression = null;
            if (expression is BinaryExpression bExpression)
            {
                dExpression = BuildDerivativeForBinaryExpression(bExpression);
            }

            if (expression is ParameterExpression)
            {
                dExpression = Expression.Constant(1.0);
            }

            if (expression is System.Linq.Expressions.ConstantExpression)
            {
                dExpression = Expression.Constant(0.0);
            }

            // Any unary node other than Negate, such as a conversion, passes its operand's
            // derivative through unchanged.
            if (expression is UnaryExpression ueExpression)
            {
                dExpression = GetDerivativeExpression(ueExpression.Operand);
                if (expression.NodeType == ExpressionType.Negate)
                {
                    dExpression = Expression.Negate(dExpression);
                }
            }

            if (expression is MethodCallExpression methodCallExpression)
            {
                // One-argument calls use the single-argument rules and two-argument calls use the
                // rewriting rules. Any other argument count leaves dExpression null and ends in
                // NotSupportedException.
                if (methodCallExpression.Arguments.Count == 1)
                {
                    dExpression = BuildDerivativeForSingleArg(methodCallExpression);
                }

                if (methodCallExpression.Arguments.Count == 2)
                {
                    dExpression = BuildDerivativeForArgs(methodCallExpression);
                }
            }

            if (dExpression == null)
            {
                throw new NotSupportedException();
            }

            return dExpression;
        }

        /// <summary>
        /// Each rule multiplies by u', the derivative of the argument, as the chain rule requires.
        /// A method name with no rule returns null.
        /// </summary>
        private static Expression BuildDerivativeForSingleArg(
            MethodCallExpression methodCallExpression)
        {
            var argument = methodCallExpression.Arguments[0];
            var dexpression = GetDerivativeExpression(argument);
            if (methodCallExpression.Method.Name == AbsOpt)
            {
                return DAbs(argument, dexpression);
            }

            if (methodCallExpression.Method.Name == LnOpt)
            {
                return Expression.Multiply(Expression.Divide(Expression.Constant(1.0), argument),
                    dexpression);
            }

            // The original call node is reused as the denominator: d sqrt(u) = 0.5/sqrt(u)·u'. For
            // u = x at x = 4 this gives 0.5/2 = 0.25.
            if (methodCallExpression.Method.Name == SqrtOpt)
            {
                return Expression.Multiply(
                    Expression.Divide(Expression.Constant(0.5), methodCallExpression),
                    dexpression
                );
            }

            // d acos(u) = -u'/sqrt(1 - u²); the asin rule below is the same without the sign. Both
            // denominators vanish at |u| = 1.
            if (methodCallExpression.Method.Name == AcosOpt)
            {
                return Expression.Divide(
                    Expression.Negate(dexpression),
                    Expression.Call(typeof(FunctionHelper).GetMethod(SqrtOpt),
                        Expression.Subtract(Expression.Constant(1.0), Expression.Multiply(argument, argument)))
                );
            }

            if (methodCallExpression.Method.Name == AsinOpt)
            {
                return Expression.Divide(
                    dexpression,
                    Expression.Call(typeof(FunctionHelper).GetMethod(SqrtOpt),
                        Expression.Subtract(Expression.Constant(1.0), Expression.Multiply(argument, argument)))
                );
            }

            // d atan(u) = u'/(1 + u²), so for u = x at x = 1 the result is 0.5.
            if (methodCallExpression.Method.Name == AtanOpt)
            {
                var deno = Expression.Add(Expression.Constant(1.0),
                    Expression.Multiply(argument, argument));
                return Expression.Divide(dexpression, deno);
            }

            if (methodCallExpression.Method.Name == CosOpt)
            {
                return Expression.Multiply(
                    Expression.Negate(
                        Expression.Call(typeof(FunctionHelper).GetMethod(SinOpt),argument)),
                    dexpression
                );
            }

            if (methodCallExpression.Method.Name == SinOpt)
            {
                return Expression.Multiply(
                    Expression.Call(typeof(FunctionHelper).GetMethod(CosOpt),argument),
                    dexpression
                );
            }

            // d tan(u) = sec²(u)·u', built from a fresh FunctionHelper Sec call rather than from
            // the original node.
            if (methodCallExpression.Method.Name == TanOpt)
            {
                var sec= Expression.Call(typeof(FunctionHelper).GetMethod(SecOpt), argument);
                var sec2 = Expression.Multiply(sec, sec);
                return Expression.Multiply(sec2, dexpression);
            }

            if (methodCallExpression.Method.Name == CotOpt)
            {
                var csc = Expression.Call(typeof(FunctionHelper).GetMethod(CscOpt),argument);
                var csc2 = Expression.Multiply(csc, csc);
                return Expression.Multiply(Expression.Negate(csc2), dexpression);
            }
            
            // Csc and Sec both reuse the original call node as a factor: d csc(u) =
            // -csc(u)·cot(u)·u' and d sec(u) = sec(u)·tan(u)·u'.
            if (methodCallExpression.Method.Name == CscOpt)
            {
                var cot = Expression.Call(typeof(FunctionHelper).GetMethod(CotOpt),argument);
                return Expression.Multiply(Expression.Negate(Expression.Multiply(methodCallExpression, cot)),dexpression);
            }

            if (methodCallExpression.Method.Name == SecOpt)
            {
                var tan = Expression.Call(typeof(FunctionHelper).GetMethod(TanOpt),argument);
                return Expression.Multiply(Expression.Multiply(methodCallExpression, tan),dexpression);
            }
            return null;
        }

        /// <summary>
        /// Two-argument calls are rewritten into forms that the other rules already differentiate.
        /// </summary>
        private static Expression BuildDerivativeForArgs(
            MethodCallExpression methodCallExpression)
        {
            var expressions = methodCallExpression.Arguments;
            var left = expressions[0];
            var right = expressions[1];
            // Log with arguments a and b is differentiated as the quotient Ln(a)/Ln(b). A call
            // node is never a literal constant, so the full quotient rule always applies here.
            if (methodCallExpression.Method.Name == LogOpt)
            {
                return BuildDerivativeForBinaryExpression(Expression.Divide(
                    Expression.Call(typeof(FunctionHelper).GetMethod(LnOpt),left),
                    Expression.Call(typeof(FunctionHelper).GetMethod(LnOpt),right)
                    ));
            }

            // Uses logarithmic differentiation, d(u^v) = u^v·d(v·ln u), with the original call as
            // the u^v factor. This also catches Math.Pow calls, since only the name is compared.
            // For x^2 at x = 3 the result is 9·(2/3) = 6.
            if (methodCallExpression.Method.Name == PowOpt)
            {
                return Expression.Multiply(BuildDerivativeForBinaryExpression(
                        Expression.Multiply(right,Expression.Call(typeof(FunctionHelper).GetMethod(LnOpt),left))),
                    methodCallExpression);
            }

            // root(a, b), the root of b to degree a, is treated as b^(1/a) and differentiated through
            // the power rule.
            if (methodCallExpression.Method.Name == RootOpt)
            {
                return GetDerivativeExpression(Expression.Call(typeof(FunctionHelper).GetMethod(PowOpt),right,
                    Expression.Divide(Expression.Constant(1.0), left)));
            }
            return null;
        }

        /// <summary>
        /// These names are compared with the MethodInfo.Name of calls in the tree and are also used
        /// to look up FunctionHelper methods for the rebuilt derivative.
        /// </summary>
        private const string AbsOpt = "Abs";
        
        private const string LnOpt = "Ln";

        private const string SqrtOpt = "Sqrt";
        
        private const string AcosOpt = "Acos";
        
        private const string AsinOpt = "Asin";
        
        private const string AtanOpt = "Atan";
        
        private const string CosOpt = "Cos";
        
        private const string CotOpt = "Cot";
        
        private const string CscOpt = "Csc";
        
        private const string SecOpt = "Sec";
        
        private const string SinOpt = "Sin";
        
        private const string TanOpt = "Tan";

        private const string LogOpt = "Log";
        
        private const string PowOpt = "Pow";

        private const string RootOpt = "Root";

        /// <summary>
        /// Counts a literal constant, or any chain of negations around one such as -(-3), as
        /// constant. A compound sub-expression such as (2*3) is not counted, even when it contains
        /// no parameter, so it goes through the general product or quotient rule.
        /// </summary>
        private static bool IsConstantExpression(Expression expression)
        {
            if (expression is System.Linq.Expressions.ConstantExpression)
            {
                return true;
            }

            return expression is UnaryExpression unaryExpression &&
                   expression.NodeType == ExpressionType.Negate && IsConstantExpression(unaryExpression.Operand);

        }
    }
}
