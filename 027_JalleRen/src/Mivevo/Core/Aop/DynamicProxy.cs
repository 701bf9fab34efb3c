/*
 * Wraps a MarshalByRefObject in a .NET Remoting RealProxy, so each call made through the proxy
 * reaches Invoke. Invoke runs the method on the attached target, either directly by reflection or
 * through the IInterceptor. It then returns the result, the arguments and the call context in a
 * ReturnMessage. The constructor attaches the target and Dispose detaches it.
 */
using System;
using System.Reflection;

using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using log4net;

namespace Mivevo.Core.Aop
{
    public class DynamicProxy<T> : RealProxy, IDisposable where T : MarshalByRefObject
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(DynamicProxy<T>));
        private readonly IInterceptor _interceptor;
        private readonly string targetClass;

        public DynamicProxy(T target, IInterceptor interceptor)
            : base(target.GetType())
        {
            targetClass = target.GetType().FullName;
            Log.Info("为类" + targetClass + "创建动态代理来实现AOP");
            _interceptor = interceptor;
            AttachServer(target);
        }

        /// <summary>
        ///     销毁代理.
        /// </summary>
        public void Dispose()
        {
            Log.Info("销毁类" + targetClass + "附加的动态代理.");
            DetachServer();
        }

        public override IMessage Invoke(IMessage msg)
        {
            var methodCall = new MethodCallMessageWrapper((IMethodCallMessage)msg);
            var targetMethod = methodCall.MethodBase as MethodInfo;

            // A MethodBase that is not a MethodInfo, such as a constructor, makes the proxy return
            // a null message.
            if (targetMethod == null)
            {
                return null;
            }

            // GetUnwrappedServer returns the object the constructor passed to AttachServer.
            var myTarget = (T)GetUnwrappedServer();
            object result;
            try
            {
                // Both branches raise target exceptions as TargetInvocationException:
                // MethodInfo.Invoke wraps them directly, and Interceptor.Intercept rethrows the
                // wrapper it caught from Around. Other exception types escape Invoke.
                if (_interceptor == null)
                {
                    result = targetMethod.Invoke(myTarget, methodCall.Args);
                }
                else
                {
                    result = _interceptor.Intercept(myTarget, targetMethod, methodCall.Args);
                }
            }
            catch (TargetInvocationException e)
            {
                // The target's own exception goes back to the caller, not reflection's wrapper.
                return new ReturnMessage(e.InnerException, methodCall);
            }

            var message = new ReturnMessage(result, methodCall.Args, methodCall.ArgCount, methodCall.LogicalCallContext, methodCall);
            return message;
        }
    }
}
