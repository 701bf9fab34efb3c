/*
 * Supplies the base for advice that Interceptor calls around a reflected method call. Each hook
 * does nothing by default, and CheckBefore lets the call go ahead. Only Around runs the target
 * method. A subclass overrides only the hooks it needs.
 */
using System;
using System.Reflection;

namespace Mivevo.Core.Aop
{
    /// <summary>
    /// 动态代理的方法通知类.
    /// 通知是你的业务逻辑
    /// </summary>
    /// <remarks>
    /// 在进行动态代理时，处理方法通知时会调用的方法。可以在此方法中修改
    /// 您使用AOP动态代理编写的逻辑方法.
    /// 请不要修改前置处理的方法名称，如：Before、AfterEnsure等
    /// </remarks>
    /// <example>
    /// 编写自己的逻辑处理类，必须继承自<see cref="AspectAdvice"/>基类
    /// 然后,重写<see cref="AspectAdvice"/>中提供的虚方法，调用父类的方法可以调用父类已经实现的代码.
    /// </example>
    public abstract class AspectAdvice
    {
        public virtual void After(object target, MethodInfo method, params object[] args) { }
        public virtual void AfterEnsure(object target, MethodInfo method, params object[] args) { }
        public virtual bool CheckBefore(object target, MethodInfo method, params object[] args) { return true; }
        public virtual void Before(object target, MethodInfo method, params object[] args) { }
        /// <summary>
        /// 异常处理
        /// </summary>
        /// <param name="target"></param>
        /// <param name="method"></param>
        /// <param name="ex"></param>
        /// <param name="args"></param>
        public virtual void Throw(object target, MethodInfo method, Exception ex, params object[] args) { }
        /// <summary>
        /// When isProcessed is still false, this invokes the method on target with args, stores the
        /// return value in result and sets isProcessed. A later advice that calls this base version
        /// therefore does not invoke the method a second time.
        /// </summary>
        public virtual void Around(object target, MethodInfo method, ref object result, ref bool isProcessed, params object[] args)
        {
            if (!isProcessed)
            {
                result = method.Invoke(target, args);
                isProcessed = true;
            }
        }
    }
}
