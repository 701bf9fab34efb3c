using System;
using System.Reflection;

namespace Mivevo.Core.Aop
{
    /// <summary>
    /// AOP的通知处理器
    /// 
    /// 可继承此类，重写方法，实现在方法调用前、失败、成功后、最终调用方法时的逻辑
    /// 的处理
    /// </summary>
    public abstract class AspectAdvice
    {
        #region public函数
        /// <summary>
        /// AOP中方法调用之后调用
        /// </summary>
        /// <param name="target">调用的方法所在对象</param>
        /// <param name="method">调用的方法</param>
        /// <param name="args">方法的参数</param>
        public virtual void After(object target, MethodInfo method, params object[] args)
        {

        }

        /// <summary>
        /// AOP最终都会调用的方法
        /// </summary>
        /// <param name="target">调用的方法所在的对象</param>
        /// <param name="method">将要调用的方法></param>
        /// <param name="args">方法的参调数</param>
        public virtual void AfterEnsure(object target, MethodInfo method, params object[] args)
        {

        }

        /// <summary>
        /// AOP中方法调用前，检查这个方法是否可以继续调用
        /// 返回为false时，不再调用该方法，直接返回null
        /// </summary>
        /// <param name="target"></param>
        /// <param name="method"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public virtual bool CheckBefore(object target, MethodInfo method, params object[] args)
        {
            return true;
        }

        /// <summary>
        /// AOP中方法之前继续执行的方法
        /// </summary>
        /// <param name="target">调用的方法所在的对象</param>
        /// <param name="method">将要调用的方法</param>
        /// <param name="args">方法的参数列表</param>
        public virtual void Before(object target, MethodInfo method, params object[] args)
        {

        }

        /// <summary>
        /// AOP中方法失败之后处理
        /// </summary>
        /// <param name="target">发出调用请求的方法所在的对象</param>
        /// <param name="method">被调用的方法</param>
        /// <param name="ex">捕抓到的错误</param>
        /// <param name="args">给被调用方法传引入的参数</param>
        public virtual void Throw(object target, MethodInfo method, Exception ex, params object[] args)
        {

        }

        /// <summary>
        /// AOP环绕处理方法，继承此方法，则默认父，即这里的base类的方法将不会被调用
        /// 如果想继续调用到被调用方法，请调用这里的base类方法来继续实现方法调用
        /// 
        /// 方法尚未被处理时（isProcessed为false）才调用该方法，调用后isProcessed置为true
        /// </summary>
        /// <param name="target"></param>
        /// <param name="method"></param>
        /// <param name="result"></param>
        /// <param name="isProcessed"></param>
        /// <param name="args"></param>
        public virtual void Around(object target, MethodInfo method, ref object result, ref bool isProcessed, params object[] args)
        {
            if (isProcessed == false)
            {
                result = method.Invoke(target, args);
                isProcessed = true;
            }
            return;
        }
        #endregion
    }
}
