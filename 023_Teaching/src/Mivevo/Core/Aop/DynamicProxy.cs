using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using log4net;

namespace Mivevo.Core.Aop
{
    /// <summary>
    /// 动态代理类
    /// </summary>
    /// <remarks>
    /// 动态代理使用.Net中的对象代理机制实现了动态代理.
    /// 因此需要保证动态代理的类是继承自 <see cref="MarshalByRefObject"/>对象.
    /// </remarks>
    /// <typeparam name="T"></typeparam>
    public class DynamicProxy<T> : RealProxy, IDisposable where T : MarshalByRefObject
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(DynamicProxy<T>));
        private readonly IInterceptor _interceptor;
        private readonly string targetClass;
        /// <summary>
        /// The target must derive from MarshalByRefObject. Calls made through the transparent proxy
        /// arrive at Invoke below.
        /// </summary>
        public DynamicProxy(T target, IInterceptor interceptor) : base(target.GetType())
        {
            this.targetClass = target.GetType().FullName;
            Log.Info("为类" + targetClass + "创建动态代理来实现AOP");
            this._interceptor = interceptor;
            this.AttachServer(target);
        }
        /// <summary>
        /// 撤销动态代理时，释放
        /// </summary>
        public void Dispose()
        {
            Log.Info("销毁类" + targetClass + "附加的动态代理.");
            this.DetachServer();
        }

        public override IMessage Invoke(IMessage msg)
        {
            object obj;
            var methodMessage = new MethodCallMessageWrapper((IMethodCallMessage)msg);
            // Calls that are not MethodInfo, such as constructors, get a null reply message.
            if (!(methodMessage.MethodBase is MethodInfo methodInfo)) return null;
            var server = (T)GetUnwrappedServer();
            try
            {
                if (this._interceptor == null)
                {
                    obj = methodInfo.Invoke(server, methodMessage.Args);
                }
                else
                {
                    obj = _interceptor.Intercept(server, methodInfo, methodMessage.Args);
                }
            }
            catch (TargetInvocationException e)
            {
                // The target's own exception goes back to the caller, not reflection's wrapper.
                return new ReturnMessage(e.InnerException, methodMessage);
            }

            // Args are returned with the result so that ref and out parameters flow back to the
            // caller.
            return new ReturnMessage(obj, methodMessage.Args, methodMessage.ArgCount, methodMessage.LogicalCallContext, methodMessage);
        }
    }
}
