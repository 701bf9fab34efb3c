/*
 * Caches method results for calls routed through the AOP interceptor. A method is marked with
 * CacheableAttribute, which names a cache kind, a key expression and a lifetime in seconds. On
 * each call, CacheableAttributeAspectAdvice, acting as an Around advice, looks up the attribute
 * and evaluates the key against the call's arguments with DynamicExpresso. It then returns the
 * cached value or runs the method and stores what it returned. Methods without the attribute go
 * straight to the normal invocation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Reflection;
using Mivevo.Core.Aop;
using DynamicExpresso;
using System.Runtime.Caching;
using log4net;

namespace Mivevo.Core.Attributes.Caching
{
    /// <summary>
    /// 使用该attribute的方法，会被缓存
    /// 该attribute只能用于方法
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Method,
        Inherited = false   //该Attribute不能够被子类继承
    )
    ]
    public class CacheableAttribute : Attribute
    {
        /// <summary>
        /// 缓存使用的key，动态键值为表达式格式
        /// </summary>
        public string key;

        /// <summary>
        /// 缓存超时时间
        /// </summary>
        public TimeSpan timeout;

        /// <summary>
        /// 使用缓存的类型
        /// </summary>
        public CachingManagerTypes cachingType;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="cachingType">缓存类型</param>
        /// <param name="key">缓存的key值，可以使用动态值，参考Dynamic Expresso的表达式格式</param>
        /// <param name="timeout">超时时间，默认60秒</param>
        public CacheableAttribute(CachingManagerTypes cachingType, string key, int timeout = 60)
        {
            this.cachingType = cachingType;
            this.key = key;
            // The lifetime in seconds is kept as a TimeSpan here and later turned into an absolute
            // expiry counted from the moment the result is stored.
            this.timeout = TimeSpan.FromSeconds(timeout);
        }
    }
    public class CacheableAttributeAspectAdvice:AspectAdvice
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(CacheableAttributeAspectAdvice));

        /// <summary>
        /// 在调用前判断当前方法是否设置了缓存属性，如果有则先返回缓存值
        /// 如果没返回缓存值则继续方法，方法调用完成之后将值写入缓存，方便下一次调用
        /// </summary>
        /// <param name="target">对象</param>
        /// <param name="method">方法</param>
        /// <param name="result">输出结果</param>
        /// <param name="isProcessed">是否调用目标方法处理</param>
        /// <param name="args">参数列表</param>
        public override void Around(object target, MethodInfo method, ref object result, ref bool isProcessed, params object[] args)
        {
            var cacheable = (CacheableAttribute)Attribute.GetCustomAttribute(method, typeof(CacheableAttribute));

            //没设置attribute，那么继续执行base.Around来调用方法
            if (cacheable == null)
            {
                base.Around(target, method, ref result, ref isProcessed, args);
                return;
            }

            //处理key
            var key = GenerateCacheKey(cacheable, method, args);

            var cache = CachingManager.GetCache(cacheable.cachingType);

            // A stored null cannot be told apart from a miss, so a method that returns null is
            // invoked on every call.
            result = cache.Get(key);
            if (result != null)
            {
                Logger.Debug("从缓存中得到" + key + "的结果，方法将直接返回缓存结果。");
                return;
            }

            //执行方法
            base.Around(target, method, ref result, ref isProcessed, args);

            try
            {
                // The expiry is absolute: with the default 60 seconds an entry expires one minute
                // after it is stored, however often it is read. An error while storing is only
                // logged, and the fresh result is still returned.
                cache.Set(key, result, DateTimeOffset.Now.AddSeconds(cacheable.timeout.TotalSeconds));
                Logger.Debug("将方法中得到的结果存入" + key + "的缓存中.");
            }
            catch (Exception ex)
            {
                Logger.Error("设置键值为：" + key + "缓存时错误", ex);
            }

            return;
        }

        /// <summary>
        /// 产生缓存的key
        /// </summary>
        /// <param name="cacheable">Cacheable的实例</param>
        /// <param name="method">方法</param>
        /// <param name="args">传入参数</param>
        /// <returns>使用key，如果存在格式，则依照格式进行动态赋值</returns>
        private string GenerateCacheKey(CacheableAttribute cacheable, MethodInfo method, params object[] args)
        {
            var param = this.GetMethodParameters(method, args).Select(
                param2 => new Parameter(param2.Key, param2.Value)
                ).ToArray();

            // The key is a C#-like expression whose variables are the method's parameter names:
            // for the expression "user_" + id and an argument id of 5 the key becomes user_5. A
            // key written as one quoted string stays the same for every call.
            Interpreter interpreter = new Interpreter();
            var key = interpreter.Eval<string>(cacheable.key, param);

            return key;
        }

        /// <summary>
        /// 通过方法，和参数列表，得到一个方法参数和参数值的字典
        /// </summary>
        ///<param name="method"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private IDictionary<string, object> GetMethodParameters(MethodInfo method, params object[] args)
        {
            //参数名+类型
            var parameters = method.GetParameters();

            //按键值排序
            var param = new SortedDictionary<string, object>();
            int count = 0;
            foreach (var p in parameters)
            {
                // Arguments are paired with parameters by position, so args needs at least as many
                // entries as the method has parameters.
                param.Add(p.Name, args[count++]);
            }

            return param;
        }
    }
}
