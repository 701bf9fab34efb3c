using System;

namespace Mivevo.Core.Attributes.Caching
{
    /// <summary>
    /// 可缓存的
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    public class CacheableAttribute : Attribute
    {
        ///<summary>
        /// Cache key
        ///</summary>
        public string key;
        /// <summary>
        /// Cache timeout
        /// </summary>
        public TimeSpan timeout;

        /// <summary>
        /// Caching type, i.e. cache provider
        /// </summary>
        public CachingManagerTypes cachingType;

        /// <summary>
        /// 可以缓存的方法。
        /// </summary>
        /// <param name="cachingType">缓存类型。</param>
        /// <param name="key">缓存关键字。</param>
        /// <param name="timeout">缓存超时。</param>
        public CacheableAttribute(CachingManagerTypes cachingType, string key, int timeout = 60)
        {
            this.cachingType = cachingType;
            this.key = key;
            // The timeout is read as whole seconds, with a default of 60, which gives a one-minute
            // span.
            this.timeout = TimeSpan.FromSeconds(timeout);
        }
    }
}
