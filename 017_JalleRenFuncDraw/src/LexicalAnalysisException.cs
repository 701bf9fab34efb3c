/*
 * Exception for lexical-analysis errors; the parameterless constructor uses a fixed message saying
 * the brackets don't match.
 */
using System;

namespace JalleRen.FuncDraw
{
    /// <summary>
    /// 词法分析出错
    /// </summary>
    public class LexicalAnalysisException:Exception
    {
        public LexicalAnalysisException() : base("括号不匹配")
        {
        }

        public LexicalAnalysisException(string message) : base(message)
        {
        }

        public LexicalAnalysisException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
