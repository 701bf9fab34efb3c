using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Security.Permissions;
using System.Reflection;
using log4net;

namespace Mivevo.Core.Aop
{
    /// <summary>
    /// 动态代理类
    /// </summary>
    public class DynamicProxy<T> : RealProxy, IDisposable where T:MarshalByRefObject
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(DynamicProxy<T>));

        /// <summary>
        /// 用来拦截方法
        /// </summary>
        private readonly IInterceptor _interceptor;

        private readonly string targetClass;

        /// <summary>
        /// 创建动态代理
        /// </summary>
        /// <param name="target">clr实例，继承自MarshalByRefObject</param>
        /// <param name="interceptor">拦截器，需要这一个obj，是传入你继承自IInterceptor的对象</param>
        public DynamicProxy(T target,IInterceptor interceptor):base(target.GetType())
        {
            this.targetClass = target.GetType().FullName;
            Log.Info("为类" + targetClass + "创建动态代理来实现AOP");

            _interceptor = interceptor;
            AttachServer(target);
        }

        /// <summary>
        /// 销毁动态代理之前的函数方法
        /// </summary>
        public void Dispose()
        {
            Log.Info("销毁类" + this.targetClass + "附加的动态代理.");
            DetachServer();
        }

        /// <summary>
        /// Non-method members (such as constructors) give null. Exceptions thrown here, or by the
        /// method called, go back to the caller of the proxy.
        /// </summary>
        public override IMessage Invoke(IMessage msg)
        {
            //通过方法消息对象获取被调用的方法
            IMethodCallMessage callMessage = new MethodCallMessageWrapper((IMethodCallMessage)msg);
            MethodInfo method = callMessage.MethodBase as MethodInfo;

            if (method == null)
                return null;

            //拦截器未设置时，直接调用方法
            object result;
            T obj = (T)GetUnwrappedServer();
            try
            {
                if(_interceptor == null)
                {
                    result = method.Invoke(obj, callMessage.Args);
                }
                else
                {
                    result = _interceptor.Intercept(obj, method, callMessage.Args);
                }
            }
            catch (TargetInvocationException e)
            {
                // The target's own exception goes back to the caller, not reflection's wrapper.
                return new ReturnMessage(e.InnerException, callMessage);
            }

            //生成一个方法返回体消息对象IMessage
            return new ReturnMessage(result, callMessage.Args, callMessage.ArgCount,
                         callMessage.LogicalCallContext,
                         (IMethodCallMessage)callMessage);
        }
    }
}
