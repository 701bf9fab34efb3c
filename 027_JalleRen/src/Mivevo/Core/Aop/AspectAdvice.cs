/*
 * Base class for advice hooks whose defaults do nothing and let CheckBefore allow every call.
 * Around invokes the target method by reflection only when isProcessed is still false, then sets
 * it, so later advices in a chain skip the call.
 */
using System;
using System.Reflection;

namespace Mivevo.Core.Aop
{
    public abstract class AspectAdvice
    {
        public virtual void After(Object target, MethodInfo method, params Object[] args)
        {
        }

        public virtual void AfterEnsure(Object target, MethodInfo method, params Object[] args)
        {
        }

        public virtual bool CheckBefore(Object target, MethodInfo method, params Object[] args)
        {
            return true;
        }


        public virtual void Before(Object target, MethodInfo method, params Object[] args)
        {
        }

        public virtual void Throw(Object target, MethodInfo method, Exception ex, params Object[] args)
        {
        }

        public virtual void Around(Object target, MethodInfo method, ref Object result, ref bool isProcessed,
            params Object[] args)
        {
            if (!isProcessed)
            {
                // MethodInfo.Invoke wraps any exception from the target in
                // TargetInvocationException.
                result = method.Invoke(target, args);
                isProcessed = true;
            }
        }
    }
}
