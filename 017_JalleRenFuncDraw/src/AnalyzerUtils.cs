/*
 * Shared constants and helpers for the parser: priority levels, reserved tokens, operator
 * character sets, and the named constants pi and e.
 */
using System.Collections.Generic;
using System.Linq;

namespace JalleRen.FuncDraw
{
    internal static class AnalyzerUtils
    {
        /// <summary>
        /// Priority values for function nodes; MathPriority handles larger Priority values first.
        /// </summary>
        public const int HightPriority = 1000;
        public const int NormalPriority = 100;

        /// <summary>
        /// Equals MinusOperatorFunction.Minus, the registered name of the negation node.
        /// </summary>
        public const string Minus = "-1*";
        public const string Variable = "x";
        public const string RightBracketString = ")";
        public const char LeftBracketString = '(';
        public const char AbsFlag = '|';

        internal static bool IsLeftBracket(char c)
        {
            return c == LeftBracketString;
        }

        /// <summary>
        /// Precondition: Current is at least 1, since the part before the cursor is inspected. A
        /// "|" counts as an opening bar when an even number of bars precede it: in | x |, the first
        /// bar has 0 before it and counts as opening, while the last has 1 and does not.
        /// </summary>
        internal static bool IsAbsOperator(MathFunctionParts functionParts)
        {
            if (functionParts.Parts[functionParts.Current - 1].Equals(AbsFlag.ToString()))
            {
                var count = functionParts.Parts.Take(functionParts.Current - 1)
                    .Count(x => x.Equals(AbsFlag.ToString()));
                if (count % 2 == 0)
                {
                    return true;
                }
            }
            return false;
        }

        internal static List<char> HightPriorityOpt { get; } = new List<char>
        {
            '^',
            '*',
            '/',
        };

        /// <summary>
        /// Each name maps to one shared ConstantExpression instance, which the parser returns for
        /// every occurrence of that name.
        /// </summary>
        internal static Dictionary<string, ConstantExpression> ConstantExpression { get; } = new Dictionary<string, ConstantExpression>
        {
            {
                "pi",new ConstantExpression()
                {
                    Constant= System.Math.PI
                }
            },
            {
                "e",new ConstantExpression()
                {
                    Constant= System.Math.E
                }
            }
        };

        internal static readonly List<char> MathOperators = new List<char>
        {
            '+',
            '-',
            '*',
            '/',
            '^'
        };
        /// <summary>
        /// The same operators as one-character strings, for comparing against string tokens.
        /// </summary>
        internal static readonly List<string> MathOperatorsFlag = new List<string>(MathOperators.Select(x => x.ToString()));
    }
}
