using System;

namespace Mivevo.Core.Attributes.Caching
{
    /// <summary>
    /// 可缓存特性.
    /// </summary>
    /// <remarks>
    /// 可缓存的键是根据方法中的参数动态计算的DynamicExpresso表达式.
    /// 表达式中用到的参数名必须是方法的参数名,否则将会运行报错.
    /// </remarks>
    [AttributeUsage(System.AttributeTargets.Method,Inherited = false)]
    public class CacheableAttribute : System.Attribute
    {
        /// <summary>
        /// key is a DynamicExpresso expression evaluated per call over the method's parameters. For
        /// example, "\"user_\" + id" with id = 5 gives "user_5".
        /// </summary>
        public string key;          //缓存的键
        public TimeSpan timeout;    //在缓存中的有效时间。
        public CachingManagerTypes cachingType; //针对的缓存类型

        /// <summary>
        /// 处理缓存特性的一个构造函数
        /// </summary>
        /// <param name="cachingType">要缓存到的聚合方式。</param>
        /// <param name="key">缓存的键</param>
        /// <param name="timeout">在缓存中的有效时间（秒）</param>
        public CacheableAttribute(CachingManagerTypes cachingType, string key, int timeout = 60)
        {
            this.cachingType = cachingType;
            this.key = key;
            // The timeout is given in seconds, 60 by default, and becomes an absolute expiry when
            // the entry is set.
            this.timeout = TimeSpan.FromSeconds(timeout);
        }
    }
}
