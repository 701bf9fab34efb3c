/*
 * Runs a list of advices around one reflected call in fixed phases: the CheckBefore hooks, then
 * Before, then Around with a shared result and processed flag, then After. An exception from these
 * phases is handed to the Throw hooks and rethrown once the AfterEnsure hooks have run. The
 * finally block swallows exceptions from AfterEnsure. With no advices, no Around runs, so the
 * target is never invoked and null is returned.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Mivevo.Core.Aop
{
    /// <summary>
    /// 代理的拦截器类，根据不同的环境调用<see cref="AspectAdvice"/>提供的通知方法进行拦截增强
    /// </summary>
    public class Interceptor : IInterceptor
    {
        private readonly IList<AspectAdvice> _advices;

        /// <summary>
        /// 构建参数
        /// </summary>
        /// <param name="advices">要增强的方式</param>
        public Interceptor(params AspectAdvice[] advices)
        {
            if (advices == null)
                throw new ArgumentNullException("advices");
            _advices = advices;
        }

        public object Intercept(object target, MethodInfo method, object[] args)
        {
            object result = null;
            Exception exception = null;
            try
            {
                // Starts true so that an empty list counts as allowed. The first CheckBefore that
                // returns false stops the loop.
                bool isProcessed = true;
                foreach (var advice in _advices)
                {
                    isProcessed = advice.CheckBefore(target, method, args);
                    if (!isProcessed)
                        break;
                }
                // A vetoed call skips Before, Around and After and returns null, but the finally
                // block still runs AfterEnsure.
                if (!isProcessed)
                    return null;
                foreach (var advice in _advices)
                {
                    advice.Before(target, method, args);
                }

                // Reset so that the first Around reaching the base version invokes the target. An
                // override such as a cache hit may set result and the flag itself instead.
                isProcessed = false;
                foreach (var advice in _advices)
                {
                    advice.Around(target, method, ref result, ref isProcessed, args);
                }

                foreach (var advice in _advices)
                {
                    advice.After(target, method, args);
                }
            }
            catch (Exception ex)
            {
                foreach (var advice in _advices)
                {
                    advice.Throw(target, method, ex, args);
                }
                // An exception thrown inside the target reaches this point wrapped by
                // MethodInfo.Invoke in a TargetInvocationException. That wrapper is what Throw
                // receives and what is rethrown.
                exception = ex;
            }
            finally
            {
                foreach (var advice in _advices)
                {
                    try
                    {
                        advice.AfterEnsure(target, method, args);
                    }
                    catch { }
                }
            }
            if (exception != null)
                throw exception;

            return result;

        }
    }
}
