/*
 * Caches the results of methods marked with CacheableAttribute as an Around advice. It evaluates
 * the attribute's key expression over the call's named arguments. On a hit it returns the cached
 * value and marks the call processed. On a miss it invokes the method through the base Around and
 * stores the result with the attribute's timeout. Methods without the attribute fall straight
 * through to the base behavior.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Caching;
using DynamicExpresso;
using Mivevo.Core.Aop;
using log4net;

namespace Mivevo.Core.Attributes.Caching
{
    public class CacheableAttributeAspectAdvice : AspectAdvice
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(CacheableAttributeAspectAdvice));

        public override void Around(object target, MethodInfo method, ref object result, ref bool isProcessed, params object[] args)
        {
            var cacheable = (CacheableAttribute)Attribute.GetCustomAttribute(method, typeof(CacheableAttribute));
            if (cacheable == null)
            {
                base.Around(target, method, ref result, ref isProcessed, args);
                return;
            }
            var key = GenerateCacheKey(cacheable, method, args);

            var cache = CachingManager.GetCache(cacheable.cachingType);

            var cached = cache.Get(key);

            // A cached null cannot be told from a miss, so a method that returns null is invoked
            // on every call.
            if (cached != null)
            {
                result = cached;
                Logger.Debug("从缓存中得到" + key + "的结果，方法将直接返回缓存结果。");
                isProcessed = true;
                return;
            }

            // If an earlier advice already processed the call, base.Around leaves result as it
            // was, and that value is what gets cached.
            base.Around(target, method, ref result, ref isProcessed, args);
            try
            {
                // Expiry is absolute: with a 30-second timeout the entry expires 30 s after this
                // call, however often it is read.
                cache.Set(key, result, DateTimeOffset.Now.AddSeconds(cacheable.timeout.TotalSeconds));
                Logger.Debug("将方法中得到的结果存入" + key + "的缓存中.");
            }
            catch (Exception ex)
            {
                Logger.Error("设置键值为：" + key + "缓存时错误", ex);
            }
        }

        private string GenerateCacheKey(CacheableAttribute cacheable, MethodInfo method, params object[] args)
        {
            var methodParameters = GetMethodParameters(method, args);
            var ps = methodParameters.Select(param => new Parameter(param.Key, param.Value)).ToArray();

            var interpreter = new Interpreter();

            // The expression must yield a string; for example "\"user_\" + id" with argument id =
            // 5 gives user_5.
            return interpreter.Eval<string>(cacheable.key, ps);
        }

        private IDictionary<string, object> GetMethodParameters(MethodInfo method, params object[] args)
        {
            // Parameters are added by name, so the key expression refers to them by name; args
            // shorter than the parameter list throws on indexing.
            var result = new SortedDictionary<string, object>();

            var position = 0;
            var parameters = method.GetParameters();
            foreach (var parameter in parameters)
            {
                result.Add(parameter.Name, args[position++]);
            }

            return result;
        }
    }
}
