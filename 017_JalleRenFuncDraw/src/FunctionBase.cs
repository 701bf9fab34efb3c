/*
 * Base for each registered function: it stores the token name the parser matches and requires
 * BuildFunctionExpression to produce a node for that name. ToMethodName turns a suffixed name into
 * the FunctionHelper method name used for reflection.
 */
using System;

namespace JalleRen.FuncDraw
{
    internal abstract class FunctionBase
    {
        protected FunctionBase(string opt)
        {
            FunctionName = opt;
        }

        private const string TriEndWord = "MathOpt";
        private const string GenEndWord = "Opt";

        public abstract FunctionExpressionBase BuildFunctionExpression();

        public string FunctionName { get; set; }

        public override string ToString()
        {
            return FunctionName;
        }

        /// <summary>
        /// "MathOpt" is tested before "Opt", so "AcosMathOpt" gives "Acos" rather than "AcosMath";
        /// "SqrtOpt" gives "Sqrt", and any string without either suffix throws.
        /// </summary>
        protected static string ToMethodName(string s)
        {
            if (s.EndsWith(TriEndWord))
            {
                return s.Substring(0, s.Length - TriEndWord.Length);
            }
            if (s.EndsWith(GenEndWord))
            {
                return s.Substring(0, s.Length - GenEndWord.Length);
            }
            throw new ArgumentException(s + "不是有效的MathOptBase派生类类型名");
        }
    }
}
