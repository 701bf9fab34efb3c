/*
 * Exception for malformed expressions; deriving from ArgumentException means handlers for that
 * type also catch it. Every constructor forwards message, parameter name and inner exception to
 * the base unchanged, and the parameterless one supplies a fixed default message.
 */
using System;
using JetBrains.Annotations;

namespace JalleRen.FuncDraw
{
    public class ExpressException : ArgumentException
    {
        public ExpressException() : base("表达式错误")
        {
        }

        public ExpressException([CanBeNull] string message) : base(message)
        {
        }

        public ExpressException([CanBeNull] string message, [CanBeNull] Exception innerException) : base(message, innerException)
        {
        }

        public ExpressException([CanBeNull] string message, [CanBeNull] string paramName) : base(message, paramName)
        {
        }

        public ExpressException([CanBeNull] string message, [CanBeNull] string paramName, [CanBeNull] Exception innerException) : base(message, paramName, innerException)
        {
        }
    }
}
