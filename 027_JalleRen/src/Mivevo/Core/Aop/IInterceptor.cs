using System.Reflection;

namespace Mivevo.Core.Aop
{
    /// <summary>
    ///     方法拦截接口.
    /// </summary>
    public interface IInterceptor
    {
        /// <summary>
        ///     执行方法调用拦截器.
        /// </summary>
        object Intercept(object target, MethodInfo method, object[] args);
    }
}
