/*
 * Turns a formula string into a flat token list of numbers, words, one-character operators and
 * brackets, plus an inserted "*" for implied multiplication and "-1*" for a unary minus. Parse
 * first normalises the text (lower case, full-width to half-width, checks, sign folding and space
 * removal, then each '|' pair rewritten as " abs(" and ")"), then scans it left to right. Helpers
 * return the index of the last character they used so the loop resumes after it. MathAparts is
 * never cleared, so a second Parse on one instance appends to the earlier tokens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JalleRen.Core.Extensions;

namespace JalleRen.FuncDraw
{
    internal class LexicalAnalyzer
    {
        #region Constructors
        public LexicalAnalyzer(string express)
        {
            if (string.IsNullOrEmpty(express))
            {
                // Null and empty both throw here, so later methods can index Expression without a
                // length check.
                throw new ArgumentNullException("表达式不允许为空");
            }
            this.Expression = express;
            Init();
        }
        #endregion

        #region Fields
        /// <summary>
        /// Scratch buffer shared by ReadNum and ParseMul, cleared after each token.
        /// </summary>
        private StringBuilder FuncBuffer { get; } = new StringBuilder(16);

        private List<string> MathAparts { get; } = new List<string>();

        private List<Func<char, bool>> PlusMinusLeftPredicates;

        private List<Func<char, bool>> PlusMinusRightPredicates;
        #endregion

        #region Private methods
        private void Init()
        {
            PlusMinusLeftPredicates = new List<Func<char, bool>>
            {
                AnalyzerUtils.MathOperators.Contains,
                c => c == '(',
                c => c == ',',
                AreAbs
            };
            PlusMinusRightPredicates = new List<Func<char, bool>>
            {
                char.IsDigit,
                char.IsLetter,
                c => c == '(',
                c => c == '|',
                c => c == ' '
            };
        }
        #endregion

        #region Public methods
        public List<string> Parse()
        {
            // Lower-casing first means function names and the "x" test in ParseLeftBracket match
            // whatever case was typed.
            Expression = Expression.ToLower();
            Expression = ToDBC(Expression);
            // Validation sees the text after width conversion but before sign folding and abs
            // rewriting; e.g. "(1+2" throws.
            Validate(Expression);
            // Each pattern is replaced in a single pass, so e.g. "1--2" becomes "1+2" but "1---2"
            // becomes "1+-2"; every space is also removed here.
            RemoveDistinct();
            // Runs after space removal, so the space in each inserted " abs(" is the only kind the
            // scan sees, and ParseMul uses it to decide on an implied "*".
            Expression = ParseAbs(Expression);
            var e = Expression;
            for (var i = 0; i < e.Length; i++)
            {
                var c = e[i];
                if (char.IsLetter(c))
                {
                    i = ParseMul(i);
                }
                else if (char.IsDigit(c))
                {
                    i = ReadNum(i);
                }
                else if (IsPositiveMinus(e, i, c))
                {
                    // A '+' that qualifies as a sign adds no token, since ParseMinus emits "-1*"
                    // only for '-'; other '+' and '-' reach the last branch as binary operators.
                    i = ParseMinus(i);
                }
                else if (c == '(')
                {
                    // ParseLeftBracket adds "(" itself, sometimes after a "*", so the loop must
                    // not add it again.
                    ParseLeftBracket(i);
                }
                else if (c != ' ')
                {
                    // Remaining characters such as operators, ')' and ',' each become a
                    // one-character token.
                    MathAparts.Add(c.ToString());
                }
            }
            return MathAparts;
        }

        private string ParseAbs(string express)
        {
            var i = 0;
            return ParseAbs(ref i, express);
        }

        /// <summary>
        /// Each '(' starts a nested call with its own isAbs flag, so a '|' pair is matched only
        /// within one bracket level; the call returns with i on the matching ')', which the
        /// caller's i++ then steps past.
        /// </summary>
        private string ParseAbs(ref int i, string express)
        {
            var isAbs = false;
            while (i < express.Length)
            {
                if (express[i] == '|')
                {
                    if (isAbs)
                    {
                        // A closing '|' is replaced one-for-one by ")", so the length and i stay
                        // in step.
                        express = express.Remove(i, 1).Insert(i, ")");
                    }
                    else
                    {
                        express = express.Remove(i, 1).Insert(i, " abs(");
                        // Puts i on the '(' of " abs(" so the loop's i++ lands after it; e.g.
                        // "|x|" becomes " abs(x)".
                        i += " abs(".Length - 1;
                    }
                    isAbs = !isAbs;
                }
                else if (express[i] == '(')
                {
                    i++;
                    express = ParseAbs(ref i, express);
                }
                else if (express[i] == ")"[0])
                {
                    if (isAbs)
                    {
                        // An open '|' that meets a ')' at its own level throws; e.g. "(|x)|".
                        throw new LexicalAnalysisException("绝对值不匹配");
                    }
                    break;
                }
                i++;
            }
            return express;
        }

        /// <summary>
        /// 判断+-是否为正负号:位于开头或左侧为运算符、括号、逗号,且右侧为数字、字母、左括号或绝对值符号
        /// </summary>
        private bool IsPositiveMinus(string str, int i, char ch)
        {
            // "-" is unary only when followed by a digit, letter, "(", "|" or the space before an
            // inserted " abs(", and at the start or
            // after an operator, "(", "," or an opening "|".
            if (i + 1 < str.Length && (ch == '-' || ch == '+') && PlusMinusRightPredicates.Any(predicate => predicate(str[i + 1])))
            {
                // e.g. in "(-3" the '-' follows '(' and precedes a digit, so it is a sign.
                return i == 0 || PlusMinusLeftPredicates.Any(predicate => predicate(str[i - 1]));
            }
            return false;
        }

        private bool AreAbs(char str)
        {
            if (str == '|')
            {
                // A '|' counts as opening only when the last token emitted is "(".
                return MathAparts.Last() == '(' + "";
            }
            return false;
        }

        private int ParseMinus(int i)
        {
            if (Expression[i] == '-')
            {
                // "-3" yields "-1*" then "3"; i comes back unchanged so the operand is read on the
                // next pass.
                MathAparts.Add("-1*");
            }
            return i;
        }

        /// <summary>
        /// 去除重复的正负号
        /// </summary>
        private void RemoveDistinct()
        {
            var str = Expression;
            str = str.Replace("+-", "-");
            str = str.Replace("-+", "-");
            str = str.Replace("--", "+");
            str = str.Replace(" ", "");
            Expression = str;
        }

        private void ParseLeftBracket(int i)
        {
            // A '(' after a digit or ')', or when the last token is "x", gets an implied "*"; e.g.
            // "2(x+1)" gives "2", "*", "(", while "abs(" adds none since only "x" is tested.
            if (i == 0 || !char.IsDigit(Expression[i - 1]) && MathAparts.LastOrDefault() != "x" && Expression[i - 1] + "" != ")")
            {
                MathAparts.Add("(");
                return;
            }
            MathAparts.Add("*");
            MathAparts.Add("(");
        }

        private int ParseMul(int i)
        {
            var ch = Expression[i];
            // A word directly after a digit or ')' gets an implied "*"; e.g. "2x" gives "2", "*",
            // "x".
            if (i == 0 || !char.IsDigit(Expression[i - 1]) && Expression[i - 1] != ")"[0])
            {
                // A word, number or ")" parted from a word by a space multiplies, as in "abs"
                // after an inserted " abs(".
                if (i > 1 && Expression[i - 1] == ' ' && (char.IsLetterOrDigit(Expression[i - 2]) || Expression[i - 2] == ')'))
                {
                    MathAparts.Add("*");
                }
            }
            else
            {
                MathAparts.Add("*");
            }
            FuncBuffer.Append(ch);
            // Letters and digits after the first letter join the word, so "x2" is one token, not x
            // times 2.
            while (i + 1 < Expression.Length && char.IsLetterOrDigit(Expression[i + 1]))
            {
                FuncBuffer.Append(Expression[++i]);
            }
            MathAparts.Add(FuncBuffer.ToString());
            FuncBuffer.Clear();
            return i;
        }

        private int ReadNum(int i)
        {
            var ch = Expression[i];
            FuncBuffer.Append(ch);
            // A number ends at the first character that is neither digit nor '.'; e.g. "3.5x"
            // gives "3.5", then ParseMul sees the digit before "x" and adds "*".
            while (i + 1 < Expression.Length && (char.IsDigit(Expression[i + 1]) || Expression[i + 1] == '.'))
            {
                FuncBuffer.Append(Expression[++i]);
            }
            MathAparts.Add(FuncBuffer.ToString());
            FuncBuffer.Clear();
            return i;
        }

        private string Expression
        {
            get;
            set;
        }

        /// <summary>
        /// Each check throws LexicalAnalysisException with its own message before any rewriting
        /// happens.
        /// </summary>
        private static void Validate(string expression)
        {
            if (expression.ContainsCount('(') != expression.ContainsCount(')'))
            {
                throw new LexicalAnalysisException();
            }
            if (expression.Contains('='))
            {
                throw new LexicalAnalysisException("表达式中不应该包括'='");
            }
            if (expression.ContainsCount('|') % 2 == 1)
            {
                throw new LexicalAnalysisException("绝对值符号'|'没有成对出现");
            }
        }
        /// <summary>
        /// 全角转半角
        /// </summary>
        private static string ToDBC(string str)
        {
            var charArray = str.ToCharArray();
            for (var i = 0; i < charArray.Length; i++)
            {
                // The ideographic space U+3000 becomes an ordinary space.
                if (charArray[i] == 12288)
                {
                    charArray[i] = ' ';
                }
                else if (charArray[i] > 65280 && charArray[i] < 65375)
                {
                    // Full-width forms U+FF01 to U+FF5E sit 65248 above their ASCII counterparts;
                    // e.g. full-width '(' (65288) becomes '(' (40).
                    charArray[i] -= (char)65248;
                }
            }
            return new string(charArray);
        }
        #endregion
    }
}
