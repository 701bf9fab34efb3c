/*
 * Caches a method's result according to the CacheableAttribute on that method. Around reads the
 * attribute, and a method without one simply runs through the base invocation. Otherwise the
 * attribute's key is evaluated as a DynamicExpresso expression over the method's named arguments,
 * and the memory or file cache is chosen by the attribute's cache type. A cached value is returned
 * without calling the method. On a miss the method runs through the base Around and its result is
 * stored with an absolute expiry of the attribute's timeout from now. A failure to store is logged
 * and does not reach the caller.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DynamicExpresso;
using log4net;
using Mivevo.Core.Aop;

namespace Mivevo.Core.Attributes.Caching
{
    /// <summary>
    /// 缓存特性中的一个类.
    /// </summary>
    /// <remarks>
    /// 此类主要用于处理对方法中带有缓存特性的缓存处理.
    /// 当方法没有缓存特性时，直接调用方法
    /// 有缓存特性时，首先在缓存中根据缓存的键查找，如果存在则直接返回，如果不存在则调用方法，并存入缓存。
    /// </remarks>
    public class CacheableAttributeAspectAdvice : AspectAdvice
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(CacheableAttributeAspectAdvice));

        public override void Around(object target, MethodInfo method, ref object result, ref bool isProcessed, params object[] args)
        {
            CacheableAttribute cacheable = (CacheableAttribute)System.Attribute.GetCustomAttribute(method,
                typeof(CacheableAttribute));
            if (cacheable == null)
            {
                base.Around(target, method, ref result, ref isProcessed, args);
                return;
            }
            // The key depends on the argument values, so calls that differ in any argument the
            // expression uses get separate entries.
            string key = GenerateCacheKey(cacheable, method, args);//自己根据方法的参数动态生成key
            var cache = CachingManager.GetCache(cacheable.cachingType);
            object cached = cache.Get(key);
            // A null lookup counts as a miss, so a method whose result is null is never answered
            // from the cache and runs on every call.
            if (cached != null)
            {
                result = cached;
                // Setting the flag makes a later advice that calls the base Around skip the real
                // invocation, so the cached value stands as the result.
                isProcessed = true;
                Logger.Debug("从缓存中得到" + key + "的结果，方法将直接返回缓存结果。");
                return;
            }
            base.Around(target, method, ref result, ref isProcessed, args);
            //将得到的结果存入缓存
            try
            {
                // Expiry is absolute: with the default timeout of 60 seconds, an entry set at
                // 10:00:00 expires at 10:01:00 however often it is read.
                cache.Set(key, result, System.DateTimeOffset.Now.AddSeconds(cacheable.timeout.TotalSeconds));
                Logger.Debug("将方法中得到的结果存入" + key + "的缓存中.");
            }
            catch (System.Exception ex)
            {
                Logger.Error("设置键值为：" + key + "缓存时错误", ex);
            }
        }

        /// <summary>
        /// 生成缓存的键值
        /// </summary>
        /// <remarks>
        /// 缓存的键值是一个表达式，此方式会根据缓存特性中定义的参数键和传入的值替换掉表达式中对应的变量生成新的键。
        /// </remarks>
        /// <param name="cacheable">缓存特性.</param>
        /// <param name="method">The method.</param>
        /// <param name="args">The args.</param>
        private string GenerateCacheKey(CacheableAttribute cacheable, MethodInfo method, params object[] args)
        {
            // For example, with a key expression "\"user_\" + id" and a parameter id passed as 5,
            // the evaluation gives "user_5". A name in the expression that is not a parameter of
            // the method makes evaluation fail.
            var arguments = GetMethodParameters(method, args).Select(param =>
                new Parameter(param.Key, param.Value)).ToArray();
            var interpreter = new Interpreter(); //创建一个计算表达式的解释器
            return interpreter.Eval<string>(cacheable.key, arguments);
        }

        /// <summary>
        /// 获取方法的参数字典
        /// </summary>
        /// <param name="method">The method.</param>
        /// <param name="args">The args.</param>
        private IDictionary<string, object> GetMethodParameters(MethodInfo method, params object[] args)
        {
            var parameters = new SortedDictionary<string, object>();
            int i = 0;
            foreach (var item in method.GetParameters())
            {
                // The sorted dictionary orders the names, but i follows declaration order, so each
                // name is paired with its own argument. args must hold at least as many values as
                // the method has parameters.
                parameters.Add(item.Name, args[i++]);
            }
            return parameters;
        }
    }
}
