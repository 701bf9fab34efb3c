/*
 * An exception type that carries only a message.
 */
using System;

namespace JalleRen.Core.Exceptions
{
    public class BizException : Exception
    {
        public BizException(string message):base(message)
        {

        }
    }
}
