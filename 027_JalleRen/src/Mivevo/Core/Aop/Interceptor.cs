/*
 * Runs a list of AspectAdvice around one call in phases: each CheckBefore until one returns false,
 * then each Before, each Around sharing result and isProcessed, then each After. An exception in
 * any phase goes to every advice's Throw. AfterEnsure then runs for every advice in all cases,
 * with its own exceptions swallowed, and the caught exception is thrown again at the end.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Mivevo.Core.Aop
{
    /// <summary>
    ///     方法拦截接口的实现.
    /// </summary>
    public class Interceptor : IInterceptor
    {
        private readonly IList<AspectAdvice> _advices;

        /// <summary>
        ///     构造一个新的Advice对象.
        /// </summary>
        /// <param name="advices"></param>
        public Interceptor(params AspectAdvice[] advices)
        {
            // Calling with no arguments gives an empty array, not null; with zero advices every
            // check passes, nothing invokes the method, and Intercept returns null.
            if (advices == null)
            {
                throw new ArgumentNullException("advices");
            }
            _advices = advices;
        }


        /// <summary>
        ///     执行方法调用拦截器.
        /// </summary>
        public object Intercept(object target, MethodInfo method, object[] args)
        {
            object result = null;
            Exception ex = null;
            try
            {
                var check = true;
                //先判断是否满足执行条件.
                foreach (var advice in _advices)
                {
                    check = advice.CheckBefore(target, method, args);
                    if (!check)
                    {
                        break;
                    }
                }
                // A veto returns null without Before, Around or After, but the finally block still
                // runs AfterEnsure.
                if (!check)
                {
                    return null;
                }

                //如果满足条件则进入Before调用 .
                foreach (var advice in _advices)
                {
                    advice.Before(target, method, args);
                }

                // With the base Around, the first advice invokes the method and later ones see the
                // flag set and skip it.
                var isProcessed = false;
                foreach (var advice in _advices)
                {
                    advice.Around(target, method, ref result, ref isProcessed, args);
                }

                //进入After调用.
                foreach (var advice in _advices)
                {
                    advice.After(target, method, args);
                }
            }
            catch (Exception e)
            {
                foreach (var advice in _advices)
                {
                    advice.Throw(target, method, e, args);
                }
                ex = e;
            }
            finally
            {
                foreach (var advice in _advices)
                {
                    try
                    {
                        advice.AfterEnsure(target, method, args);
                    }
                    catch
                    {
                    }
                }
            }

            if (ex != null)
            {
                // Throwing ex this way makes its stack trace start at this line.
                throw ex;
            }
            return result;
        }
    }
}
