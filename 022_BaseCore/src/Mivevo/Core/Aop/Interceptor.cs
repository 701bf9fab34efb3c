/*
 * Runs a list of advice objects around one method call in fixed phases. CheckBefore runs on each
 * advice until one refuses, then Before, Around and After run on each in list order. Throw runs on
 * each if any phase throws, and AfterEnsure runs on each in every case. The target method itself
 * runs inside the Around phase, with the result and the processed flag shared across advices
 * through ref parameters.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Mivevo.Core.Aop
{
    /// <summary>
    /// AOP的拦截处理类,用来处理AOP
    /// </summary>
    public class Interceptor : IInterceptor
    {   /// <summary>
        /// AOP通知类
        /// </summary>
        private readonly IList<AspectAdvice> _advices;

        /// <summary>
        /// AOP注入标记类，通过该类标记实现AOP的相应操作
        /// </summary>
        /// <param name="advices"></param>
        public Interceptor(params AspectAdvice[] advices)
        {
            if (advices == null)
            {
                throw new ArgumentNullException("advices");
            }

            ///AOP的通知类
            _advices = advices;
        }

        /// <summary>
        /// 拦截处理方法
        /// </summary>
        /// <param name="target">调用类，方法所在类对象</param>
        /// <param name="method">被调用方法</param>
        /// <param name="args">方法参数</param>
        /// <returns>处理方法返回数值</returns>
        public object Intercept(object target, MethodInfo method, object[] args)
        {
            object result = null;
            Exception exception = null;

            try
            {
                bool isBeforeCheckOk = true;
                foreach (var advice in this._advices)
                {
                    // The first advice that returns false ends the checks; later advices are not
                    // asked.
                    isBeforeCheckOk =isBeforeCheckOk & advice.CheckBefore(target, method, args);
                    if(!isBeforeCheckOk)
                    {
                        break;
                    }
                }

                if(!isBeforeCheckOk)
                {
                    // Returning here still runs the finally block, so AfterEnsure is called even
                    // though no other phase ran and the result is null.
                    return null;
                }

                foreach (var advice in this._advices)
                {
                    advice.Before(target, method, args);
                }
                // Once one advice's base Around has invoked the method, this flag is true and
                // later base Around calls skip the invocation, so the method runs once per call
                // through that path.
                bool isProcessd = false;
                foreach (var advice in this._advices)
                {
                    advice.Around(target, method, ref result, ref isProcessd, args);
                }
                foreach (var advice in this._advices)
                {
                    advice.After(target, method, args);
                }
            }
            catch (Exception ex)
            {
                // An exception thrown by the target method arrives here wrapped by reflection in a
                // TargetInvocationException; it is passed to each Throw and rethrown in that form.
                foreach (var advice in this._advices)
                {
                    advice.Throw(target, method, ex, args);
                }
                exception = ex;
            }
            finally
            {
                foreach (var advice in this._advices)
                {
                    // Each AfterEnsure runs in its own try, so one failing advice neither stops
                    // the rest nor replaces an exception caught earlier.
                    try
                    {
                        advice.AfterEnsure(target, method, args);
                    }
                    catch
                    {

                    }
                }
            }
            if (exception != null)
            {
                throw exception;
            }
            return result;
        }
    }
}
